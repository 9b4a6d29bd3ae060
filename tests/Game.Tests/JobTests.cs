/*
 * Plays each job of the game end to end through a scripted host and checks what a player would see
 * and what gets stored. Every test builds a TestGame, either from a first start or already at the
 * menu, and drives it with text commands such as "tap Name", "wait seconds", "key escape" and
 * "type InputField text". It then reads back the scene name, a text dump of the screen in
 * "Path/Name: text" lines, a grid as numbers, or the saved model. A test sets up its case by
 * editing game.App or a service singleton directly, and after the step that should store the
 * change it asserts on game.Saved.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using Taps.Controllers;
using Taps.Extensions;
using Taps.FX;
using Taps.Managers;
using Taps.Models;
using Taps.Services;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

namespace Taps.Tests
{
    /// <summary>One test a job of ../shared/JOBS.md, played through the example host.</summary>
    public class JobTests
    {
        /// <summary>
        /// A fresh start goes straight to the tutorial, and the model it built is already stored:
        /// trial mode, sound and music on, the tutorial flagged as done, 14 level groups, and two
        /// custom groups per difficulty, seven of them mixed.
        /// </summary>
        [Fact]
        public void FirstStartBuildsAndSavesANewGameThenOpensTheTutorial()
        {
            using (var game = new TestGame().Start())
            {
                Assert.Equal("Tutorial", game.Scene);
                var saved = game.Saved;
                Assert.Equal(AppMode.Trial, saved.mode);
                Assert.True(saved.musicEnabled && saved.soundEnabled && saved.hasDoneTutorial);
                Assert.Equal(14, saved.levelGroups.Count);
                Assert.Equal(Settings.AllDifficulties.Length * 2, saved.customLevelGroups.Count);
                Assert.Equal(7, saved.customLevelGroups.Count(g => g.isMixed));
            }
        }

        /// <summary>
        /// The tutorial shows a target, has the player copy it by tapping, and moves on to the
        /// advanced level. After the last stage the button reads Finish and leads to the menu with
        /// no games played.
        /// </summary>
        [Fact]
        public void TutorialGoesThroughItsSixStagesBackToTheMenu()
        {
            using (var game = new TestGame().Start())
            {
                Assert.Equal(Settings.TutorialLevel, game.Numbers("TargetGrid"));
                // Taps on tiles 7 and 17 must leave the player grid equal to the tutorial level,
                // so those two taps are its solution.
                game.Do("tap NextStage", "tap PlayerGrid/Tile7", "tap PlayerGrid/Tile17");
                Assert.Equal(Settings.TutorialLevel, game.Numbers("PlayerGrid"));
                // Two taps on the same tile 12 must turn both grids into the advanced tutorial
                // level.
                game.Do("tap NextStage", "tap PlayerGrid/Tile12", "tap PlayerGrid/Tile12");
                Assert.Equal(Settings.AdvancedTutorialLevel, game.Numbers("TargetGrid"));
                Assert.Equal(Settings.AdvancedTutorialLevel, game.Numbers("PlayerGrid"));
                Assert.Contains("NextStage/Label: Finish", game.Screen);
                game.Do("tap NextStage");
                Assert.Equal("Menu", game.Scene);
                Assert.Contains("RootPanel/GamesPlayed: 0", game.Screen);
            }
        }

        /// <summary>
        /// The edited progress is saved and the game started again, so the menu figures come from
        /// the stored model and not from the live one.
        /// </summary>
        [Fact]
        public void LaterStartOpensTheRootPanelWithTheSavedProgress()
        {
            using (var game = TestGame.AtMenu())
            {
                // nextLevel 3 means two finished games, hence "GamesPlayed: 2"; 75 seconds prints
                // as 1:15.
                game.App.levelGroups[0].nextLevel = 3;
                game.App.levelGroups[0].totalLevelGroupTimeSeconds = 75;
                AppManager.Instance.SaveAppModel();
                game.Start();
                Assert.Equal("Menu", game.Scene);
                var screen = game.Screen;
                // The campaign games do not count against the trial: all 30 allowed games are
                // still left.
                Assert.Contains("Header/Subtitle: Trial Edition - 30 Games Left", screen);
                Assert.Contains("RootPanel/GamesPlayed: 2", screen);
                Assert.Contains("RootPanel/Completed: 1%", screen);
                Assert.Contains("RootPanel/TimePlayed: 1:15", screen);
                Assert.Contains("RootPanel/ShowBuyGame/Label: Buy Full Game", screen);
            }
        }

        /// <summary>
        /// Plays the first of five levels in the standard group through to the end. It checks that
        /// the clock runs, that the completion is stored and that the next level loads with a
        /// cleared player grid.
        /// </summary>
        [Fact]
        public void StandardCampaignPlaysALevelToItsEndAndSavesIt()
        {
            using (var game = TestGame.AtMenu())
            {
                game.Do("tap GoToStandardCampaign");
                Assert.Contains("CampaignPanel/CurrentLevelGames: 1/5", game.Screen);
                Assert.Contains("CampaignPanel/StartGame/Label: Start", game.Screen);
                game.Do("tap StartGame");
                Assert.Equal("InGameSceneAds", game.Scene);
                var level = game.Numbers("TargetGrid");
                // A tap and two waited seconds must show 0:02, which is why the stored best time
                // must later exceed 2 seconds.
                game.Do("tap TargetGrid/Tile0", "wait 2");
                Assert.Contains("Game/Time: 0:02", game.Screen);
                game.Solve();
                Assert.Contains("GameOverPanel/Header: Game Complete!", game.Screen);
                Assert.Contains("GameOverPanel/Games: 1/5", game.Screen);
                Assert.Equal(2, game.Saved.levelGroups[0].nextLevel);
                Assert.True(game.Saved.levelGroups[0].bestTimeSeconds > 2);
                game.Do("tap NextGame");
                Assert.DoesNotContain("GameOverPanel", game.Screen);
                // The new level must differ from the one just solved, and new int[25] is an
                // all-zero 5x5 grid, so none of the last game's taps remain.
                Assert.NotEqual(level, game.Numbers("TargetGrid"));
                Assert.Equal(new int[25], game.Numbers("PlayerGrid"));
            }
        }

        /// <summary>
        /// The in-game menu names the mode and difficulty, and resetting clears the player grid and
        /// closes the menu. Escape opens the menu and a second escape leaves to the campaign panel.
        /// Quitting from the menu keeps the game so it can be resumed.
        /// </summary>
        [Fact]
        public void InGameMenuShowsTheLevelResetsAndQuits()
        {
            using (var game = TestGame.AtMenu())
            {
                game.Do("tap GoToStandardCampaign", "tap StartGame", "tap ShowMenu");
                Assert.Contains("MenuPanel/GameMode: Standard", game.Screen);
                Assert.Contains("MenuPanel/Difficulty: 3 Tiles", game.Screen);
                game.Do("tap PlayerGrid/Tile6", "tap ResetPlayer");
                Assert.Equal(new int[25], game.Numbers("PlayerGrid"));
                Assert.DoesNotContain("MenuPanel", game.Screen);
                game.Do("key escape");
                Assert.Contains("MenuPanel/Difficulty", game.Screen);
                game.Do("key escape");
                Assert.Equal("Menu", game.Scene);
                Assert.Contains("CampaignPanel/Mode: Standard Campaign", game.Screen);
                game.Do("tap StartGame", "tap ShowMenu", "tap QuitGame");
                Assert.Contains("CampaignPanel/StartGame/Label: Resume", game.Screen);
            }
        }

        /// <summary>
        /// In Ads mode the advanced campaign stays locked until every non-mixed group is done. The
        /// test fakes that by moving each group's nextLevel past its last level.
        /// </summary>
        [Fact]
        public void AdvancedCampaignIsLockedUntilTheStandardOneIsDoneThenPlaysMixedTaps()
        {
            using (var game = TestGame.AtMenu())
            {
                game.App.mode = AppMode.Ads;
                game.Do("tap GoToAdvancedCampaign", "tap StartGame");
                // The lock shows a "Trial Expired" dialog and the scene does not change.
                Assert.Contains("SmallDialog/Container/Header: Trial Expired", game.Screen);
                Assert.Equal("Menu", game.Scene);
                foreach (var group in game.App.levelGroups.Where(g => !g.isMixed))
                    group.nextLevel = group.numLevels + 1;
                game.Do("tap MiddleButton", "tap StartGame");
                Assert.Equal("InGameSceneAds", game.Scene);
                game.Do("tap PlayerGrid/Tile0", "tap PlayerGrid/Tile0");
                // Mixed taps: two taps on corner tile 0 leave -1 on tiles 0, 1 and 5, that is the
                // tile and its right and lower neighbours on the 5-wide grid.
                Assert.Equal(new[] { -1, -1, 0, 0, 0, -1 }, game.Numbers("PlayerGrid").Take(6));
                // The reset through the menu clears those taps before the level is solved.
                game.Do("tap ShowMenu", "tap ResetPlayer");
                game.Solve();
                Assert.Contains("GameOverPanel/Header: Game Complete!", game.Screen);
                // Progress lands on the first mixed group, whose next level becomes 2.
                Assert.Equal(2, game.Saved.levelGroups.First(g => g.isMixed).nextLevel);
            }
        }

        /// <summary>
        /// The custom game cycles its settings and redraws the sample grid, and it refuses to start
        /// in trial mode. In paid mode it plays level after level with no end screen.
        /// </summary>
        [Fact]
        public void CustomGameCyclesItsSettingsUnlocksWhenPaidAndNeverEnds()
        {
            using (var game = TestGame.AtMenu())
            {
                game.Do("tap GoToCustomGame");
                Assert.Contains("SettingDifficulty/Value: 3 Tiles", game.Screen);
                Assert.Contains("SettingMode/Value: Standard", game.Screen);
                var sample = game.Numbers("SampleGrid");
                Assert.NotEqual(new int[25], sample);
                game.Do("tap SettingDifficulty/Next");
                Assert.Contains("SettingDifficulty/Value: 5 Tiles", game.Screen);
                Assert.NotEqual(sample, game.Numbers("SampleGrid"));
                game.Do("tap SettingDifficulty/Previous", "tap CustomGamePanel/StartGame");
                // In trial mode the start is refused with a Locked dialog; after the live model is
                // switched to Paid, MiddleButton closes the dialog and the start goes through.
                Assert.Contains("SmallDialog/Container/Header: Locked", game.Screen);
                game.App.mode = AppMode.Paid;
                game.Do("tap MiddleButton", "tap CustomGamePanel/StartGame");
                // Paid play uses the scene without the Ads suffix.
                Assert.Equal("InGameScene", game.Scene);
                game.Do("wait 3");
                game.Solve();
                Assert.Contains("CustomGameOverPanel/Header: Game Complete!", game.Screen);
                // After a single game the average time shown must equal the stored total time of
                // the group, formatted the same way.
                Assert.Contains("CustomGameOverPanel/AverageTime: " + Utilities.FormatTime(game.Saved.customLevelGroups[0].totalLevelGroupTimeSeconds, true), game.Screen);
                game.Do("tap NextGame");
                Assert.Equal(2, game.App.customLevelGroups[0].nextLevel);
                game.Solve();
                // A second solve still offers Next Game.
                Assert.Contains("CustomGameOverPanel/NextGame/Label: Next Game", game.Screen);
            }
        }

        /// <summary>
        /// The last trial game ends the trial and switches the game to the free edition. The free
        /// edition then shows a banner and a rewarded video ad.
        /// </summary>
        [Fact]
        public void TrialRunsOutIntoTheFreeEditionWithBannerAndVideoAds()
        {
            using (var game = TestGame.AtMenu())
            {
                // With trialGamesUsed one below the allowance, the next solved game is the last
                // trial game.
                game.App.trialGamesUsed = game.App.trialGamesAllowed - 1;
                game.Do("tap GoToStandardCampaign", "tap StartGame");
                game.Solve();
                // Solving uses up the allowance. Leaving the game then stores Ads mode, returns to
                // the menu and shows the expired dialog with the free-edition subtitle.
                Assert.Equal(game.App.trialGamesAllowed, game.Saved.trialGamesUsed);
                game.Do("tap NextGame");
                Assert.Equal("Menu", game.Scene);
                Assert.Equal(AppMode.Ads, game.Saved.mode);
                Assert.Contains("TrialExpiredDialog/Container/Header: Trial Expired", game.Screen);
                Assert.Contains("Header/Subtitle: Free Edition", game.Screen);

                // The ads are checked through the lines they print. The finally block restores the
                // old writer even if a step throws, so later tests still print normally.
                var printed = new StringWriter();
                var output = Console.Out;
                Console.SetOut(printed);
                try
                {
                    game.Do("tap CancelFacebook", "tap GoToStandardCampaign", "tap StartGame");
                    game.Solve();
                    game.Do("tap NextGame");
                }
                finally
                {
                    Console.SetOut(output);
                }
                Assert.Contains("[Ads] Banner shown", printed.ToString());
                Assert.Contains("[Ads] Video ad rewardedVideo watched", printed.ToString());
                // The time of the last video ad is stored and must fall within the last minute.
                Assert.True(game.Saved.lastShownUnityAds > DateTime.Now.AddMinutes(-1));
                Assert.Equal("InGameSceneAds", game.Scene);
            }
        }

        /// <summary>
        /// The extend-trial dialog adds 25 games for a share and 25 for an invite. Each counts only
        /// once, and only when the social service answers that it succeeded.
        /// </summary>
        [Fact]
        public void ExtendTrialAddsGamesOnceForEachSuccessfulShareOrInvite()
        {
            using (var game = TestGame.AtMenu())
            {
                game.App.mode = AppMode.Ads;
                game.Do("tap GoToSettings", "tap ShowExtendTrial");
                Assert.Contains("MediumDialog/Container/Header: Extend Trial", game.Screen);
                // The share is not yet answered as done, so the allowance stays 30 and no share is
                // recorded.
                game.Do("tap LeftButton");
                Assert.Equal(30, game.App.trialGamesAllowed);
                Assert.False(game.App.hasFacebookShared);

                AppManager.Instance.socialService.answersShared = true;
                // Now the share succeeds: 30 + 25 = 55, and the mode goes back from Ads to Trial.
                game.Do("tap ShowExtendTrial", "tap LeftButton");
                Assert.Equal(55, game.Saved.trialGamesAllowed);
                Assert.Equal(AppMode.Trial, game.Saved.mode);
                // A second share adds nothing, and the invite then adds 25 more: 55 + 25 = 80.
                game.Do("tap ShowExtendTrial", "tap LeftButton", "tap ShowExtendTrial", "tap RightButton");
                Assert.Equal(80, game.Saved.trialGamesAllowed);
                // With both used up, the dialog is no longer offered.
                game.Do("tap ShowExtendTrial");
                Assert.DoesNotContain("MediumDialog", game.Screen);
            }
        }

        /// <summary>
        /// Buying changes the mode only when the purchase service answers paid. After that the buy
        /// button and the edition subtitle disappear.
        /// </summary>
        [Fact]
        public void BuyingTheFullGameUnlocksItOnlyWhenTheStoreSaysPaid()
        {
            using (var game = TestGame.AtMenu())
            {
                game.Do("tap ShowBuyGame");
                Assert.Equal(AppMode.Trial, game.Saved.mode);
                Assert.DoesNotContain("SmallDialog", game.Screen);
                PurchaseService.Instance.answersPaid = true;
                game.Do("tap ShowBuyGame");
                Assert.Equal(AppMode.Paid, game.Saved.mode);
                Assert.DoesNotContain("ShowBuyGame", game.Screen);
                Assert.DoesNotContain("Header/Subtitle", game.Screen);
            }
        }

        /// <summary>
        /// Each refused code must close the dialog, show no acceptance and leave the mode at Trial.
        /// </summary>
        [Fact]
        public void PromoCodeRefusesMalformedNonMultipleAndWrongMonthCodes()
        {
            using (var game = TestGame.AtMenu())
            {
                // thisMonth is the current UTC year and month as one number in yyyyMM form;
                // subtracting 100 takes one off the year and keeps the month.
                var thisMonth = long.Parse(DateTime.UtcNow.ToString("yyyyMM"));
                var lastYear = thisMonth - 100;
                game.Do("tap GoToSettings");
                // The three codes are text that is not hexadecimal, this month's multiple of 137
                // plus one, and an exact multiple of 137 for the same month a year earlier.
                foreach (var code in new[] { "not-a-code", (thisMonth * 137 + 1).ToString("X"), (lastYear * 137).ToString("X") })
                {
                    game.Do("tap ShowPromoCode", "type InputField " + code, "tap OKButton");
                    Assert.DoesNotContain("PromoCodeDialog", game.Screen);
                    Assert.DoesNotContain("Code Accepted", game.Screen);
                    Assert.Equal(AppMode.Trial, game.Saved.mode);
                }
            }
        }

        /// <summary>
        /// The menu music moves from Track1 to Track2 after 90 seconds. The settings toggles turn
        /// sound and music off, stop the music and are stored.
        /// </summary>
        [Fact]
        public void SettingsTurnSoundAndMusicOffAndSaveThem()
        {
            using (var game = TestGame.AtMenu())
            {
                var music = GameObject.Find("AppManager").GetComponent<AudioSource>();
                Assert.Equal("Track1", music.clip.name);
                game.Do("wait 90");
                Assert.Equal("Track2", music.clip.name);
                game.Do("tap GoToSettings");
                Assert.Contains("Sound/Value: On", game.Screen);
                // Without a platform override the Leaderboards row is absent and the promo code is
                // offered.
                Assert.DoesNotContain("Leaderboards", game.Screen);
                Assert.Contains("ShowPromoCode", game.Screen);
                game.Do("tap Sound/Next", "tap Music/Next");
                Assert.Contains("Music/Value: Off", game.Screen);
                Assert.False(game.Saved.soundEnabled || game.Saved.musicEnabled);
                Assert.False(music.isPlaying);
                game.Do("tap GoToRoot", "tap GoToStandardCampaign", "tap StartGame", "tap PlayerGrid/Tile0");
                // A tile tap in the game must not play the game's sound either.
                Assert.False(GameObject.Find("Game").GetComponent<AudioSource>().isPlaying);
            }
        }

        /// <summary>
        /// With the platform override off, the menu offers leaderboards once and accepting signs
        /// in. A solved game posts the games played and the time played, and turning leaderboards
        /// off signs out.
        /// </summary>
        [Fact]
        public void LeaderboardsAreOfferedOnceThenSignInPostAndSignOut()
        {
            using (var game = TestGame.AtMenu(app => app.platformOverride = PlatformOverride.Off))
            {
                Assert.Contains("SmallDialog/Container/Header: Activate Leaderboards", game.Screen);
                game.Do("tap LeftButton");
                Assert.True(game.Saved.doesWantLeaderboards);
                Assert.True(Social.localUser.authenticated);
                game.Do("tap GoToStandardCampaign", "tap StartGame");
                Assert.Equal("InGameScene", game.Scene);
                game.Solve();
                // The cast expects the active platform to be a PlayGamesPlatform.
                var scores = ((PlayGamesPlatform)Social.Active).scores;
                Assert.Equal(1, scores["YOUR_LEADERBOARD_ID_GAMES_PLAYED"]);
                Assert.True(scores.ContainsKey("YOUR_LEADERBOARD_ID_TIME_PLAYED"));
                // Two escapes leave the game and the campaign panel before the settings are
                // opened.
                game.Do("key escape", "key escape", "tap GoToSettings", "tap Leaderboards/Next");
                Assert.Contains("Leaderboards/Value: Off", game.Screen);
                Assert.False(Social.localUser.authenticated);
                // A restart must not offer leaderboards again, since the choice was stored.
                game.Start();
                Assert.DoesNotContain("Activate Leaderboards", game.Screen);
            }
        }

        /// <summary>
        /// Playing past Settings.SecondsBeforeAskForRating makes the end of the next game go to the
        /// menu with a rating prompt. The flag is stored so the prompt comes once, and accepting
        /// returns to the game at level 2.
        /// </summary>
        [Fact]
        public void RatingIsAskedOnceAfterLongPlayThenTheGameGoesOn()
        {
            using (var game = TestGame.AtMenu())
            {
                game.Do("tap GoToStandardCampaign", "tap StartGame", "wait " + (Settings.SecondsBeforeAskForRating + 1));
                game.Solve();
                game.Do("tap NextGame");
                Assert.Equal("Menu", game.Scene);
                Assert.Contains("SmallDialog/Container/Header: Rate Taps", game.Screen);
                Assert.True(game.Saved.hasAskedToRate);
                game.Do("tap LeftButton");
                Assert.Equal("InGameSceneAds", game.Scene);
                Assert.Equal(2, game.App.levelGroups[0].nextLevel);
            }
        }

        /// <summary>
        /// The Do button runs a script of replies counted by taps, and ten taps bring the first
        /// line, which clears after five seconds. Later counts reset the data, ask a two-button
        /// question whose answer is remembered, and start the easter egg level.
        /// </summary>
        [Fact]
        public void EasterEggTalksRunsItsCommandsAndStartsOver()
        {
            using (var game = TestGame.AtMenu())
            {
                for (int tap = 1; tap <= 10; tap++)
                    game.Do("tap Do");
                Assert.Contains("RootPanel/Do: Hey, that tickles!", game.Screen);
                game.Do("wait 5");
                Assert.DoesNotContain("RootPanel/Do:", game.Screen);
                game.Do("tap Do", "tap Do");
                Assert.Contains("RootPanel/Do: 0% completion? Stop tapping and play the game!", game.Screen);
                game.Do("tap Do", "tap Do");
                Assert.Contains("RootPanel/Completed: 0%", game.Screen);
                Assert.Contains("GAME DATA RESET SUCCESSFULLY", game.Screen);
                game.Do("tap Do", "tap Do", "tap Do");
                Assert.Contains("SmallDialog/Container/Header: Tap Test", game.Screen);
                game.Do("tap RightButton", "tap Do");
                Assert.Contains("RootPanel/Do: I will remember that!", game.Screen);
                game.Do("tap Do", "tap LeftButton");
                Assert.Contains("RootPanel/Do: How kind. My name is Tapsy.", game.Screen);
                game.Do("tap Do", "tap Do", "tap Do", "tap Do");
                Assert.Equal("InGameSceneAds", game.Scene);
                Assert.Equal(Settings.EasterEggLevel, game.Numbers("TargetGrid"));
                // After eleven seconds in the easter egg level the player quits and leaves to the
                // root, where the next tap gives the reply chosen by the earlier answer.
                game.Do("wait 11", "tap ShowMenu", "tap QuitGame", "key escape", "tap Do");
                Assert.Contains("RootPanel/Do: Payback is sweet - you should have tapped Yes...", game.Screen);
                game.Do("tap Do");
                // The time quoted is the time spent in the easter egg level, formatted as on other
                // screens.
                Assert.Contains("RootPanel/Do: Time wasted = " + Utilities.FormatTime(game.App.easterEggLevelGroup.currentLevelTimeSeconds, true), game.Screen);
                game.Do("tap Do", "tap Do", "tap Do");
                // Three more taps finish the script, store one completion and start over at the
                // first reply.
                Assert.Equal(1, game.Saved.numEasterEggCompletions);
                Assert.Contains("RootPanel/Do: Hey, that tickles!", game.Screen);
            }
        }

        /// <summary>
        /// About opens and closes, and escape goes from a panel back to the root. On the root,
        /// escape asks before leaving: RightButton stays and LeftButton quits.
        /// </summary>
        [Fact]
        public void AboutShowsAndEscapeLeavesPanelsThenTheGame()
        {
            using (var game = TestGame.AtMenu())
            {
                game.Do("tap ShowAbout");
                Assert.Contains("SmallDialog/Container/Header: About Taps", game.Screen);
                game.Do("tap MiddleButton", "tap GoToSettings", "key escape");
                Assert.Contains("RootPanel/GamesPlayed", game.Screen);
                Assert.DoesNotContain("SettingsPanel", game.Screen);
                game.Do("key escape");
                Assert.Contains("SmallDialog/Container/Header: Leave Taps?", game.Screen);
                game.Do("tap RightButton");
                Assert.False(Engine.HasQuit);
                game.Do("key escape", "tap LeftButton");
                Assert.True(Engine.HasQuit);
            }
        }

        /// <summary>
        /// Starting a game leaves the screen fade partway done, and one waited second finishes it
        /// at alpha 0.
        /// </summary>
        [Fact]
        public void EffectsFadeScenesAndPanelsAndScaleDialogsOnAnIpad()
        {
            using (var game = TestGame.AtMenu())
            {
                game.Do("tap GoToStandardCampaign", "tap StartGame");
                Assert.InRange(GUI.color.a, 0.01f, 0.99f);
                game.Do("wait 1");
                Assert.Equal(0f, GUI.color.a);
                game.Do("key escape", "key escape");
                // The panel's CanvasGroup is fetched while the panel is shown so it can still be
                // checked after the panel is switched off.
                var campaign = game.Host.Find<CanvasGroup>("CampaignPanel");
                game.Do("tap GoToRoot");
                Assert.False(campaign.gameObject.activeSelf);
                game.Do("tap GoToStandardCampaign");
                // Reopening the panel must bring it back fully visible.
                Assert.Equal(1f, campaign.alpha);

                game.Do("key escape", "tap ShowAbout");
                var dialog = GameObject.Find("SmallDialog");
                var container = dialog.FindObject("Container").transform;
                Assert.Equal(1f, container.localScale.x);
                // Forcing the scaler's forceIpadMode must shrink the dialog's container from scale
                // 1 to 0.8 within 0.1 seconds.
                dialog.GetComponent<IpadScaler>().forceIpadMode = true;
                game.Do("wait 0.1");
                Assert.Equal(0.8f, container.localScale.x);
            }
        }

        /// <summary>
        /// Runs without TestGame: Engine.Reset clears the engine and a bare GameCenterService is
        /// added. A score posted before the first frame is not recorded. After one frame the user
        /// is signed in, and once Login has run a score of 5 lands on the board.
        /// </summary>
        [Fact]
        public void GameCenterServiceSignsInAtStartAndPostsScoresWhileSignedIn()
        {
            Engine.Reset();
            var service = new GameObject("GameCenterService").AddComponent<GameCenterService>();
            service.AddScoreToLeaderBoard("board", 4);
            // The cast expects the active platform to be the stub's Local, whose scores keep the
            // last value per board.
            var scores = ((Local)Social.Active).scores;
            Assert.False(scores.ContainsKey("board"));
            Engine.Frame(0.1f);
            Assert.True(Social.localUser.authenticated);
            service.Login();
            service.AddScoreToLeaderBoard("board", 5);
            Assert.Equal(5, scores["board"]);
        }
    }
}
