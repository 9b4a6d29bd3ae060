using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Taps.Controllers;
using Taps.Managers;
using Taps.Models;
using Taps.Services;

/*
	This script handles the settings screen where the user can create their own game

	A simple sample grid displays the grid pattern

*/

namespace Taps.Panels {
	
	public class CustomGamePanelScript : MonoBehaviour {

		public GameObject SettingDifficulty;

		public GameObject SettingMode;

		public GameObject SampleGrid;

		AppManager appManager;

		MenuManager menuManager;

		NavigationManager navigationManager;

		GridController gridController;

		void Awake() {
			appManager = GameObject.Find("AppManager").GetComponent<AppManager>();
			menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
			navigationManager = GameObject.Find("NavigationManager").GetComponent<NavigationManager>();
			gridController = SampleGrid.GetComponent<GridController>();
		}

		public void Init() {
			CycleButtonController difficultyButton = SettingDifficulty.GetComponent<CycleButtonController>();
			difficultyButton.availableValues = new List<string>();
			foreach(int tiles in Settings.AllDifficulties) {
				difficultyButton.availableValues.Add(tiles + " Tiles");
			}
			// The label must match one of the values built from Settings.AllDifficulties above for
			// the button to select it.
			difficultyButton.SetValue(appManager.App.lastCustomLevelGroup.numTaps + " Tiles");
			difficultyButton.callback = delegate(string value) {
				UpdateGrid();
			};

			CycleButtonController modeButton = SettingMode.GetComponent<CycleButtonController>();
			modeButton.availableValues = new List<string>{"Standard", "Advanced"};
			modeButton.SetValue(appManager.App.lastCustomLevelGroup.isMixed ? "Advanced" : "Standard");
			modeButton.callback = delegate(string value) {
				UpdateGrid();
			};

			UpdateGrid();
		}

		// Return the number difficulty selected
		private int GetSelectedDifficulty() {
			try {
				string selectedDifficulty = SettingDifficulty.GetComponent<CycleButtonController>().GetValue();
				// Reads the number back from labels such as "5 Tiles" by taking the text before
				// the first space.
				string selectedDifficultyNumber = selectedDifficulty.Split(' ').First();
				int asInt = Convert.ToInt32(selectedDifficultyNumber);
				return asInt;
			} catch (Exception ex) {
				Debug.LogError(ex);
				// Zero on a parse failure means no custom group matches, so Single in StartGame
				// would throw.
				return 0;
			}
		}

		// Return the mode selected
		private GameMode GetSelectedMode() {
			string selectedMode = SettingMode.GetComponent<CycleButtonController>().GetValue();
			// Any value other than "Standard" is read as Advanced.
			return selectedMode == "Standard" ? GameMode.Standard : GameMode.Advanced;
		}

		// Start the game with the user's settings
		public void StartGame() {

			bool cannotStartYet = false;
			// Custom games need a paid app or a fully completed standard campaign, whatever the
			// trial count.
			if(appManager.App.GetPercentageComplete(GameMode.Standard) < 100 && appManager.App.mode != AppMode.Paid) {
				cannotStartYet = true;
			}

			if(cannotStartYet) {
				menuManager.ShowSmallDialog("Locked", "Complete the standard campaign or purchase the game to play this mode", DialogType.Prompt, true, new List<string>() {"Close"}, delegate(DialogController controller, DialogResult result) {
					menuManager.DeactivateAllUIDialogs();
				});
			}
			else {
				// Single throws unless exactly one custom group exists for each difficulty and
				// mode pair.
				this.appManager.App.lastCustomLevelGroup = this.appManager.App.customLevelGroups.Single(x => x.numTaps == this.GetSelectedDifficulty() && x.isMixed == (this.GetSelectedMode() == GameMode.Advanced));
				// Saved before leaving the menu so the chosen setup is preselected the next time
				// Init runs.
				this.appManager.SaveAppModel();
				appManager.GetComponent<LevelManager>().currentLevelGroup = this.appManager.App.lastCustomLevelGroup;
				
				this.navigationManager.GoToInGame();
			}
		}

		// Handle the grid generation and grid view
		// Note that the grid is a also full-sized view which is scaled down
		private void UpdateGrid() {

			// Generate the test grid
			// The sample grid uses a constant seed
			RandomGenerator random = new RandomGenerator(3456);

			// Generate the board
			SolutionGenerator solutionGenerator = appManager.gameObject.GetComponent<SolutionGenerator>();
			solutionGenerator.GenerateSampleGrid(random, this.gridController, this.GetSelectedDifficulty(), this.GetSelectedMode() == GameMode.Standard);
		}
	}
}
