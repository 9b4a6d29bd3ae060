/*
 * Runs one in-game puzzle scene. Start loads a level through LevelManager and gives the aim grid
 * its target. Each tap then goes through OnTapTile and CheckGameOver, which compares the player
 * grid's tile numbers with the aim grid. The shared gameState field gates the per-frame work:
 * while it is Running, Update adds frame time to the current level group's clock and Escape
 * toggles the pause menu. Once OnGameOver sets GameOver, the clock stops and Escape leaves the
 * scene. Every exit to the menu passes through GoToMenu, which saves the app model and hides the
 * banner before NavigationManager loads the menu scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Taps.Controllers;
using UnityEngine.SceneManagement;
using Taps.Models;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using Taps.Services;

namespace Taps.Managers
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Taps on this grid don't change it; OnTapTile nudges the player tile at the same
        /// coordinates instead.
        /// </summary>
        public GameObject aimGrid;
        public GameObject playerGrid;
        public Text timeText;
        public GameObject menuPanel;
        public Text menuPanelGameModeText;
        public Text menuPanelDifficultyText;
        public GameObject gameOverPanel;
        public GameObject customGameOverPanel;

        private AppManager appManager;
        private NavigationManager navigationManager;
        private LevelManager levelManager;

        /// <summary>
        /// Set to Running by Reset and Start and to GameOver by OnGameOver; Update reads it every
        /// frame.
        /// </summary>
        private GameState gameState;
        /// <summary>
        /// Built by the first LoadBannerAds call in this scene; later calls only show it again.
        /// </summary>
        private BannerView bannerView;

        // Use this for initialization
        void Start()
        {
            // Dialogs are hidden before the AppManager check, so nothing stays open even when the
            // scene redirects to the menu.
            HideDialogs();
            var appGameObject = GameObject.Find("AppManager");
            // if this is null, it means that the player chose to launch this scene from Unity,
            // rather than from the main menu
            if (appGameObject == null)
            {
                SceneManager.LoadScene("Menu");
                return;
            }

            appManager = appGameObject.GetComponent<AppManager>();
            // LevelManager is taken from the AppManager's object. Its currentLevelGroup must
            // already be set, because LoadLevel, Update and GoToMenu all read it.
            levelManager = appManager.GetComponent<LevelManager>();
            navigationManager = GameObject.Find("NavigationManager")
                .GetComponent<NavigationManager>();

            // LoadLevel returns false when it has already redirected to the menu, for an expired
            // trial or a rating prompt. Banner and Running state are only set up for a real level,
            // and a level that already matched keeps its GameOver state.
            if (LoadLevel())
            {
                LoadBannerAds();
                if (gameState != GameState.GameOver) gameState = GameState.Running;
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (gameState == GameState.Running)
            {
                // Time is added to the level group rather than to a field here, so the running
                // total lives with the group, not with this scene.
                levelManager.currentLevelGroup.currentLevelTimeSeconds += Time.deltaTime;
                timeText.text = Utilities.FormatTime(levelManager.currentLevelGroup.currentLevelTimeSeconds, false);
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // The first Escape only opens the pause menu; a second Escape while it is open
                    // leaves for the menu scene.
                    var menuIsActive = menuPanel.activeInHierarchy;
                    if (menuIsActive) GoToMenu();
                    else ShowMenu();
                }
            }
            else if (Input.GetKeyDown(KeyCode.Escape)) GoToMenu();
        }

        void LoadBannerAds()
        {
            if (appManager.App.mode == AppMode.Paid) return; // the paid version doesn't have ads
            // A banner built by an earlier call is shown again instead of being recreated.
            if (bannerView != null)
            {
                bannerView.Show();
                return;
            }

            var testKey = "unused";
            var key = "YOUR_AD_UNIT_ID";
            // Requires an object named AdBannerContainer with an Image; that Image's rect decides
            // the banner size.
            var bottomOfScreen = GameObject.Find("AdBannerContainer");
            var imageControl = bottomOfScreen.GetComponent<Image>();
            var rect = imageControl.rectTransform;
            
            // Pixel size is divided by the rounded dpi/160 density factor to get ad size units.
            // For example, at 480 dpi the factor is 3, so a 960x150 px container asks for 320x50.
            // Below 80 dpi, or an unknown dpi of zero, the factor is taken as 1.
            var adSize = new AdSize((int)(rect.rect.width / Mathf.Max(1, Mathf.RoundToInt(Screen.dpi / 160f))),
                (int)(rect.rect.height / Mathf.Max(1, Mathf.RoundToInt(Screen.dpi / 160f))));
            bannerView = new BannerView(key, adSize, AdPosition.Bottom);

            // Test devices are added to the request only when the ad unit key equals testKey;
            // otherwise a plain request is built.
            if (key == testKey)
            {
                AdRequest request = new AdRequest.Builder()
                        .AddTestDevice(AdRequest.TestDeviceSimulator)// my test device. "SIMULATOR" means the emulator is reporting as a "test device", it is not a serial number for my other test device I had plugged in.
                        .AddTestDevice(SystemInfo.deviceUniqueIdentifier)
                        .Build();
                bannerView.LoadAd(request);
            }
            else
            {
                AdRequest request = new AdRequest.Builder()
                        .Build();
                bannerView.LoadAd(request);
            }
            
            bannerView.Show();
        }

        public void ShowMenu()
        {
            // Zero offsets put the panel's edges exactly on its anchors, so it fills its anchored
            // area whatever offsets were left in the scene.
            menuPanel.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            menuPanel.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            menuPanel.SetActive(true);

            // Both labels come from the current group; for example, a mixed group with numTaps 7
            // shows "Advanced" and "7 Tiles".
            menuPanelGameModeText.text = levelManager.currentLevelGroup.isMixed ? "Advanced" : "Standard";
            menuPanelDifficultyText.text = levelManager.currentLevelGroup.numTaps + " Tiles";
            menuPanel.GetComponent<Animator>().Play("InGameMenuPanel_Show");
        }

        public void HideDialogs()
        {
            menuPanel.SetActive(false);
            customGameOverPanel.SetActive(false);
            gameOverPanel.SetActive(false);
        }

        public void ResetPlayer()
        {
            // A cleared player grid can itself match the target, so CheckGameOver runs after the
            // reset and may end the level at once.
            playerGrid.GetComponent<GridController>().Reset();
            HideDialogs();
            CheckGameOver();
        }

        public void QuitGame()
        {
            GoToMenu();
        }

        private void GoToMenu(
            bool showTrialExpired = false, 
            bool showAskForRating = false)
        {
            // Targets are tested in priority order: trial expiry, rating prompt, custom, mixed,
            // then standard. A custom mixed group goes to CustomGame because isCustom is tested
            // first.
            var navigationOptions = new MenuNavigationOptions();
            if (showTrialExpired)
            {
                navigationOptions.targetPanel = "Root";
                navigationOptions.showTrialExpired = true;
            }
            else if (showAskForRating)
            {
                navigationOptions.targetPanel = "Root";
                navigationOptions.showAskForRating = true;
            }
            else if (levelManager.currentLevelGroup.isCustom)
            {
                navigationOptions.targetPanel = "CustomGame";
            }
            else if (levelManager.currentLevelGroup.isMixed)
            {
                navigationOptions.targetPanel = "AdvancedCampaign";
            }
            else
            {
                navigationOptions.targetPanel = "StandardCampaign";
            }
            // The model is saved before the scene unloads, so changes made while playing are
            // written out.
            appManager.SaveAppModel();
            // The banner is hidden, not destroyed, before the menu scene loads.
            if (bannerView != null) bannerView.Hide();
            navigationManager.GoToMenu(navigationOptions);
        }

        public void OnTapTile(GameObject gameObject)
        {
            var tile = gameObject.GetComponent<TileController>();
            // Only player-grid tiles change state; a tap on any other grid just nudges the player
            // tile at the same x and y.
            if (tile.GetGrid().gridType == GridType.Player)
            {
                tile.ChangeState();
                // The tap sound is skipped on the tap that solves the level, and whenever sound is
                // off in the app model.
                bool isGameOver = CheckGameOver();
                if (!isGameOver && appManager.App.soundEnabled) 
                    GetComponent<AudioSource>().Play();
            }
            else
            {
                // Single requires exactly one player tile with these coordinates and throws if
                // there is none or more than one.
                var playerTile = playerGrid.GetComponent<GridController>()
                    .FlatTiles.Single(t => t.x == tile.x && t.y == tile.y);
                playerTile.StartNudge(2);
            }
        }

        public bool LoadLevel()
        {
            // Reset runs first, so even a redirect to the menu leaves the grids cleared and the
            // dialogs hidden.
            Reset();

            // check if trial is over
            if (appManager.App.mode == AppMode.Trial && appManager.App.GetTrialGamesRemaining() <= 0)
            {
                // An exhausted trial is switched to the ad-supported mode and saved before
                // leaving, so the trial check no longer matches on later loads.
                appManager.App.mode = AppMode.Ads;
                appManager.SaveAppModel();
                GoToMenu(true);
                return false;
            }

            // check if it is time to ask the user for a rating
            if (appManager.App.IsDueAskForRating())
            {
                // The flag is saved before navigating, so the prompt is recorded even though this
                // level is never played.
                appManager.App.hasAskedToRate = true;
                appManager.SaveAppModel();
                GoToMenu(false, true);
                return false;
            }

            var generatedSolution = levelManager.LoadLevel();
            // Both grids get the same rule: only mixed groups lift the plus-only restriction.
            playerGrid.GetComponent<GridController>().onlyPluses = !levelManager.currentLevelGroup.isMixed;
            aimGrid.GetComponent<GridController>().onlyPluses = !levelManager.currentLevelGroup.isMixed;
            aimGrid.GetComponent<GridController>().SetGridSolution(generatedSolution);
            // StartCoroutine runs ResetCorrectTiles up to its first yield immediately.
            // CheckGameOver has therefore already run, and may have set GameOver, by the time
            // LoadLevel returns; Start relies on this.
            StartCoroutine(ResetCorrectTiles());
            return true;
        }

        private void OnGameOver()
        {
            // GameOver stops the clock in Update and makes Escape go straight to the menu.
            gameState = GameState.GameOver;

            // Custom games use their own game-over panel; either panel is stretched to its anchors
            // before being shown.
            if (levelManager.currentLevelGroup.isCustom)
            {
                customGameOverPanel.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                customGameOverPanel.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                customGameOverPanel.GetComponent<GameOverController>().Show();
            }
            else
            {
                gameOverPanel.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                gameOverPanel.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                gameOverPanel.GetComponent<GameOverController>().Show();
            }
        }

        IEnumerator ResetCorrectTiles()
        {
            // This runs synchronously when StartCoroutine is called; the single yield only ends
            // the coroutine on the next frame.
            CheckGameOver();
            yield return null;
        }

        private bool CheckGameOver()
        {
            // Tile numbers are read in FlatTiles order, and IsGridComplete on the aim grid decides
            // whether they match its solution.
            var playerSolution = playerGrid.GetComponent<GridController>().FlatTiles.Select(x => x.GetTileNumber()).ToArray();
            bool gameOver = aimGrid.GetComponent<GridController>().IsGridComplete(playerSolution);
            if (gameOver)
            {
                OnGameOver();
            }
            return gameOver;
        }

        void Reset()
        {
            HideDialogs();
            playerGrid.GetComponent<GridController>().Reset();
            aimGrid.GetComponent<GridController>().Reset();
            // Besides Start, this is the only place that puts the state back to Running.
            gameState = GameState.Running;
        }
    }
}
