using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Taps.Controllers;
using Taps.Example;
using Taps.Managers;
using Taps.Models;
using Taps.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Taps.Tests
{
    /// <summary>
    /// The game as the example host runs it, in a data folder of its own, with the statics that
    /// outlive a run put back as a new start of the program finds them.
    /// </summary>
    public sealed class TestGame : IDisposable
    {
        public Host Host = new Host();
        readonly string folder = Path.Combine(Path.GetTempPath(), "taps-tests", Guid.NewGuid().ToString());

        public TestGame()
        {
            Application.persistentDataPath = folder;
            PurchaseService.Instance.answersPaid = false;
        }

        /// <summary>First start, or a later one when a save is there; a change may be made between the scene's build and its start.</summary>
        public TestGame Start(Action<AppManager> beforeStart = null)
        {
            foreach (var type in new[] { typeof(AppManager), typeof(GooglePlayService), typeof(GameCenterService), typeof(NavigationManager) })
            {
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
            Host = new Host();
            Host.Start();
            if (beforeStart != null)
                beforeStart(GameObject.Find("AppManager").GetComponent<AppManager>());
            Host.Settle();
            return this;
        }

        /// <summary>First start, with the tutorial skipped.</summary>
        public static TestGame AtMenu(Action<AppManager> beforeStart = null)
        {
            var game = new TestGame().Start(beforeStart);
            game.Do("tap GoBackToMenuScreens");
            return game;
        }

        public App App { get { return AppManager.Instance.App; } }

        public App Saved { get { return new StorageService().Load<App>("appModel5"); } }

        public string Scene { get { return SceneManager.GetActiveScene().name; } }

        public string Screen { get { return Host.Screen(); } }

        public void Do(params string[] commands)
        {
            foreach (var command in commands)
                Host.Do(command);
        }

        public int[] Numbers(string grid)
        {
            return Host.Find<GridController>(grid).FlatTiles.Select(t => t.GetTileNumber()).ToArray();
        }

        /// <summary>Taps the tiles that solve the level: once for a plus, twice for a minus.</summary>
        public void Solve()
        {
            var group = AppManager.Instance.GetComponent<LevelManager>().currentLevelGroup;
            var taps = new int[25];
            Assert.True(Search(Numbers("TargetGrid"), new int[25], taps, 0, group.numTaps, group.isMixed));
            for (int tile = 0; tile < 25; tile++)
            {
                for (int times = 0; times < (taps[tile] + 3) % 3; times++)
                    Do("tap PlayerGrid/Tile" + tile);
            }
        }

        // Decides the tiles in order; a tile is final once the tile below it is decided.
        public static bool Search(int[] target, int[] grid, int[] taps, int index, int left, bool mixed)
        {
            if (index >= 6 && grid[index - 6] != target[index - 6])
                return false;
            if (index == 25)
                return grid.SequenceEqual(target);
            foreach (var sign in mixed ? new[] { 0, 1, -1 } : new[] { 0, 1 })
            {
                if (sign != 0 && left == 0)
                    continue;
                Cross(grid, index, sign);
                taps[index] = sign;
                if (Search(target, grid, taps, index + 1, left - Math.Abs(sign), mixed))
                    return true;
                Cross(grid, index, -sign);
                taps[index] = 0;
            }
            return false;
        }

        static void Cross(int[] grid, int tile, int change)
        {
            grid[tile] += change;
            if (tile % 5 > 0) grid[tile - 1] += change;
            if (tile % 5 < 4) grid[tile + 1] += change;
            if (tile >= 5) grid[tile - 5] += change;
            if (tile < 20) grid[tile + 5] += change;
        }

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }
    }
}
