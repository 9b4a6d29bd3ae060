/*
 * Runs the main menu panel. Init fills the stats labels from the app model, may ask once to turn
 * on leaderboards or start a leaderboard login, then may open the trial-expired or rating dialog
 * named in the navigation options. The button handlers open dialogs through MenuManager, start
 * purchases and social shares, and save every change to AppManager's app model. Every method
 * relies on the managers that Awake looks up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Taps.Managers;
using Taps.Services;
using Taps.Controllers;
using Taps.Models;
using Taps.Extensions;
using UnityEngine.UI;

namespace Taps.Panels
{
	public class RootPanelScript : MonoBehaviour
	{	
		public Text subTitle;
		public Text gamesPlayed;
		public Text completed;
		public Text timePlayed;
		public GameObject trialExpiredDialog;
		public GameObject purchaseButton;
		public GameObject statsButton;

		private AppManager appManager;
		private MenuManager menuManager;
		private NavigationManager navigationManager;

		void Awake()
		{
			// Managers are looked up by exact GameObject name, so if one of these objects is
			// missing or renamed, Find returns null and GetComponent throws here.
			appManager = GameObject.Find("AppManager").GetComponent<AppManager>();
			menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
			navigationManager = GameObject.Find("NavigationManager").GetComponent<NavigationManager>();
		}

		public void Init(MenuNavigationOptions options = null)
		{
			RefreshUI();

			// The activation prompt appears only once, because the asked flag is set and saved
			// before the dialog opens, so closing it without answering still counts. After that, a
			// player who opted in gets a login attempt each time the panel opens while logged out.
			if(appManager.leaderboardService.CanUseLeaderboards() && !appManager.App.hasAskedToActivateLeaderboards)
			{
				// ask to activate leaderboards
				appManager.App.hasAskedToActivateLeaderboards = true;
				appManager.SaveAppModel();
				AskToActivateLeaderboards();
			}
			else if(appManager.App.doesWantLeaderboards && 
			        !appManager.leaderboardService.IsLoggedIn())
			{
				StartCoroutine(LoginLeaderboards());
			}

			if(options != null)
			{
				// The trial-expired dialog wins, so when both flags are set the rating prompt is
				// not shown.
				if(options.showTrialExpired)
				{
					ShowTrialExpired();
				}
				else if(options.showAskForRating)
				{
					ShowAskForRating();
				}
			}
		}

		/// <summary>
		/// StartCoroutine runs this body up to its first yield at once, so Login is called
		/// synchronously and the coroutine ends on the next frame.
		/// </summary>
		IEnumerator LoginLeaderboards()
		{
			appManager.leaderboardService.Login();

			yield return null;
		}

		void AskToActivateLeaderboards()
		{
			var leaderboardsInfo = "Would you like to activate online leaderboards to compare your progress globally and with friends?";
			var buttons = new List<string>()
			{
				"Yes",
				"No"
			};
			menuManager.ShowSmallDialog("Activate Leaderboards", leaderboardsInfo, DialogType.YesNo, true, buttons, (DialogController controller, DialogResult result) =>
			{
				// clear menu as leaderboard callback uses fullscreen dialog
				menuManager.DeactivateAllUIDialogs();
				
				// Left is the first button, "Yes". Choosing "No" only closes the dialog and leaves
				// doesWantLeaderboards false, so ShowAllLeaderboards will ask again.
				if(result == DialogResult.Left)
				{
					appManager.App.doesWantLeaderboards = true;
					appManager.SaveAppModel();
					StartCoroutine(LoginLeaderboards());
				}
			});
		}

		public void RefreshUI()
		{
			float numGamesPlayed = appManager.App.GetCompletedNumLevels();
			float numSecondsPlayed = appManager.App.GetTotalTimePlayed();
			int completedPercentage = appManager.App.GetPercentageComplete();
			gamesPlayed.text = numGamesPlayed.ToString();
			timePlayed.text = numSecondsPlayed == 0 ? "--" : Utilities.FormatTime(numSecondsPlayed);
			completed.text = completedPercentage + "%";

			// The purchase button stays visible in Trial and Ads modes and is hidden only in Paid.
			purchaseButton.SetActive(appManager.App.mode != AppMode.Paid);
			statsButton.SetActive(appManager.leaderboardService.CanUseLeaderboards());
		}
		
		public void ClearUI()
		{
			gamesPlayed.text = "0";
			timePlayed.text = "--";
			completed.text = "0%";
		}
		
		public void HideDialogs()
		{
			trialExpiredDialog.SetActive(false);
		}

		public void ShowBuyGame()
		{
			// Purchase full version
			var buyingInfo = "Please wait...";
			var buttons = new List<string>()
			{
				"Cancel"
			};
			// The wait dialog opens before the purchase starts. Pressing Cancel only closes it and
			// does not stop the purchase, whose callback still runs later.
			menuManager.ShowSmallDialog("Buy Full Game", buyingInfo, DialogType.Prompt, false, buttons, (DialogController controller, DialogResult result) =>
			{
				menuManager.DeactivateAllUIDialogs();
			});
			PurchaseService.Instance.BuyPaidVersion((isSuccess) =>
			{
				// Dialogs close whether or not the purchase succeeds. Only success sets Paid,
				// saves it and refreshes the header and this panel, which hides the purchase
				// button.
				menuManager.DeactivateAllUIDialogs();
				
				if(isSuccess)
				{
					appManager.App.mode = AppMode.Paid;
					appManager.SaveAppModel();
					menuManager.UpdateHeader();
					RefreshUI();
				}
			});
		}

		public void ShareFacebook()
		{
			// A share is rewarded once, and the flag is set only on success, so a failed share can
			// be retried. For example, trialGamesAllowed 10 becomes 35, and an Ads-mode player
			// moves to Trial.
			if(!appManager.App.hasFacebookShared)
			{
				appManager.socialService.ShareFacebook((success) =>
				{
					if(success)
					{
						// if ad limiting - upgrade to trial
						if(appManager.App.mode == AppMode.Ads)
						{
							appManager.App.mode = AppMode.Trial;
						}
						appManager.App.trialGamesAllowed += 25;
						appManager.App.hasFacebookShared = true;
						appManager.SaveAppModel();
					}
					HideDialogs();
				});
			}
		}
		
		public void InviteFacebook()
		{
			if(!appManager.App.hasFacebookInvited)
			{
				appManager.socialService.InviteFacebook((success) =>
				{
					if(success)
					{
						// if ad limiting - upgrade to trial
						if(appManager.App.mode == AppMode.Ads)
						{
							appManager.App.mode = AppMode.Trial;
						}
						appManager.App.trialGamesAllowed += 25;
						appManager.App.hasFacebookInvited = true;
						appManager.SaveAppModel();
					}
					HideDialogs();
				});
			}
		}
		
		public void CancelFacebook()
		{
			HideDialogs();
		}

		public void ShowAllLeaderboards()
		{
			if(!appManager.App.doesWantLeaderboards)
			{
				AskToActivateLeaderboards();
				return;
			}

			if(appManager.leaderboardService.IsLoggedIn())
			{
				appManager.leaderboardService.ShowLeaderboards();
			}
			else
			{
				var notLoggedIn = appManager.leaderboardService.NotLoggedInMessage;
				var buttons = new List<string>()
				{
					"Close"
				};
				menuManager.ShowSmallDialog("Not Ready", notLoggedIn, DialogType.Prompt, true, buttons, (DialogController controller, DialogResult result) =>
				{
					menuManager.DeactivateAllUIDialogs();
				});
			}
		}

		public void ShowGamesPlayedLeaderboard()
		{
			appManager.leaderboardService.ShowGamesPlayedLeaderboard();
		}
		
		public void ShowTimePlayedLeaderboard()
		{
			appManager.leaderboardService.ShowTimePlayedLeaderboard();
		}

		public void ShowAbout()
		{
			var aboutInfo = "Thank you for enjoying this game!\r\n\r\nTaps is created by Alex Moreno (@amoreno_games)";
			var buttons = new List<string>()
			{
				"Close"
			};
			menuManager.ShowSmallDialog("About Taps", aboutInfo, DialogType.Prompt, true, buttons, (DialogController controller, DialogResult result) =>
			{
				menuManager.DeactivateAllUIDialogs();
			});
		}

		public void ShowExtendTrial()
		{
			// This guard is what blocks extending. ShowTrialExpired only dims the option when
			// extending isn't allowed.
			if(!appManager.App.CanExtendTrial())
			{
				return;
			}
			HideDialogs();
			var header = "Extend Trial";
			var body = "Earn more trial games now!\r\n\r\nConnect to your Facebook account and tell your friends about the game";
			// The +25 in these labels is written separately from the += 25 in ShareFacebook and
			// InviteFacebook, so changing the reward means changing both.
			var buttons = new List<string>()
			{
				"Share Link\r\n<size=10>(+" + 25 + " Games)</size>",
				"Invite Friends\r\n<size=10>(+" + 25 + " Games)</size>"
			};
			menuManager.ShowMediumDialog(header, body, DialogType.YesNo, true, buttons, (DialogController controller, DialogResult result) =>
			{
				// replace dialog with new message as facebook leaves game
				controller.UpdateDisplay(menuManager, header, body, DialogType.Prompt, false, new List<string>(){"Cancel"},  (DialogController controller2, DialogResult result2) =>
				                         {
					menuManager.DeactivateAllUIDialogs();
				});
				// Left is Share Link and Right is Invite Friends. If that reward was already
				// claimed, the call returns at once. The social callbacks hide only the
				// trial-expired dialog, so the Cancel prompt stays until pressed.
				if(result == DialogResult.Left)
				{
					ShareFacebook();
				}
				else if(result == DialogResult.Right)
				{
					InviteFacebook();
				}
			});
		}

		void ShowAskForRating()
		{
			var ratingInfo = "You seem to be enjoying Taps.\r\n\r\nWould you like to rate and review the game?";
			var buttons = new List<string>()
			{
				"Yes",
				"No"
			};
			menuManager.ShowSmallDialog("Rate Taps", ratingInfo, DialogType.YesNo, true, buttons, (DialogController controller, DialogResult result) =>
			{
				menuManager.DeactivateAllUIDialogs();
				
				if(result == DialogResult.Left)
				{
					Application.OpenURL(appManager.GetAppLink());
				}

				// if already playing, continue
				var levelManager = appManager.GetComponent<LevelManager>();
				var currentLevelGroup = levelManager.currentLevelGroup;
				// A level group with at least one tap counts as a game in progress, so the player
				// returns to it after either answer. With no group or zero taps, the menu stays.
				if(currentLevelGroup != null && currentLevelGroup.numTaps > 0)
				{
					navigationManager.GoToInGame();
				}
			});
		}

		void ShowTrialExpired()
		{
			var extendTrial = trialExpiredDialog.FindObject("Container").FindObject("Options").FindObject("ExtendTrial");
			if(!appManager.App.CanExtendTrial())
			{
				// The label's alpha is halved, for example from 1 to 0.5. It reads the current
				// colour, so each later call halves it again (0.25 and so on). The option itself
				// stays active.
				extendTrial.GetComponentInChildren<Text>().color = (new Color(extendTrial.GetComponentInChildren<Text>().color.r, extendTrial.GetComponentInChildren<Text>().color.g, extendTrial.GetComponentInChildren<Text>().color.b, extendTrial.GetComponentInChildren<Text>().color.a / 2));
			}
			trialExpiredDialog.GetComponent<RectTransform>().offsetMin = Vector2.zero;
			trialExpiredDialog.GetComponent<RectTransform>().offsetMax = Vector2.zero;
			trialExpiredDialog.SetActive(true);
		}
	}
}
