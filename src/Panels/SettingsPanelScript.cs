/*
 * Runs the settings panel. Init sets each on/off cycle button from the app model and installs a
 * callback that writes the chosen value back and saves it. The promo-code dialog passes the
 * entered code to TryPromoCode, which unlocks Paid mode when the code passes its check. The
 * extend-trial and promo buttons are hidden once the app is Paid.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using Taps.Managers;
using Taps.Controllers;
using Taps.Models;

namespace Taps.Panels
{
	public class SettingsPanelScript : MonoBehaviour {
		
		public GameObject settingLeaderboard;
		public GameObject settingSound;
		public GameObject settingMusic;
		public GameObject extendTrialButton;
		public GameObject promoCodeButton;
		public GameObject promoCodeDialog;
		
		private AppManager appManager;
		private MenuManager menuManager;
		private NavigationManager navigationManager;

		void Awake()
		{
			// Managers are found by exact GameObject name, so Awake must run before Init or any
			// handler.
			appManager = GameObject.Find("AppManager").GetComponent<AppManager>();
			menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
			navigationManager = GameObject.Find("NavigationManager").GetComponent<NavigationManager>();
		}
		
		public void Init()
		{
			if(appManager.leaderboardService.CanUseLeaderboards())
			{
				settingLeaderboard.GetComponent<CycleButtonController>().SetValue((appManager.App.doesWantLeaderboards == true ? "On" : "Off"));
				// Callbacks are assigned with =, so calling Init again replaces them rather than
				// stacking. Any value other than "On" counts as off. Switching leaderboards on
				// logs in at once, and switching them off logs out.
				settingLeaderboard.GetComponent<CycleButtonController>().callback = delegate(string value) {
					appManager.App.doesWantLeaderboards = (value == "On");
					appManager.SaveAppModel();
					if(appManager.App.doesWantLeaderboards)
					{
						appManager.leaderboardService.Login();
					}
					else
					{
						appManager.leaderboardService.Logout();
					}
				};
			}
			else
			{
				// When leaderboards are unavailable, the row is hidden and the stored preference
				// is left untouched.
				settingLeaderboard.SetActive(false);
			}
			settingSound.GetComponent<CycleButtonController>().SetValue((appManager.App.soundEnabled == true ? "On" : "Off"));
			settingSound.GetComponent<CycleButtonController>().callback = delegate(string value) {
				appManager.App.soundEnabled = (value == "On");
				appManager.SaveAppModel();
			};
			settingMusic.GetComponent<CycleButtonController>().SetValue((appManager.App.musicEnabled == true ? "On" : "Off"));
			settingMusic.GetComponent<CycleButtonController>().callback = delegate(string value) {
				appManager.App.musicEnabled = (value == "On");
				appManager.SaveAppModel();
			};
			
			RefreshButtons();
		}

		void RefreshButtons()
		{
			extendTrialButton.SetActive(appManager.App.mode != AppMode.Paid);
			promoCodeButton.SetActive(appManager.App.mode != AppMode.Paid);
		}

		public void ShowPromoCode()
		{
			promoCodeDialog.GetComponent<PromoCodeController>().ShowAndUpdate(menuManager, (PromoCodeController controller, string code) =>
			{
				// A rejected code shows no message; only AcceptPromoCode opens a dialog.
				TryPromoCode(code);
			});
		}

		void TryPromoCode(string hexCode)
		{
			long keyLength = 137;
			
			long promoNumber = 0;
			// The code is read as hex and must be an exact multiple of keyLength. The quotient
			// must have six decimal digits, read as a four-digit year then a two-digit month,
			// matching the current UTC year and month. For example, hex 6B91 is 27537, which is
			// 137 × 201, but 201 has three digits, so it is rejected.
			if(long.TryParse(hexCode, (NumberStyles.HexNumber), CultureInfo.InvariantCulture, out promoNumber))
			{
				// validate
				long quotient = promoNumber / keyLength;
				long remainder = promoNumber % keyLength;
				
				if(quotient.ToString().Length == 6 && remainder == 0)
				{
					long year = System.Convert.ToInt32(quotient.ToString().Substring(0, 4));
					long month = System.Convert.ToInt32(quotient.ToString().Substring(4, 2));
					
					// compare to current date (UTC)
					if(System.DateTime.UtcNow.Year == year &&
					   System.DateTime.UtcNow.Month == month)
					{
						AcceptPromoCode();
					}
				}
			}
		}

		void AcceptPromoCode()
		{
			// The mode is saved first, then the header and buttons are refreshed to match it.
			appManager.App.mode = AppMode.Paid;
			appManager.SaveAppModel();
			
			menuManager.UpdateHeader();
			RefreshButtons();
			
			var acceptedInfo = "The full version of Taps has now been unlocked. Please enjoy the game and spread the word!";
			var buttons = new List<string>()
			{
				"Close"
			};
			menuManager.ShowSmallDialog("Code Accepted", acceptedInfo, DialogType.Prompt, true, buttons, (DialogController controller, DialogResult result) =>
			{
				menuManager.DeactivateAllUIDialogs();
			});
		}
	}
}
