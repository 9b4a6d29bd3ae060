/*
 * Unit and end-to-end checks on the game's rules. The model tests build an `App` through
 * `Campaign()` and assert on progress, time, trial and ad rules, and on single `LevelGroup`
 * behaviour. The scene tests drive a `TestGame` started at the menu with tap scripts, then read
 * tile numbers, screen text or the scene name. Each scene test disposes its `TestGame` through
 * `using`. The storage test also runs inside a `TestGame`, and the generator test calls
 * `Engine.Reset` itself.
 */
using System;
using System.Linq;
using Taps.Controllers;
using Taps.Managers;
using Taps.Models;
using Taps.Services;
using UnityEngine;
using Xunit;

namespace Taps.Tests
{
    /// <summary>The rules that the jobs rest on.</summary>
    public class RuleTests
    {
        /// <summary>
        /// Builds an app with three Standard stages of 3, 5 and 7 taps (5, 5 and 10 levels) and one
        /// mixed 3-tap stage of 5 levels. The percentages and totals asserted below assume these
        /// four are the only groups.
        /// </summary>
        static App Campaign()
        {
            var app = new App();
            app.Build(PlatformOverride.NONE);
            app.levelGroups.Add(new LevelGroup(3, false, 5));
            app.levelGroups.Add(new LevelGroup(5, false, 5));
            app.levelGroups.Add(new LevelGroup(7, false, 10));
            app.levelGroups.Add(new LevelGroup(3, true, 5));
            return app;
        }

        [Fact]
        public void CampaignProgressFollowsTheFirstIncompleteStage()
        {
            var app = Campaign();
            Assert.Equal(3, app.GetCurrentLevelGroup(GameMode.Standard).numTaps);
            Assert.Null(app.GetPreviousLevelGroup(GameMode.Standard));
            Assert.Equal(5, app.GetNextLevelGroup(GameMode.Standard).numTaps);
            Assert.Equal(7, app.GetFinalLevelGroup(GameMode.Standard).numTaps);

            // With 5 of the first stage's levels and 2 of the second's done, the second stage is
            // current and the first is previous.
            app.levelGroups[0].nextLevel = 6;
            app.levelGroups[1].nextLevel = 3;
            Assert.Equal(5, app.GetCurrentLevelGroup(GameMode.Standard).numTaps);
            Assert.Equal(3, app.GetPreviousLevelGroup(GameMode.Standard).numTaps);
            Assert.Equal(7, app.GetNextLevelGroup(GameMode.Standard).numTaps);
            Assert.True(app.GetCurrentLevelGroup(GameMode.Advanced).isMixed);
            // Standard holds 5 + 5 + 10 = 20 levels and 5 + 2 = 7 are done, so 7 / 20 = 35%.
            // Overall the mixed stage adds 5 levels, so 7 / 25 = 28%.
            Assert.Equal(35, app.GetPercentageComplete(GameMode.Standard));
            Assert.Equal(28, app.GetPercentageComplete());

            app.levelGroups[2].nextLevel = 10;
            app.levelGroups[1].nextLevel = 6;
            // Here 5 + 5 + 9 = 19 of 20 levels are done, which is 95%.
            Assert.Equal(95, app.GetPercentageComplete(GameMode.Standard));
            app.levelGroups[2].nextLevel = 11;
            Assert.Null(app.GetCurrentLevelGroup(GameMode.Standard));
            Assert.Null(app.GetNextLevelGroup(GameMode.Standard));
            Assert.Equal(100, app.GetPercentageComplete(GameMode.Standard));
            // The custom list is still empty here, so an app with no groups must report 0 rather
            // than fail on an empty total.
            Assert.Equal(0, new App { levelGroups = app.customLevelGroups }.GetPercentageComplete());
        }

        [Fact]
        public void GamesAndTimePlayedCountCampaignAndCustomGames()
        {
            var app = Campaign();
            app.levelGroups[0].nextLevel = 6;
            app.levelGroups[0].totalLevelGroupTimeSeconds = 100;
            app.levelGroups[0].currentLevelTimeSeconds = 50;
            app.levelGroups[1].currentLevelTimeSeconds = 7;
            app.customLevelGroups.Add(new LevelGroup { numTaps = 3, isCustom = true, nextLevel = 4, totalLevelGroupTimeSeconds = 30, currentLevelTimeSeconds = 5 });
            // The first stage counts 5 done levels and the custom group with nextLevel 4 counts 3,
            // which gives 8.
            Assert.Equal(8, app.GetCompletedNumLevels());
            Assert.Equal(5, app.GetCompletedCampaignNumLevels(GameMode.Standard));
            // The total is traced as 100 + 7 + 30 + 5. The 50 current seconds on the finished
            // first stage do not count. The campaign figure of 100 takes only stored stage totals.
            Assert.Equal(142, app.GetTotalTimePlayed());
            Assert.Equal(100, app.GetCampaignTimePlayed(GameMode.Standard));
        }

        [Fact]
        public void TrialAdsRatingAndExtensionsFallDueAtTheirLimits()
        {
            var app = Campaign();
            Assert.Equal(AppMode.Trial, app.mode);
            app.trialGamesUsed = Settings.NumTrialGamesToStartWith + 2;
            // Remaining trial games are not clamped at zero, so two over the allowance reads -2.
            Assert.Equal(-2, app.GetTrialGamesRemaining());

            // An app that has never shown an ad is due one. An ad shown just now is not. Once more
            // than the interval has passed, one is due again.
            Assert.True(app.IsDueUnityAd());
            app.lastShownUnityAds = DateTime.Now;
            Assert.False(app.IsDueUnityAd());
            app.lastShownUnityAds = DateTime.Now.AddSeconds(-Settings.SecondsBetweenUnityAds - 1);
            Assert.True(app.IsDueUnityAd());

            // The rating prompt needs strictly more than the threshold of play time, and it stops
            // once the player has been asked.
            app.levelGroups[0].currentLevelTimeSeconds = Settings.SecondsBeforeAskForRating;
            Assert.False(app.IsDueAskForRating());
            app.levelGroups[0].currentLevelTimeSeconds += 1;
            Assert.True(app.IsDueAskForRating());
            app.hasAskedToRate = true;
            Assert.False(app.IsDueAskForRating());

            // The trial can be extended after only one of sharing and inviting. Once both have
            // been done, it can't.
            app.hasFacebookShared = true;
            Assert.True(app.CanExtendTrial());
            app.hasFacebookInvited = true;
            Assert.False(app.CanExtendTrial());

            var offBuild = new App();
            offBuild.Build(PlatformOverride.Off);
            Assert.Equal(AppMode.Paid, offBuild.mode);
        }

        [Fact]
        public void LevelGroupCompletesLevelsKeepingTheBestTime()
        {
            // The first timed level is always a personal best. CompleteLevel moves nextSeed into
            // currentSeed, clears nextSeed, advances nextLevel and folds the level time into the
            // best and total times.
            var group = new LevelGroup(7, true, 10) { nextSeed = 42, currentLevelTimeSeconds = 20 };
            Assert.True(group.IsPersonalBest());
            group.CompleteLevel();
            Assert.Equal(42, group.currentSeed);
            Assert.Equal(0, group.nextSeed);
            Assert.Equal(2, group.nextLevel);
            Assert.Equal(0, group.currentLevelTimeSeconds);

            group.currentLevelTimeSeconds = 30;
            Assert.False(group.IsPersonalBest());
            group.CompleteLevel();
            group.currentLevelTimeSeconds = 10;
            group.CompleteLevel();
            Assert.Equal(10, group.bestTimeSeconds);
            // The stage total is 20 + 30 + 10 = 60, and the best time is the smallest of these.
            Assert.Equal(60, group.totalLevelGroupTimeSeconds);
            // The in-game label pads the taps to two digits and the next level to three. A custom
            // group shows CUS in place of the level.
            Assert.Equal("07A-004", group.GetInGameDescription());
            Assert.Equal("7 Taps (Mixed)", group.GetMenuDescription());

            group.nextLevel = 11;
            Assert.True(group.IsComplete());
            // A custom group never counts as complete, even past its last level.
            group.isCustom = true;
            Assert.False(group.IsComplete());
            Assert.Equal("07A-CUS", group.GetInGameDescription());
        }

        [Fact]
        public void TapsChangeATilesCrossWithPlusesOrMinusesAndStopAtTheEdges()
        {
            using (var game = TestGame.AtMenu())
            {
                // A corner tap changes only tile 0, right neighbour 1 and lower neighbour 5 on the
                // 5 by 5 grid. The cross is cut at the edges.
                game.Do("tap GoToStandardCampaign", "tap StartGame", "tap PlayerGrid/Tile0");
                Assert.Equal(new[] { 0, 1, 5 }, Changed(game));
                // A second tap on Tile0 takes its cross away again, while Tile2 on the top row
                // changes 1, 2, 3 and 7.
                game.Do("tap PlayerGrid/Tile0", "tap PlayerGrid/Tile2");
                Assert.Equal(new[] { 1, 2, 3, 7 }, Changed(game));
                game.Do("tap PlayerGrid/Tile12");
                // The centre cross covers 7, 11, 12, 13 and 17. Tile 7 is covered twice and
                // reaches 2, so the sum is 3 + 2 + 4 = 9.
                Assert.Equal(9, game.Numbers("PlayerGrid").Sum());

                game.Do("tap ShowMenu", "tap ResetPlayer");
                // This turns on minuses after the reset. For the bottom-right corner, the second
                // tap turns its +1 cross into -1 on three tiles (sum -3), and the third clears it.
                game.Host.Find<GridController>("PlayerGrid").onlyPluses = false;
                game.Do("tap PlayerGrid/Tile24", "tap PlayerGrid/Tile24");
                Assert.Equal(new[] { 19, 23, 24 }, Changed(game));
                Assert.Equal(-3, game.Numbers("PlayerGrid").Sum());
                game.Do("tap PlayerGrid/Tile24");
                Assert.Equal(new int[0], Changed(game));
            }
        }

        /// <summary>
        /// Returns the indices of the 25 player tiles whose number is not zero, in ascending order.
        /// </summary>
        static int[] Changed(TestGame game)
        {
            return Enumerable.Range(0, 25).Where(i => game.Numbers("PlayerGrid")[i] != 0).ToArray();
        }

        [Fact]
        public void GridsCheckCompletionAndRefuseAWrongSolution()
        {
            using (var game = TestGame.AtMenu())
            {
                game.Do("tap GoToStandardCampaign", "tap StartGame");
                var target = game.Host.Find<GridController>("TargetGrid");
                var player = game.Host.Find<GridController>("PlayerGrid");
                var numbers = game.Numbers("TargetGrid");
                // The target grid accepts its own numbers as complete and rejects an all-zero
                // grid.
                Assert.True(target.IsGridComplete(numbers));
                Assert.False(target.IsGridComplete(new int[25]));
                // A solution can be set only on the target grid and only with exactly 25 numbers.
                // Otherwise the exact messages checked here are thrown.
                Assert.Equal("Cannot set solution on player grid", Assert.Throws<Exception>(() => player.SetGridSolution(numbers)).Message);
                Assert.Equal("Grid solution does not match grid size", Assert.Throws<Exception>(() => target.SetGridSolution(new int[24])).Message);
            }
        }

        [Fact]
        public void SolutionGeneratorRepeatsASeedAndItsOwnTapsSolveIt()
        {
            Engine.Reset();
            // The generator is added to a GameObject named AppManager after the engine state is
            // reset.
            var generator = new GameObject("AppManager").AddComponent<SolutionGenerator>();
            var rand = new RandomGenerator(70001);
            var level = generator.GenerateSolution(rand, 7, true);
            // The same seed gives the same level, and the generator's next seed from `rand.curr`
            // gives a different one.
            Assert.Equal(level, generator.GenerateSolution(new RandomGenerator(70001), 7, true));
            Assert.NotEqual(level, generator.GenerateSolution(new RandomGenerator(rand.curr), 7, true));
            // Search must find taps that rebuild the level from an empty grid, with as many taps
            // as were generated: 7 here, and 11 for the level named mixed below.
            Assert.True(TestGame.Search(level, new int[25], new int[25], 0, 7, false));

            var mixed = generator.GenerateSolution(new RandomGenerator(0), 11, false);
            Assert.True(TestGame.Search(mixed, new int[25], new int[25], 0, 11, true));
        }

        [Fact]
        public void CycleButtonsWrapAroundTheirValues()
        {
            using (var game = TestGame.AtMenu())
            {
                // Previous from the default difficulty wraps to the largest, 21 tiles, and Next
                // from there wraps back to 3. Mode alternates between Standard and Advanced.
                game.Do("tap GoToCustomGame", "tap SettingDifficulty/Previous");
                Assert.Contains("SettingDifficulty/Value: 21 Tiles", game.Screen);
                game.Do("tap SettingDifficulty/Next", "tap SettingMode/Next");
                Assert.Contains("SettingDifficulty/Value: 3 Tiles", game.Screen);
                Assert.Contains("SettingMode/Value: Advanced", game.Screen);
                game.Do("tap SettingMode/Next");
                Assert.Contains("SettingMode/Value: Standard", game.Screen);
            }
        }

        [Fact]
        public void CampaignAndCustomPanelsLockByModeTrialAndProgress()
        {
            using (var game = TestGame.AtMenu())
            {
                game.Do("tap GoToAdvancedCampaign", "tap StartGame");
                Assert.Equal("InGameSceneAds", game.Scene);
                game.Do("tap ShowMenu", "tap QuitGame");
                Assert.Contains("CampaignPanel/Mode: Advanced Campaign", game.Screen);

                // With every trial game used, starting a campaign shows Trial Expired. The custom
                // game shows Locked while the trial is used up and the Standard stages are
                // unfinished.
                game.App.trialGamesUsed = game.App.trialGamesAllowed;
                game.Do("tap StartGame");
                Assert.Contains("SmallDialog/Container/Header: Trial Expired", game.Screen);
                game.Do("tap MiddleButton", "tap GoToRoot", "tap GoToCustomGame", "tap CustomGamePanel/StartGame");
                Assert.Contains("SmallDialog/Container/Header: Locked", game.Screen);

                // Once the trial count is reset and every Standard stage is past its last level,
                // the custom game starts.
                game.App.trialGamesUsed = 0;
                foreach (var group in game.App.levelGroups.Where(g => !g.isMixed))
                    group.nextLevel = group.numLevels + 1;
                game.Do("tap MiddleButton", "tap CustomGamePanel/StartGame");
                Assert.Equal("InGameSceneAds", game.Scene);
            }
        }

        [Fact]
        public void GameOverNamesTheNextStageOrTheCampaignsEnd()
        {
            using (var game = TestGame.AtMenu())
            {
                // The first stage is set to its last level, so solving it finishes the stage, and
                // the next game moves to the 5-tile stage.
                game.App.levelGroups[0].nextLevel = 5;
                game.Do("tap GoToStandardCampaign", "tap StartGame");
                game.Solve();
                Assert.Contains("GameOverPanel/Header: Level Complete!", game.Screen);
                Assert.Contains("GameOverPanel/NextGame/Label: Next Level", game.Screen);
                game.Do("tap NextGame", "tap ShowMenu");
                Assert.Contains("MenuPanel/Difficulty: 5 Tiles", game.Screen);

                foreach (var group in game.App.levelGroups.Where(g => !g.isMixed))
                    group.nextLevel = group.numTaps == 21 ? group.numLevels : group.numLevels + 1;
                game.Do("tap QuitGame", "tap StartGame");
                game.Solve();
                Assert.Contains("GameOverPanel/Header: Campaign Complete!", game.Screen);
                game.Do("tap NextGame");
                Assert.Equal("Menu", game.Scene);
                Assert.Contains("RootPanel/Completed: 50%", game.Screen);
            }
        }

        [Fact]
        public void StorageKeepsEveryFieldAndFindsNothingUnderAnotherKey()
        {
            // The save and load run inside a TestGame.
            using (new TestGame())
            {
                var app = Campaign();
                app.mode = AppMode.Ads;
                app.lastShownUnityAds = new DateTime(2026, 5, 4, 3, 2, 1);
                app.levelGroups[1].fixedSolution = Settings.EasterEggLevel;
                app.lastCustomLevelGroup = app.levelGroups[3];
                var storage = new StorageService();
                // The round trip must keep the mode, the ad time, a fixed solution and the mixed
                // flag of the last custom group. A key never saved loads as null.
                storage.Save(app, "model");
                var loaded = storage.Load<App>("model");
                Assert.Equal(AppMode.Ads, loaded.mode);
                Assert.Equal(app.lastShownUnityAds, loaded.lastShownUnityAds);
                Assert.Equal(Settings.EasterEggLevel, loaded.levelGroups[1].fixedSolution);
                Assert.True(loaded.lastCustomLevelGroup.isMixed);
                Assert.Equal(app.trialGamesAllowed, loaded.trialGamesAllowed);
                Assert.Null(storage.Load<App>("other"));
            }
        }

        [Fact]
        public void TimesShowMinutesHoursAndHundredths()
        {
            // 65.25 s is 1 minute 5 seconds. Passing true adds the hundredths, .25. 7265 s is 2
            // hours, 1 minute and 5 seconds, with the minutes padded to two digits.
            Assert.Equal("1:05", Utilities.FormatTime(65.25f));
            Assert.Equal("1:05.25", Utilities.FormatTime(65.25f, true));
            Assert.Equal("2:01:05", Utilities.FormatTime(7265f));
        }
    }
}
