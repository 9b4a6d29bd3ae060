using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;

/* 	Unified data model of all game data
	This is standard serialized so it can easily be JSON serialized for persistence
*/

namespace Taps.Models {

	[Serializable]
	public class App {

		// Normal Campaign, Advanced Campaign
		public List<LevelGroup> levelGroups;

		// All custom games, normal + advanced
		public List<LevelGroup> customLevelGroups;

		// Configuration of last played custom game
		public LevelGroup lastCustomLevelGroup;

		// Configuration of the easter egg
		public LevelGroup easterEggLevelGroup;

		// Has the player done the initial tutorial
		public bool hasDoneTutorial;

		// Is the game currently in trial mode or not
		public AppMode mode;

		// When trial mode is active, this is the total number of games the user can play
		public int trialGamesAllowed;

		// When trial mode is active, this is the total number of games the user has already played
		public int trialGamesUsed;

		// When mode is Ads, this is used to track when the last time unity ads were played for the purpose of frequency capping
		public DateTime lastShownUnityAds;

		// Has the user used the facebook share feature to extend the trial
		public bool hasFacebookShared;

		// Has the user used the facebook invite feature to extent the trial
		public bool hasFacebookInvited;

		//If the user has been asked to activate leaderboards yet
		public bool hasAskedToActivateLeaderboards;

		// Whether the user wants leaderboards activated
		public bool doesWantLeaderboards;

		// Is sound enabled
		public bool soundEnabled;

		// Is music enabled
		public bool musicEnabled;

		// When the file was created
		public String createdAtString;

		// Number of times tapping on the easter egg, 1 is when the game unlocks
		public long numEasterEggTaps;

		// Enables tracking taps even if under the threshold
		public bool easterEggTapTest;

		// Number of times the easter egg has been completed
		public int numEasterEggCompletions;

		// If they have been asked to rate the game yet
		public bool hasAskedToRate;

		// Whether the app has been set up with level groups
		public bool IsBuilt() {
			return levelGroups != null && levelGroups.Count() > 0;
		}

		// Setup the app for the first time
		public void Build(PlatformOverride platformOverride) {

			levelGroups = new List<LevelGroup>();
			customLevelGroups = new List<LevelGroup>();
			lastShownUnityAds = DateTime.MinValue;

			// By default both features are active
			trialGamesAllowed = Settings.NumTrialGamesToStartWith;
			musicEnabled = true;
			soundEnabled = true;

			InitAppMode(platformOverride);

			createdAtString = DateTime.Now.ToLongTimeString();
		}

		// Compute the AppMode
		private void InitAppMode(PlatformOverride platformOverride) {
			// Without an override the game starts in trial mode, otherwise it is treated as paid
			if(platformOverride == PlatformOverride.NONE)
				mode = AppMode.Trial;
			else
				mode = AppMode.Paid;
		}

		// Returns the number of games remaining in trial mode
		public int GetTrialGamesRemaining() {
			// Can go negative if more games are used than allowed; callers test for <= 0.
			return trialGamesAllowed - trialGamesUsed;
		}

		public LevelGroup GetCurrentLevelGroup(GameMode gameMode) {
			// Relies on levelGroups being stored in ascending numTaps order, so the first
			// incomplete group of the mode is the current stage. Null means every group of that
			// mode is complete.
			LevelGroup levelGroup = levelGroups.FirstOrDefault(x => x.isMixed == (gameMode == GameMode.Advanced) && !x.IsComplete());
			return levelGroup;
		}

		public LevelGroup GetFinalLevelGroup(GameMode gameMode) {
			// Throws when no campaign group matches the mode, since Max on an empty sequence has
			// no value.
			int maxNumTaps = levelGroups.Where(x => x.isMixed == (gameMode == GameMode.Advanced)).Select(x => x.numTaps).Max();
			LevelGroup levelGroup = levelGroups.FirstOrDefault(x => x.isMixed == (gameMode == GameMode.Advanced) && x.numTaps == maxNumTaps);
			return levelGroup;
		}

		public LevelGroup GetNextLevelGroup(GameMode gameMode) {
			LevelGroup newLevelGroup = null;
			LevelGroup currentLevelGroup = GetCurrentLevelGroup(gameMode);

			if(currentLevelGroup == null)
				return null;

			// Skips completed groups, so the next stage is the first incomplete one with more taps
			// than the current group, or null when none is left.
			newLevelGroup = levelGroups.FirstOrDefault(x => x.isMixed == (gameMode == GameMode.Advanced) && x.numTaps > currentLevelGroup.numTaps && !x.IsComplete());
				
			return newLevelGroup;	
		}

		public LevelGroup GetPreviousLevelGroup(GameMode gameMode) {
			LevelGroup newLevelGroup = null;
			LevelGroup currentLevelGroup = GetCurrentLevelGroup(gameMode);

			// Previous group MUST be complete
			// Current group cannot be the first

			if(currentLevelGroup == null || currentLevelGroup.numTaps == 3)
				return null;
			
			// Sorting by numTaps descending picks the completed group nearest below the current
			// one, whatever order the list is stored in.
			newLevelGroup = levelGroups.OrderByDescending(x => x.numTaps).FirstOrDefault(x => x.isMixed == (gameMode == GameMode.Advanced) && x.numTaps < currentLevelGroup.numTaps && x.IsComplete());
				
			return newLevelGroup;	
		}

		public int GetPercentageComplete(GameMode? gameMode = null) {
			float completedNumLevels = GetCompletedNumLevels(levelGroups, gameMode);
			float numLevels = GetTotalNumLevels(gameMode);

			// Guards the division when no groups match the mode, such as before Build has run.
			if(numLevels == 0)
				return 0;

			// Truncates toward zero, so 99.9% shows as 99 and only a fully finished mode reaches
			// 100, which is what the unlock checks compare against.
			float percentage = (completedNumLevels / numLevels) * 100;
			return (int)percentage;
		}

		// Overall progress functions

		public float GetTotalNumLevels(GameMode? gameMode = null) {
			// With a mode given, only groups whose isMixed matches Advanced count; with null,
			// every campaign group counts.
			int numLevels = levelGroups.Where(x => (gameMode == null || (x.isMixed == (gameMode == GameMode.Advanced && gameMode != null)))).Sum(x => x.numLevels);
			return numLevels;
		}

		public float GetCompletedCampaignNumLevels(GameMode? gameMode = null) {
			float levels = GetCompletedNumLevels(levelGroups, gameMode);
			return levels;
		}

		public float GetCompletedNumLevels(GameMode? gameMode = null) {
			float x = GetCompletedNumLevels(levelGroups, gameMode);
			float y = GetCompletedNumLevels(customLevelGroups, gameMode);
			return x + y;
		}

		public float GetCompletedNumLevels(List<LevelGroup> targetLevelGroups, GameMode? gameMode = null) {
			// SUM(if complete then numLevels) + SUM(if not complete, then nextLevel - 1)
			int completedLevels = targetLevelGroups.Where(x => (gameMode == null || (x.isMixed == (gameMode == GameMode.Advanced && gameMode != null))) && x.IsComplete()).Sum(x => x.numLevels);
			// An incomplete group contributes the levels before nextLevel, e.g. nextLevel 4 gives
			// 3 finished levels. Custom groups never count as complete, so they always land here.
			int partialLevels = targetLevelGroups.Where(x => (gameMode == null || (x.isMixed == (gameMode == GameMode.Advanced && gameMode != null))) && !x.IsComplete()).Sum(x => x.nextLevel - 1);
			completedLevels += partialLevels;
			return completedLevels;
		}

		public float GetCampaignTimePlayed(GameMode gameMode) {
			float timePlayed = levelGroups.Where(x => x.isMixed == (gameMode == GameMode.Advanced)).Sum(x => x.totalLevelGroupTimeSeconds);
			return timePlayed;
		}

		public float GetTotalTimePlayed() {

			// Sum the total campaign level groups
			float campaignTime = levelGroups.Sum(x => x.totalLevelGroupTimeSeconds);

			// Sum the current level groups
			campaignTime += levelGroups.Where(x => !x.IsComplete()).Sum(x => x.currentLevelTimeSeconds);

			// Sum the total custom level groups
			float customTime = customLevelGroups.Sum(x => x.totalLevelGroupTimeSeconds);

			// Sum the current custom level groups
			customTime += customLevelGroups.Where(x => !x.IsComplete()).Sum(x => x.currentLevelTimeSeconds);

			return campaignTime + customTime;
		}

		// Check if the Unity Ads are due to be shown after checking the last shown time + capping frequency
		public bool IsDueUnityAd() {
			// lastShownUnityAds starts at DateTime.MinValue, so an ad is due straight after Build.
			return lastShownUnityAds.AddSeconds(Settings.SecondsBetweenUnityAds) < DateTime.Now;
		}

		// Check if ask for rating is due
		public bool IsDueAskForRating() {
			return !hasAskedToRate && GetTotalTimePlayed() > Settings.SecondsBeforeAskForRating;
		}

		// Whether or not to allow invites and shares to extend the trial
		public bool CanExtendTrial() {
			// True while at least one of invite or share is still unused, so each can extend the
			// trial once.
			return !hasFacebookInvited || !hasFacebookShared;
		}
	}
		
	[Serializable]
	public class LevelGroup {
		
		// Difficulty, aka the number of taps
		public int numTaps;

		// Normal or advanced mode
		public bool isMixed;

		// Whether this is a custom game
		public bool isCustom;

		// Seed of the current level
		public int currentSeed;

		// Seed of the next level
		public int nextSeed;

		// Total number of levels to play
		public int numLevels;

		// Next level number to play
		public int nextLevel;

		// Best time for any level in the level group
		public float bestTimeSeconds;

		// How long the user has been playing the current level
		public float currentLevelTimeSeconds;

		// How long the user spent overall playing across all levels in the group
		public float totalLevelGroupTimeSeconds;

		// In open mode, the user can choose to show the solution,
		// This is recorded to prevent scoring the level and for tutorial progression
		public int[] fixedSolution;

		/// <summary>
		/// Parameterless constructor used when the model is deserialized; fields keep their default
		/// values.
		/// </summary>
		public LevelGroup() {
			
		}

		// Setup a level group for the first time
		public LevelGroup(int numTaps, bool isMixed, int numLevels) {
			this.numTaps = numTaps;
			this.isMixed = isMixed;
			this.numLevels = numLevels;
			this.nextLevel = 1;
			GenerateSeed();
		}

		public string GetMenuDescription() {
			return string.Format("{0} Taps {1}", numTaps, isMixed ? "(Mixed)" : "(Normal)");
		}

		public string GetInGameDescription() {
			// Pads taps to two digits, e.g. 7 mixed taps on level 12 gives "07A-012".
			return string.Format("{0}{1}-{2}", (numTaps < 10 ? "0" + numTaps : numTaps.ToString()), isMixed ? "A" : "N", GetNextLevelString());
		}

		public string GetNextLevelString() {
			if(isCustom)
				return "CUS";

			string rtn = nextLevel.ToString();
			while(rtn.Length < 3)
				rtn = "0" + rtn;			
			return rtn;
		}

		public bool IsComplete() {
			// Custom groups never complete, so they can be replayed without end.
			return nextLevel > numLevels && !isCustom;
		}

		public bool IsPersonalBest() {
			// A best time of zero means no level has been finished yet, so any time counts as a
			// best.
			return currentLevelTimeSeconds < bestTimeSeconds || bestTimeSeconds == 0; // First play through
		}

		// When a level is completed, advance to the next level, store best time if applicable
		// and accumulate to level group time
		public void CompleteLevel() {
			// The seed waiting in nextSeed becomes the current one and nextSeed is cleared to 0
			// until another is set.
			currentSeed = nextSeed;
			nextSeed = 0;
			nextLevel++;

			if(bestTimeSeconds == 0 || currentLevelTimeSeconds < bestTimeSeconds)
				bestTimeSeconds = currentLevelTimeSeconds;

			totalLevelGroupTimeSeconds += currentLevelTimeSeconds;
			currentLevelTimeSeconds = 0;
		}

		// Give each level group in the campaign a unique seed
		// It is not exposed or known
		private void GenerateSeed() {
			if(currentSeed == 0)
				currentSeed = numTaps * 10000 + (isMixed ? 1500 : 0) + (isCustom ? 63 : 0) + 1;
		}

	}
		
}
