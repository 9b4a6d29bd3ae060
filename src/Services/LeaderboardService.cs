/*
 * Gates all leaderboard use: display and reporting methods return early unless the platform allows
 * leaderboards and the player has opted in, and otherwise forward to GooglePlayService.Instance.
 * It maps a game mode and tile count to a leaderboard id and converts seconds to whole
 * milliseconds before reporting. Opt-in is read through AppManager.Instance on every call, so a
 * settings change takes effect at once.
 */
using UnityEngine;
using System;
using Taps.Models;
using Taps.Managers;

namespace Taps.Services {
	public class LeaderboardService
	{
		private const string LB_GamesPlayed = "YOUR_LEADERBOARD_ID_GAMES_PLAYED";
		private const string LB_TimePlayed = "YOUR_LEADERBOARD_ID_TIME_PLAYED";
		
		private bool canUseLeaderboards;

		public LeaderboardService(PlatformOverride platformOverride)
		{
			// Leaderboards are enabled only when no platform override is set. Any other value
			// turns login, logout, display and reporting into no-ops.
			canUseLeaderboards = platformOverride == PlatformOverride.Off;
		}

		public bool CanUseLeaderboards()
		{
			return canUseLeaderboards;
		}

		public string NotLoggedInMessage
		{
			get
			{
				return "You are not logged into Google Play Services yet - please try again later";
			}
		}

		public bool IsLoggedIn()
		{
			// Reads the Social user directly, so it ignores canUseLeaderboards and reflects
			// whichever platform is active.
			return (Social.localUser != null && Social.localUser.authenticated == true);
		}

		public void Login()
		{
			// Unlike the display and reporting methods, Login and Logout skip the opt-in check and
			// run whatever doesWantLeaderboards holds.
			if(!canUseLeaderboards) {
				return;
			}
			
			GooglePlayService.Instance.Login();
		}
		
		public void Logout()
		{
			if(!canUseLeaderboards) {
				return;
			}
			
			GooglePlayService.Instance.Logout();
		}

		public void ShowLeaderboards()
		{
			if(!canUseLeaderboards || 
			   !AppManager.Instance.App.doesWantLeaderboards) {
				return;
			}

			GooglePlayService.Instance.ShowAllLeaderboards();
		}

		public void ShowGamesPlayedLeaderboard()
		{
			if(!canUseLeaderboards || 
			   !AppManager.Instance.App.doesWantLeaderboards) {
				return;
			}

			GooglePlayService.Instance.ShowLeaderBoard(LB_GamesPlayed);
		}

		public void ShowTimePlayedLeaderboard()
		{
			if(!canUseLeaderboards || 
			   !AppManager.Instance.App.doesWantLeaderboards) {
				return;
			}

			GooglePlayService.Instance.ShowLeaderBoard(LB_TimePlayed);
		}

		public void UpdateGamesPlayedLeaderboard()
		{
			if(!canUseLeaderboards || 
			   !AppManager.Instance.App.doesWantLeaderboards) {
				return;
			}

			float numGamesPlayed = AppManager.Instance.App.GetCompletedNumLevels();
			// The float count is converted to a long, so 42 completed levels are posted as 42.
			GooglePlayService.Instance.AddScoreToLeaderBoard(LB_GamesPlayed, System.Convert.ToInt64(numGamesPlayed));
		}

		public void UpdateTimePlayedLeaderboard()
		{
			if(!canUseLeaderboards || 
			   !AppManager.Instance.App.doesWantLeaderboards) {
				return;
			}
			
			float numSecondsPlayed = AppManager.Instance.App.GetTotalTimePlayed();
			// Seconds are scaled to milliseconds before conversion, so 83.25 s is posted as 83250.
			GooglePlayService.Instance.AddScoreToLeaderBoard(LB_TimePlayed, System.Convert.ToInt64(numSecondsPlayed * 1000));
		}

		public void ShowLevelLeaderboard(int difficultyNumTiles, GameMode gameMode)
		{
			if(!canUseLeaderboards || 
			   !AppManager.Instance.App.doesWantLeaderboards) {
				return;
			}
			
			// An exception from the lookup is logged and the empty id is still passed on. An
			// unknown mode or tile count also yields an empty id, without any exception.
			var leaderboardId = string.Empty;
			try
			{
				leaderboardId = GetLeaderboardId(difficultyNumTiles, gameMode);
				Debug.Log("Found leaderboard: " + leaderboardId);
			}
			catch(Exception ex)
			{
				Debug.LogException(ex);
			}
			GooglePlayService.Instance.ShowLeaderBoard(leaderboardId);
		}

		public void UpdateLevelLeaderboard(int difficultyNumTiles, GameMode gameMode, float time)
		{
			if(!canUseLeaderboards || 
			   !AppManager.Instance.App.doesWantLeaderboards) {
				return;
			}
			
			var leaderboardId = GetLeaderboardId(difficultyNumTiles, gameMode);
			// Unlike ShowLevelLeaderboard, this lookup is not wrapped in a try, and an unmatched
			// mode or size posts the score under an empty id.
			GooglePlayService.Instance.AddScoreToLeaderBoard(leaderboardId, System.Convert.ToInt64(time * 1000));
		}

		public void ShowCampaignLeaderboard(GameMode gameMode)
		{
			if(!canUseLeaderboards || 
			   !AppManager.Instance.App.doesWantLeaderboards) {
				return;
			}

			var leaderboardId = string.Empty;
			// Every mode other than Standard uses the advanced campaign board.
			if(gameMode == GameMode.Standard)
			{
				leaderboardId = "YOUR_LEADERBOARD_ID_CAMPAIGN_STANDARD";
			}
			else
			{
				leaderboardId = "YOUR_LEADERBOARD_ID_CAMPAIGN_ADVANCED";
			}
			GooglePlayService.Instance.ShowLeaderBoard(leaderboardId);
		}

		public void UpdateCampaignLeaderboard(GameMode gameMode, float time)
		{
			if(!canUseLeaderboards || 
			   !AppManager.Instance.App.doesWantLeaderboards) {
				return;
			}

			var leaderboardId = string.Empty;
			if(gameMode == GameMode.Standard)
			{
				leaderboardId = "YOUR_LEADERBOARD_ID_CAMPAIGN_STANDARD";
			}
			else
			{
				leaderboardId = "YOUR_LEADERBOARD_ID_CAMPAIGN_ADVANCED";
			}
			GooglePlayService.Instance.AddScoreToLeaderBoard(leaderboardId, System.Convert.ToInt64(time * 1000));
		}

		/// <summary>
		/// Returns an empty string for modes other than Standard and Advanced.
		/// </summary>
		string GetLeaderboardId(int difficultyNumTiles, GameMode gameMode)
		{
			if(gameMode == GameMode.Standard)
			{
				return GetLeaderboardId_Standard_Android(difficultyNumTiles);
			}
			else if(gameMode == GameMode.Advanced)
			{
				return GetLeaderboardId_Advanced_Android(difficultyNumTiles);
			}
			return string.Empty;
		}
		
		// Use difficulty depending on current game mode
		string GetLeaderboardId_Standard_Android(int difficultyNumTiles)
		{
			// Only tile counts 3, 5, 7, 11, 15, 18 and 21 have boards; any other count, such as 9,
			// returns an empty string.
			switch(difficultyNumTiles)
			{
			case 3:
				return "YOUR_LEADERBOARD_ID_STANDARD_3";
			case 5:
				return "YOUR_LEADERBOARD_ID_STANDARD_5";
			case 7:
				return "YOUR_LEADERBOARD_ID_STANDARD_7";
			case 11:
				return "YOUR_LEADERBOARD_ID_STANDARD_11";
			case 15:
				return "YOUR_LEADERBOARD_ID_STANDARD_15";
			case 18:
				return "YOUR_LEADERBOARD_ID_STANDARD_18";
			case 21:
				return "YOUR_LEADERBOARD_ID_STANDARD_21";
			}
			return string.Empty;
		}
		
		string GetLeaderboardId_Advanced_Android(int difficultyNumTiles)
		{
			// Uses the same tile counts as the standard mapping, so adding a size means updating
			// both switches.
			switch(difficultyNumTiles)
			{
			case 3:
				return "YOUR_LEADERBOARD_ID_ADVANCED_3";
			case 5:
				return "YOUR_LEADERBOARD_ID_ADVANCED_5";
			case 7:
				return "YOUR_LEADERBOARD_ID_ADVANCED_7";
			case 11:
				return "YOUR_LEADERBOARD_ID_ADVANCED_11";
			case 15:
				return "YOUR_LEADERBOARD_ID_ADVANCED_15";
			case 18:
				return "YOUR_LEADERBOARD_ID_ADVANCED_18";
			case 21:
				return "YOUR_LEADERBOARD_ID_ADVANCED_21";
			}
			return string.Empty;
		}
	}
}
