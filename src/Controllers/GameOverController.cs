/*
 * Builds the end-of-game panel and decides what happens next. Show looks up the shared managers
 * and classifies the outcome as another game in the same group, a move to the next level group, or
 * the end of the campaign. It fills the texts from the current level group, then
 * CompleteLevelAndSave records the result. The order matters: whatNext, time, difficulty and the
 * best flag are captured first, and the average time is read after the save. NextGame later uses
 * the stored whatNext, and may show a rewarded video ad, before ContinueNextGame loads the next
 * level or the menu scene opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Taps.Extensions;
using Taps.Managers;
using Taps.Models;
using Taps.Services;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Taps.Controllers {
    public class GameOverController : MonoBehaviour {

        public Canvas canvas;
        public Text headerText;
        public Text timeText;
        public Text avgTimeText;
        public Text nextDifficultyGamesText;
        public Text nextGameButtonText;
        public GameObject bestBadge;
        AppManager appManager;
        LevelManager levelManager;
        GameManager gameManager;
        /// <summary>
        /// The outcome computed in Show; NextGame, the leaderboards and the analytics all branch on
        /// it, so it must be set before any of them run.
        /// </summary>
        WhatNextType whatNext;
        string completedLevelString;
        int completedDifficulty;
        float completedTime;
        bool isPersonalBest;

        /// <summary>
        /// Mixed level groups count as Advanced mode and all others as Standard; it reads the
        /// current group on every access, so it follows any change to currentLevelGroup.
        /// </summary>
        GameMode Mode { get { return levelManager.currentLevelGroup.isMixed ? GameMode.Advanced : GameMode.Standard; } }

        void Start() {
        }

        /// <summary>
        /// Runs on every Show: it finds AppManager by object name, takes LevelManager from that
        /// same object and takes GameManager from the canvas.
        /// </summary>
        void Init() {
            var rawAppManager = GameObject.Find("AppManager");
            if (rawAppManager == null) { return; }
            appManager = rawAppManager.GetComponent<AppManager>();
            levelManager = appManager.GetComponent<LevelManager>();
            gameManager = canvas.GetComponent<GameManager>();
        }

        public void Show() {
            Init();
            this.transform.gameObject.SetActive(true);

            // Read before CompleteLevelAndSave, so the classification and the captured values
            // reflect the group as it stood when the game ended.
            whatNext = GetWhatNextType();
            completedLevelString = levelManager.currentLevelGroup.GetInGameDescription();
            completedTime = levelManager.currentLevelGroup.currentLevelTimeSeconds;
            completedDifficulty = levelManager.currentLevelGroup.numTaps;
            isPersonalBest = levelManager.currentLevelGroup.IsPersonalBest();

            headerText.text = GetHeaderText();
            timeText.text = Utilities.FormatTime(completedTime, true);
            // Custom groups leave the progress text unset.
            if (!levelManager.currentLevelGroup.isCustom) {
                nextDifficultyGamesText.text = GetNextDifficultyText();
            }
            nextGameButtonText.text = GetNextButtonText();
            ShowBestBadge();

            // Records the result; every line after this reads the group after CompleteLevel has
            // run.
            CompleteLevelAndSave();

            // Custom groups show the average time per game, and other groups show the group's
            // total time.
            if (levelManager.currentLevelGroup.isCustom) {
                avgTimeText.text = GetAverageLevelGroupTime();
            } else {
                avgTimeText.text = Utilities.FormatTime(levelManager.currentLevelGroup.totalLevelGroupTimeSeconds, true);
            }

            if (appManager.App.soundEnabled) {
                this.GetComponent<AudioSource>().Play();
            }

            StartCoroutine(ShowAnimation());
        }

        /// <summary>
        /// Plays the animator state named after this object plus "_Show"; for a personal best, the
        /// badge pulse starts 1.5 seconds later, once the panel has begun showing.
        /// </summary>
        IEnumerator ShowAnimation() {
            var animationName = this.gameObject.name + "_Show";
            this.GetComponent<Animator>().Play(animationName);
            if (isPersonalBest) {
                yield return new WaitForSeconds(1.5f);
                bestBadge.GetComponent<Animator>().Play("PersonalBest_PulseAndFade");
            }

        }

        public void Hide() {
            this.transform.gameObject.SetActive(false);
        }

        /// <summary>
        /// Finish returns to the menu scene. Otherwise, in ad mode with an ad due, a ready rewarded
        /// video is shown and the game continues from its callback. If no ad is ready, or none is
        /// due, the game continues at once.
        /// </summary>
        public void NextGame() {
            if (whatNext == WhatNextType.Finish) {
                SceneManager.LoadScene("Menu");
            } else if (appManager.App.mode == AppMode.Ads && appManager.App.IsDueUnityAd()) {
                if (Advertisement.IsReady()) {
                    var showOptions = new ShowOptions();
                    showOptions.resultCallback = HandleUnityAdCallback;
                    Advertisement.Show("rewardedVideo", showOptions);
                } else {
                    ContinueNextGame();
                }
            } else {
                ContinueNextGame();
            }
        }

        /// <summary>
        /// The show result is not checked: any outcome stamps the time of the last ad, saves the
        /// model and continues.
        /// </summary>
        private void HandleUnityAdCallback(ShowResult result) {
            appManager.App.lastShownUnityAds = DateTime.Now;
            appManager.SaveAppModel();
            ContinueNextGame();
        }

        void ContinueNextGame() {
            if (whatNext == WhatNextType.NewDifficulty) {
                // Mode is evaluated from the finished group before the assignment, so the new
                // group comes from the same mode.
                levelManager.currentLevelGroup = appManager.App.GetCurrentLevelGroup(Mode);
            }
            gameManager.LoadLevel();
        }

        void ShowBestBadge() {
            if (isPersonalBest) {
                bestBadge.SetActive(true);
            } else {
                bestBadge.SetActive(false);
            }
        }

        /// <summary>
        /// The order is: mark the level done, count a trial game, update the games-played and
        /// time-played leaderboards and save. The level and campaign leaderboard submissions and
        /// the analytics events come after that.
        /// </summary>
        void CompleteLevelAndSave() {
            levelManager.currentLevelGroup.CompleteLevel();
            if (appManager.App.mode == AppMode.Trial) {
                appManager.App.trialGamesUsed++;
            }
            appManager.leaderboardService.UpdateGamesPlayedLeaderboard();
            appManager.leaderboardService.UpdateTimePlayedLeaderboard();
            appManager.SaveAppModel();
            DoLeaderboards();
            DoAnalytics();
        }

        /// <summary>
        /// The level leaderboard gets the group total only when the group is finished
        /// (NewDifficulty or Finish). The campaign leaderboard gets a value only when the whole
        /// campaign for this mode is finished.
        /// </summary>
        void DoLeaderboards() {
            var mode = Mode;
            if (whatNext != WhatNextType.NextGame) {
                appManager.leaderboardService.UpdateLevelLeaderboard(completedDifficulty, mode, levelManager.currentLevelGroup.totalLevelGroupTimeSeconds);
            }
            if (whatNext == WhatNextType.Finish) {
                appManager.leaderboardService.UpdateCampaignLeaderboard(mode, appManager.App.GetCampaignTimePlayed(mode));
            }
        }

        /// <summary>
        /// GameComplete fires for every game and LevelComplete when a group is finished.
        /// CampaignComplete fires on Finish. AllComplete also needs Finish, plus completed levels
        /// equal to total levels, and it sends Standard plus Advanced campaign time.
        /// </summary>
        void DoAnalytics() {
            var gameCompleteEvtKey = "GameComplete";
            var gameCompleteEvtVal = new Dictionary<string, object>();
            gameCompleteEvtVal.Add("levelName", completedLevelString);
            gameCompleteEvtVal.Add("time", completedTime);
            Analytics.CustomEvent(gameCompleteEvtKey, gameCompleteEvtVal);

            if (whatNext != WhatNextType.NextGame) {
                var levelCompleteEvtKey = "LevelComplete";
                var levelCompleteEvtVal = new Dictionary<string, object>();
                levelCompleteEvtVal.Add("difficulty", completedDifficulty);
                levelCompleteEvtVal.Add("mode", levelManager.currentLevelGroup.isMixed ? "Advanced" : "Standard");
                levelCompleteEvtVal.Add("time", levelManager.currentLevelGroup.totalLevelGroupTimeSeconds);
                Analytics.CustomEvent(levelCompleteEvtKey, levelCompleteEvtVal);
            }

            if (whatNext == WhatNextType.Finish) {
                var campaignCompleteEvtKey = "CampaignComplete";
                var campaignCompleteEvtVal = new Dictionary<string, object>();
                campaignCompleteEvtVal.Add("mode", levelManager.currentLevelGroup.isMixed ? "Advanced" : "Standard");
                campaignCompleteEvtVal.Add("time", appManager.App.GetCampaignTimePlayed(Mode));
                Analytics.CustomEvent(campaignCompleteEvtKey, campaignCompleteEvtVal);
            }


            if (whatNext == WhatNextType.Finish) {
                if (appManager.App.GetCompletedNumLevels() == appManager.App.GetTotalNumLevels()) {
                    var evtKey = "AllComplete";
                    var evtVal = new Dictionary<string, object>();
                    evtVal.Add("time", appManager.App.GetCampaignTimePlayed(GameMode.Standard) + appManager.App.GetCampaignTimePlayed(GameMode.Advanced));
                    Analytics.CustomEvent(evtKey, evtVal);
                }
            }

        }

        /// <summary>
        /// Divides the group total by the number of games played, nextLevel - 1; for example, a 30
        /// second total with nextLevel 4 gives 10 seconds per game.
        /// </summary>
        string GetAverageLevelGroupTime() {
            var avgTime = levelManager.currentLevelGroup.totalLevelGroupTimeSeconds / (levelManager.currentLevelGroup.nextLevel - 1);
            return Utilities.FormatTime(avgTime, true);
        }

        /// <summary>
        /// Custom groups always read as a single finished game; otherwise the text follows
        /// whatNext, and Finish falls to the default case.
        /// </summary>
        string GetHeaderText() {
            if (levelManager.currentLevelGroup.isCustom) {
                return "Game Complete!";
            }
            switch (whatNext) {
                case WhatNextType.NextGame:
                    return "Game Complete!";
                case WhatNextType.NewDifficulty:
                    return "Level Complete!";
                default:
                    return "Campaign Complete!";
            }
        }

        /// <summary>
        /// Mirrors GetHeaderText, so the button names the action NextGame will take.
        /// </summary>
        string GetNextButtonText() {
            if (levelManager.currentLevelGroup.isCustom) {
                return "Next Game";
            }
            switch (whatNext) {
                case WhatNextType.NextGame:
                    return "Next Game";
                case WhatNextType.NewDifficulty:
                    return "Next Level";
                default:
                    return "Finish";
            }
        }

        /// <summary>
        /// Shows progress as nextLevel over numLevels, for example "3/5".
        /// </summary>
        string GetNextDifficultyText() {
            return levelManager.currentLevelGroup.nextLevel + "/" + levelManager.currentLevelGroup.numLevels;
        }

        /// <summary>
        /// Remaining games are numLevels - nextLevel. With 5 levels and nextLevel 3 that is 2, so
        /// another game follows. At nextLevel 5 it is 0, and the mode's next level group decides:
        /// NewDifficulty if one exists, Finish if it is null. Custom groups always yield NextGame.
        /// </summary>
        WhatNextType GetWhatNextType() {
            var gamesRemaining = levelManager.currentLevelGroup.numLevels - levelManager.currentLevelGroup.nextLevel;
            if (gamesRemaining > 0 || levelManager.currentLevelGroup.isCustom) {
                return WhatNextType.NextGame;
            }

            var nextLevelGroup = appManager.App.GetNextLevelGroup(Mode);
            if (nextLevelGroup != null) {
                return WhatNextType.NewDifficulty;
            }
            return WhatNextType.Finish;

        }
    }
}
