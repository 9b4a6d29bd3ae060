/*
 * Runs the tutorial as a fixed sequence of stages counted in tutorialStage. NextStage advances the
 * counter, and each LoadStage method sets up the grids, the text and the highlighted tile for its
 * stage. OnTapTile accepts only the tap each stage asks for, applies it through HandleTap and
 * moves on. After the sixth stage, the next advance returns to the menu. CheckGameOver here
 * compares the grids but ignores the result, so completing a grid does not end the tutorial.
 */
using UnityEngine;
using System.Collections;
using Taps.Controllers;
using UnityEngine.SceneManagement;
using Taps.Models;
using System.Linq;
using UnityEngine.UI;

namespace Taps.Managers
{
    public class TutorialManager : MonoBehaviour
    {
        public GameObject aimGrid;
        public GameObject playerGrid;
        public Text tutorialText;
        public Text nextButtonText;
        /// <summary>
        /// Starts at its serialized value; from 0, the NextStage call in Start moves it to 1.
        /// </summary>
        public int tutorialStage;


        AppManager appManager;
        NavigationManager navigationManager;
        LevelManager levelManager;

        // Use this for initialization
        void Start()
        {
            var appGameObject = GameObject.Find("AppManager");
            // if this is null, it means that the player chose to launch this scene from Unity,
            // rather than from the main menu
            if (appGameObject == null)
            {
                // Without AppManager, navigationManager is still null, so this falls back to
                // loading the menu scene directly.
                GoBackToMenuScreens();
                return;
            }
            appManager = appGameObject.GetComponent<AppManager>();
            navigationManager = GameObject.Find("NavigationManager")
                .GetComponent<NavigationManager>();
            levelManager = appManager.GetComponent<LevelManager>();

            NextStage();
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape quits the application here rather than returning to the menu.
                Application.Quit();
            }
        }

        public void GoBackToMenuScreens()
        {
            if (navigationManager == null)
            {
                SceneManager.LoadScene("Menu");
                return;
            }
            navigationManager .GoToMenu();
        }

        public void OnTapTile(GameObject gameObject)
        {
            var tile = gameObject.GetComponent<TileController>();
            // Stages 1, 4 and 6 advance on any tap, but only stage 1 also applies it. Stages 2, 3
            // and 5 accept only the tile at the given x and y and ignore every other tap.
            if (tutorialStage == 1)
            {
                HandleTap(gameObject);
                NextStage();
            }
            else if (tutorialStage == 2 && tile.x == 2 && tile.y == 1)
            {
                HandleTap(gameObject);
                NextStage();
            }
            else if (tutorialStage == 3 && tile.x == 2 && tile.y == 3)
            {
                HandleTap(gameObject);
                NextStage();
            }
            else if (tutorialStage == 4)
            {
                NextStage();
            }
            else if (tutorialStage == 5 && tile.x == 2 && tile.y == 2)
            {
                HandleTap(gameObject);
                // In stage 5 the tile must land on its minus state; otherwise it is nudged to
                // prompt another tap.
                if (gameObject.GetComponent<TileController>().pressedState == TilePressedState.OnMinus)
                {
                    NextStage();
                }
                else gameObject.GetComponent<TileController>().StartNudge(10);
            }
            else if (tutorialStage == 6)
            {
                NextStage();
            }
        }

        void HandleTap(GameObject gameObject)
        {
            var tile = gameObject.GetComponent<TileController>();
            if (tile.GetGrid().gridType == GridType.Player)
            {
                // The highlight animation is stopped before the state changes.
                tile.StopAnimation();
                tile.ChangeState();
                CheckGameOver();
            }
            else if (tile.GetGrid().gridType == GridType.Aim)
            {
                var playerTile = playerGrid.GetComponent<GridController>()
                    .FlatTiles.Single(t => t.x == tile.x && t.y == tile.y);
                playerTile.StartNudge(2);
            }
        }

        public void NextStage()
        {
            tutorialStage++;
            switch (tutorialStage)
            {
                case 1:
                    LoadStage1();
                    break;
                case 2:
                    LoadStage2();
                    break;
                case 3:
                    LoadStage3();
                    break;
                case 4:
                    LoadStage4();
                    break;
                case 5:
                    LoadStage5();
                    break;
                case 6:
                    LoadStage6();
                    break;
                default:
                    // Any stage past 6 returns to the menu, so the Finish tap in stage 6 ends the
                    // tutorial.
                    GoBackToMenuScreens();
                    break;
            }
        }

        private void LoadStage1()
        {
            // Only the player grid is made plus-only here; the aim grid just receives the tutorial
            // solution.
            playerGrid.GetComponent<GridController>().onlyPluses = true;
            aimGrid.GetComponent<GridController>().SetGridSolution(Settings.TutorialLevel);
            tutorialText.text = "Solve the puzzle by making the numbers in your grid (bottom) match the target grid (top)";
            nextButtonText.text = "Next";
            CheckGameOver();
        }
        private void LoadStage2()
        {
            playerGrid.GetComponent<GridController>().Reset();
            // Stage 2 marks the player grid as Player, which HandleTap checks before it changes a
            // tile's state.
            playerGrid.GetComponent<GridController>().gridType = GridType.Player;
            CheckGameOver();
            // Index 7 of FlatTiles is the tile highlighted for the first tap; stage 3 presses it
            // if it is still off.
            var tile = playerGrid.GetComponent<GridController>().FlatTiles[7];
            tile.StartNudge(20);
            tutorialText.text = "Tap a tile to increase its value and the value of adjacent tiles. Tapping again reverses your action";
        }
        private void LoadStage3()
        {
            var tile = playerGrid.GetComponent<GridController>().FlatTiles[7];
            // If stage 2 was left without that tap, the tile is pressed here, so stage 3 starts
            // from the state the first tap would have left.
            if (tile.pressedState == TilePressedState.Off)
            {
                tile.StopAnimation();
                tile.ChangeState();
                CheckGameOver();
            }
            var tile2 = playerGrid.GetComponent<GridController>().FlatTiles[17];
            tile2.StartNudge(20);
            tutorialText.text = "Tiles appear green in the target grid when the numbers match. Tap the other tile to solve the puzzle";
        }
        private void LoadStage4()
        {
            tutorialText.text = "You activated two tiles to solve the puzzle - therefore this grid had a difficulty of <color=#31B7A1FF>2 Tiles</color>";
        }
        private void LoadStage5()
        {
            playerGrid.GetComponent<GridController>().Reset();
            // Advanced mode lifts the plus-only rule, so tiles can reach their minus state.
            playerGrid.GetComponent<GridController>().onlyPluses = false;
            aimGrid.GetComponent<GridController>().Reset();
            aimGrid.GetComponent<GridController>().SetGridSolution(Settings.AdvancedTutorialLevel);
            tutorialText.text = "In advanced mode, tap a tile twice to decrease its value and the value of adjacent tiles";
            CheckGameOver();
            var tile = playerGrid.GetComponent<GridController>().FlatTiles[12]; 
            tile.StartNudge(20);
        }
        private void LoadStage6()
        {
            var tile = playerGrid.GetComponent<GridController>().FlatTiles[12];
            tile.StopAnimation();
            // ChangeState repeats until the tile is OnMinus, so stage 6 starts on the minus state
            // whatever stage 5 left; this relies on ChangeState reaching OnMinus.
            while (tile.pressedState != TilePressedState.OnMinus)
            {
                tile.ChangeState();
                CheckGameOver();
            }
            tutorialText.text = "Thank you for your attention. Please enjoy playing Taps!";
            nextButtonText.text = "Finish";
        }

        public void StartFlashNext(int numBlinks = 2)
        {
            StartCoroutine(FlashNext(numBlinks));
        }

        public IEnumerator FlashNext(int numBlinks)
        {
            var doneBlinks = 0;
            // Each blink hides the button text for 0.3 s and then shows it for 0.3 s, so the
            // default of 2 blinks takes 1.2 s.
            while (doneBlinks < numBlinks)
            {
                nextButtonText.gameObject.SetActive(false);
                yield return new WaitForSeconds(0.3f);
                nextButtonText.gameObject.SetActive(true);
                yield return new WaitForSeconds(0.3f);
                doneBlinks++;
            }
        }

        IEnumerator TapPlayerTileAfterXSeconds(TileController tile, float seconds)
        {
            // Waits the given number of seconds, then taps the tile and compares the grids.
            yield return new WaitForSeconds(seconds);
            tile.ChangeState();
            CheckGameOver();
        }


        private void CheckGameOver()
        {
            var playerSolution = playerGrid.GetComponent<GridController>().FlatTiles.Select(x => x.GetTileNumber()).ToArray();
            aimGrid.GetComponent<GridController>().IsGridComplete(playerSolution);
        }

        void Reset()
        {
            playerGrid.GetComponent<GridController>().Reset();
            aimGrid.GetComponent<GridController>().Reset();
        }

    }
}
