/*
 * Keeps the level group the player is on and produces the target solution for it. That solution is
 * either the group's fixed solution or one made by the SolutionGenerator on the AppManager object
 * from the group's seed. InitLevelGroups fills the app model with campaign and custom groups and
 * saves it. GenerateLevel also saves, after storing the generator's state as the group's next
 * seed.
 */
using UnityEngine;
using Taps.Services;
using Taps.Models;

namespace Taps.Managers
{
    public class LevelManager : MonoBehaviour
    {
        /// <summary>
        /// Must be set before LoadLevel, which dereferences it; GameManager also reads it for the
        /// clock, menu labels and navigation.
        /// </summary>
        public LevelGroup currentLevelGroup;

        private AppManager appManager;

        void Awake()
        {
            appManager = GetComponent<AppManager>();
        }

        /// <summary>
        /// This only appends, so calling it on an app model that already has groups duplicates
        /// them. Every difficulty is added twice, once standard and once mixed.
        /// </summary>
        public void InitLevelGroups()
        {
            // initial level groups
            appManager.App.levelGroups.Add(new LevelGroup(3, false, 5));
            appManager.App.levelGroups.Add(new LevelGroup(5, false, 5));
            appManager.App.levelGroups.Add(new LevelGroup(7, false, 10));
            appManager.App.levelGroups.Add(new LevelGroup(11, false, 10));
            appManager.App.levelGroups.Add(new LevelGroup(15, false, 10));
            appManager.App.levelGroups.Add(new LevelGroup(18, false, 25));
            appManager.App.levelGroups.Add(new LevelGroup(21, false, 35));

            appManager.App.levelGroups.Add(new LevelGroup(3, true, 5));
            appManager.App.levelGroups.Add(new LevelGroup(5, true, 5));
            appManager.App.levelGroups.Add(new LevelGroup(7, true, 10));
            appManager.App.levelGroups.Add(new LevelGroup(11, true, 10));
            appManager.App.levelGroups.Add(new LevelGroup(15, true, 10));
            appManager.App.levelGroups.Add(new LevelGroup(18, true, 25));
            appManager.App.levelGroups.Add(new LevelGroup(21, true, 35));

            // custom level groups
            LevelGroup newGroup = null;
            // Each difficulty gets a standard and a mixed custom group with the same seed, 100 *
            // tap + tap; for example, tap 7 gives 707.
            foreach (var tap in Settings.AllDifficulties)
            {
                newGroup = new LevelGroup();
                newGroup.numTaps = tap;
                newGroup.nextLevel = 1;
                newGroup.isCustom = true;
                newGroup.isMixed = false;
                newGroup.currentSeed = 100 * tap + tap;
                appManager.App.customLevelGroups.Add(newGroup);

                newGroup = new LevelGroup();
                newGroup.numTaps = tap;
                newGroup.nextLevel = 1;
                newGroup.isCustom = true;
                newGroup.isMixed = true;
                newGroup.currentSeed = 100 * tap + tap;
                appManager.App.customLevelGroups.Add(newGroup);
            }
            // Indexing the first custom group requires Settings.AllDifficulties to be non-empty.
            appManager.App.lastCustomLevelGroup = appManager.App.customLevelGroups[0];
            appManager.SaveAppModel();
        }

        public int[] LoadLevel()
        {
            int[] generatedSolution;

            // check if we should be using fixed levels
            if (currentLevelGroup.fixedSolution != null 
                && currentLevelGroup.fixedSolution.Length > 0)
            {
                // The group's own array is returned, not a copy, so changing the result changes
                // the fixed solution.
                generatedSolution = currentLevelGroup.fixedSolution;
            }
            else
            {
                generatedSolution = GenerateLevel(currentLevelGroup);
            }
            return generatedSolution;
        }

        private int[] GenerateLevel(LevelGroup levelGroup)
        {
            // The generator's value after producing the solution is kept as nextSeed; currentSeed
            // itself is not changed here.
            var rand = new RandomGenerator(levelGroup.currentSeed);
            var solutionGenerator = appManager.gameObject.GetComponent<SolutionGenerator>();
            var ret = solutionGenerator.GenerateSolution(rand, levelGroup.numTaps, !levelGroup.isMixed);
            levelGroup.nextSeed = rand.curr;
            // Saving here persists nextSeed right after each generated level.
            appManager.SaveAppModel();
            return ret;
        }
    }
}
