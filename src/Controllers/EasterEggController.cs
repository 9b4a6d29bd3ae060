/*
 * Runs a sequence of hidden messages and actions driven by a persisted tap counter. Each call to
 * Do raises the counter in the app model, saves it, and looks up the new count in
 * Settings.EasterEggMessages; counts with no entry do nothing visible. A plain entry is shown as
 * text, while entries starting with ":" are command keys that build a message from saved state,
 * open a yes/no dialog, show an ad, start a special level, or restart the sequence. ShowMessage
 * makes the text fully opaque and starts a countdown that Update runs down each frame, hiding the
 * text again by setting its alpha to zero. Answers and timings saved by earlier steps, such as the
 * tap test result, are read by later follow-up steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Taps.Managers;
using Taps.Models;
using Taps.Panels;
using Taps.Services;

namespace Taps.Controllers
{
    /// <summary>
    /// Displays Easter Egg messages dependent on number of taps on the Easter egg button
    /// </summary>
    public class EasterEggController : MonoBehaviour
    {
        public Dictionary<long, string> messages;

        public float hideAfterSeconds = 5f;
        /// <summary>
        /// Seconds left before the shown message is hidden; refilled from hideAfterSeconds by
        /// ShowMessage.
        /// </summary>
        private float hideInSeconds;

        private Text textPart;
        private AppManager appManager;
        private MenuManager menuManager;
        private NavigationManager navigationManager;

        void Start()
        {
            // The manager objects are found by name, so the scene must contain objects called
            // AppManager, MenuManager and NavigationManager with those components.
            this.appManager = GameObject.Find("AppManager").GetComponent<AppManager>();
            this.menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
            this.navigationManager = GameObject.Find("NavigationManager").GetComponent<NavigationManager>();

            this.textPart = GetComponent<Text>();
            this.textPart.text = string.Empty;
        }

        void Update()
        {
            if (this.hideInSeconds > 0)
            {
                this.hideInSeconds -= Time.deltaTime;
            }

            if (this.hideInSeconds <= 0)
            {
                // it is time to hide my text
                if (this.textPart.color.a != 0)
                {
                    this.textPart.color = new Color(this.textPart.color.r, this.textPart.color.g, this.textPart.color.b, 0);
                }
            }
        }

        public void Do()
        {
            this.appManager.App.numEasterEggTaps++;
            // The count is saved before any message logic, so taps are kept even for counts that
            // have no message.
            this.appManager.SaveAppModel();

            if (Settings.EasterEggMessages.ContainsKey(this.appManager.App.numEasterEggTaps))
            {
                // Returns to the root menu first when another menu is open, so the message shows
                // over the root panel.
                if (this.menuManager.CurrentMenu != null && this.menuManager.CurrentMenu.name != "RootPanel")
                {
                    this.menuManager.GoToRoot();
                }

                string defaultMessage = Settings.EasterEggMessages[this.appManager.App.numEasterEggTaps];

                // Sent only on the tenth tap of a first run; after a completion, Reset sets the
                // counter to 9, so later runs reach 10 again, but completions is no longer 0.
                if (this.appManager.App.numEasterEggTaps == 10 && this.appManager.App.numEasterEggCompletions == 0)
                {
                    Analytics.CustomEvent("EasterEggStarted", new Dictionary<string, object>());
                }

                if (defaultMessage == ":CheckCompletion")
                {
                    int percentageComplete = this.appManager.App.GetPercentageComplete();

                    // Picks a message by range, for example 0 gives "Stop tapping", 30 gives "Not
                    // bad", 75 gives "Over halfway", and 100 or more gives the completed message.
                    if (percentageComplete == 0)
                    {
                        defaultMessage = percentageComplete + "% completion? Stop tapping and play the game!";
                    }
                    else if (percentageComplete < 50)
                    {
                        defaultMessage = percentageComplete + "% completion? Not bad, keep going!";
                    }
                    else if (percentageComplete < 100)
                    {
                        defaultMessage = percentageComplete + "% completion? Over halfway!";
                    }
                    else
                    {
                        defaultMessage = "You have completed the game and now you are bored";
                    }
                }
                else if (defaultMessage == ":FakeReset")
                {
                    defaultMessage = "GAME DATA RESET SUCCESSFULLY";
                    // Calls ClearUI on the RootPanelScript of the current menu; the
                    // ":FakeResetFix" step later restores it with RefreshUI.
                    this.menuManager.CurrentMenu.GetComponent<RootPanelScript>().ClearUI();
                }
                else if (defaultMessage == ":FakeResetFix")
                {
                    defaultMessage = "Only joking";
                    this.menuManager.CurrentMenu.GetComponent<RootPanelScript>().RefreshUI();
                }
                else if (defaultMessage == ":TapTest")
                {
                    this.menuManager.ShowSmallDialog(
                     "Tap Test",
                     "Tap the YES button please please please",
                     DialogType.YesNo,
                     false,
                     new List<string>() { "Yes", "No" },
                     (controller, result) =>
                     {
                         // The dialog's list puts "Yes" on the left button, so Left is stored as
                         // true; the follow-up steps read this flag.
                         this.appManager.App.easterEggTapTest = (result == DialogResult.Left);
                         this.appManager.SaveAppModel();

                         if (result == DialogResult.Left)
                         {
                             ShowMessage("I didn't say Simon says!");
                         }
                         else
                         {
                             ShowMessage("Are you trying to make me mad?");
                         }
                     });
                    // Returns so the command key itself is never shown; the reply appears only
                    // from the dialog callback.
                    return;
                }
                else if (defaultMessage == ":TapTestFollowUp")
                {
                    if (this.appManager.App.easterEggTapTest)
                    {
                        defaultMessage = "My name is not Simon by the way";
                    }
                    else
                    {
                        defaultMessage = "I will remember that!";
                    }
                }
                else if (defaultMessage == ":MyName")
                {
                    this.menuManager.ShowSmallDialog(
                        "Hi",
                        "Would you like to know my name?",
                        DialogType.YesNo,
                        false,
                        new List<string>() { "Yes", "No" },
                        (controller, result) =>
                        {
                            if (result == DialogResult.Left)
                            {
                                ShowMessage("How kind. My name is Tapsy.");
                            }
                            else
                            {
                                ShowMessage("I'm telling you anyway. It's Tapsy.");
                            }
                        });
                    // Both answers lead to the same name, just with different wording.
                    return;
                }
                else if (defaultMessage == ":VideoAd")
                {
                    if (UnityEngine.Advertisements.Advertisement.IsReady())
                    {
                        var options = new UnityEngine.Advertisements.ShowOptions();
                        UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
                    }
                    else
                    {
                        ShowMessage("Circix - the only (other) puzzle game for you");
                    }

                    // Returns whether or not the ad was ready, skipping the common ShowMessage at
                    // the end.
                    return;
                }
                else if (defaultMessage == ":ImpossibleLevel")
                {
                    // Saves a new level group with the fixed solution from Settings, hands it to
                    // the LevelManager as the current group, and then navigates into the game.
                    this.appManager.App.easterEggLevelGroup = new LevelGroup(99, false, 1);
                    this.appManager.App.easterEggLevelGroup.fixedSolution = Settings.EasterEggLevel;
                    this.appManager.SaveAppModel();

                    this.appManager.GetComponent<LevelManager>().currentLevelGroup = this.appManager.App.easterEggLevelGroup;
                    this.navigationManager.GoToInGame();
                    return;
                }
                else if (defaultMessage == ":ImpossibleLevelFollowUp1")
                {
                    if (!this.appManager.App.easterEggTapTest)
                    {
                        defaultMessage = "Payback is sweet - you should have tapped Yes...";
                    }
                    else
                    {
                        defaultMessage = "I really enjoyed watching that";
                    }
                }
                else if (defaultMessage == ":ImpossibleLevelFollowUp2")
                {
                    // Reads the time recorded on the saved level group; more than 10 seconds
                    // reports the formatted time, otherwise a shorter message.
                    if (this.appManager.App.easterEggLevelGroup.currentLevelTimeSeconds > 10)
                    {
                        defaultMessage = "Time wasted = " + Utilities.FormatTime(this.appManager.App.easterEggLevelGroup.currentLevelTimeSeconds, true);
                    }
                    else
                    {
                        defaultMessage = "I'm just sad you didn't try for longer";
                    }
                }
                else if (defaultMessage == ":Reset")
                {
                    this.appManager.App.numEasterEggCompletions++;
                    // Setting the counter to 9 means the next tap makes it 10, restarting the
                    // sequence from that entry.
                    this.appManager.App.numEasterEggTaps = 9;
                    this.appManager.SaveAppModel();

                    if (this.appManager.App.numEasterEggCompletions == 1)
                    {
                        // Sent only for the first completion, since the completions count reaches
                        // exactly 1 once.
                        Analytics.CustomEvent("EasterEggCompletedOnce", new Dictionary<string, object>());
                    }

                    return;
                }

                ShowMessage(defaultMessage);
            }
        }

        private void ShowMessage(string message)
        {
            this.textPart.text = message;
            this.textPart.color = new Color(this.textPart.color.r, this.textPart.color.g, this.textPart.color.b, 1);
            // Restarts the hide countdown; with the default 5 seconds, Update hides the text about
            // five seconds after this call.
            this.hideInSeconds = this.hideAfterSeconds;
        }
    }
}
