using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Taps.Controllers;
using Taps.Managers;
using Taps.Models;
using Taps.Services;

/*
	Campaign Game

	The campaign game is a linear list of game settings that may be complete or partially complete

	Playing a campaign game will advance the player to the next game in the list

	If the campaign is already complete, this behaviour is disabled as the player cannot advance
	But previous level groups may still be played again

*/

namespace Taps.Panels {
	public class CampaignGamePanelScript : MonoBehaviour {
		
		public Text Mode;

		public GameObject IsCompletePanel;

		public GameObject IsNotCompletePanel;

		public Text CurrentLevelDifficulty;

		public Text CurrentLevelGames;

		public Text CurrentLevelTimes;

		public Text PreviousLevelDifficulty;

		public Text PreviousLevelGames;

		public Text PreviousLevelTimes;

		public Text OverallPercentage;

		public Text OverallGames;

		public Text OverallTime;

		public GameObject BackButtonLeft;

		public GameObject BackButtonCenter;

		public GameObject StartButton;

		GameMode gameMode;

		bool isCampaignComplete;

		LevelGroup currentLevelGroup;

		LevelGroup nextLevelGroup;

		LevelGroup previousLevelGroup;

		AppManager appManager;

		MenuManager menuManager;

		NavigationManager navigationManager;

		GridController gridController;

		void Awake() {
			appManager = GameObject.Find("AppManager").GetComponent<AppManager>();
			menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
			navigationManager = GameObject.Find("NavigationManager").GetComponent<NavigationManager>();
		}

		public void Init(GameMode gameMode) {

			this.gameMode = gameMode;
			this.currentLevelGroup = this.appManager.App.GetCurrentLevelGroup(gameMode);
			this.previousLevelGroup = this.appManager.App.GetPreviousLevelGroup(gameMode);

			// A null current group means every stage of this mode is complete.
			this.isCampaignComplete = this.currentLevelGroup == null;
			this.IsCompletePanel.SetActive(isCampaignComplete);
			this.IsNotCompletePanel.SetActive(!isCampaignComplete);

			if(isCampaignComplete) {
				// With the campaign complete, the panel shows the hardest group instead, so
				// UpdateUI never reads a null current group.
				this.currentLevelGroup = this.appManager.App.GetFinalLevelGroup(gameMode);
			} else {
				this.nextLevelGroup = this.appManager.App.GetNextLevelGroup(gameMode);
			}

			this.UpdateUI();
		}

		// Start the next game
		// An instance of LevelManager is used to pass the current levelGroup instance around
		public void StartGame() {

			// Check if the user can play yet
			// In ads mode, the user has to complete stage 1 standard to unlock mixed (to encourage usage of unity ads)
			// In trial mode and exhausted the trial count, they cannot play at all

			bool cannotStartYet = false;
			// Mixed stages stay open in every mode once the standard campaign reaches 100%. Before
			// that, they are locked in Ads mode and in Trial mode once the trial games are used
			// up.
			if(currentLevelGroup.isMixed && appManager.App.GetPercentageComplete(GameMode.Standard) < 100) {
				if(appManager.App.mode == AppMode.Ads || (appManager.App.mode == AppMode.Trial && appManager.App.GetTrialGamesRemaining() <= 0)) {
					cannotStartYet = true;
				}
			}

			if(cannotStartYet) {
				menuManager.ShowSmallDialog("Trial Expired", "Complete the standard campaign or purchase the game to play this mode", 
					DialogType.Prompt, true, new List<string>() {"Close"}, delegate(DialogController controller, DialogResult result) {
					menuManager.DeactivateAllUIDialogs();
				});
			}
			else {
				// The level manager is handed this same instance, so progress made in game updates
				// the saved model directly.
				appManager.GetComponent<LevelManager>().currentLevelGroup = this.currentLevelGroup;
				this.navigationManager.GoToInGame();
			}
		}

		public void ShowCurrentLevelLeaderboard() {
			if(appManager.App.doesWantLeaderboards)
				appManager.leaderboardService.ShowLevelLeaderboard(this.currentLevelGroup.numTaps, gameMode);
		}

		public void ShowPreviousLevelLeaderboard() {
			if(appManager.App.doesWantLeaderboards)
				appManager.leaderboardService.ShowLevelLeaderboard(this.previousLevelGroup.numTaps, gameMode);
		}

		public void ShowCampaignLeaderboard() {
			if(appManager.App.doesWantLeaderboards)
				appManager.leaderboardService.ShowCampaignLeaderboard (gameMode);
		}

		// Show both the current level group and next level group
		private void UpdateUI() {

			this.Mode.text = gameMode.ToString() + " Campaign";

			this.CurrentLevelDifficulty.text = this.currentLevelGroup.numTaps + " Tiles";
			// The final group of a complete campaign is one past its last level, like a previous group.
			this.CurrentLevelGames.text = (this.currentLevelGroup.nextLevel - (isCampaignComplete ? 1 : 0)) + "/" + this.currentLevelGroup.numLevels;
			this.CurrentLevelTimes.text = Utilities.FormatTime(this.currentLevelGroup.totalLevelGroupTimeSeconds);

			if(this.previousLevelGroup != null) {
				this.PreviousLevelDifficulty.text = this.previousLevelGroup.numTaps + " Tiles";
				// A completed previous group has nextLevel one past numLevels, so subtracting one
				// shows e.g. 10/10.
				this.PreviousLevelGames.text = (this.previousLevelGroup.nextLevel - 1) + "/" + this.previousLevelGroup.numLevels;
				this.PreviousLevelTimes.text = Utilities.FormatTime(this.previousLevelGroup.totalLevelGroupTimeSeconds);
			} else {
				this.PreviousLevelDifficulty.text = "--";
				this.PreviousLevelGames.text = "--";
				this.PreviousLevelTimes.text = "--";
			}

			this.OverallPercentage.text = this.appManager.App.GetPercentageComplete(this.gameMode) + "%";
			this.OverallGames.text = this.appManager.App.GetCompletedCampaignNumLevels(this.gameMode) + "/" + this.appManager.App.GetTotalNumLevels(this.gameMode);
			this.OverallTime.text = Utilities.FormatTime(this.appManager.App.GetCampaignTimePlayed(this.gameMode));

			UpdateButtons();

		}

		// Show the relevant buttons depending on whether the campaign is complete or not
		private void UpdateButtons() {

			if(this.isCampaignComplete) {
				this.BackButtonLeft.SetActive(false);
				this.StartButton.SetActive(false);
				this.BackButtonCenter.SetActive(true);
			} else {
				this.BackButtonLeft.SetActive(true);
				this.StartButton.SetActive(true);
				this.BackButtonCenter.SetActive(false);

				// A stage counts as resumed once a level is finished or time is running on the
				// current one.
				bool isResuming = this.currentLevelGroup.nextLevel > 1 || this.currentLevelGroup.currentLevelTimeSeconds > 0;
				this.StartButton.GetComponentInChildren<Text>().text = isResuming ? "Resume" : "Start";
			}
		}

	}
}
