/*
 * Sets up the Google Play Games platform once and gives LeaderboardService login, logout,
 * leaderboard display and score reporting. The first instance to start becomes the persistent
 * Instance; later copies destroy themselves. Login throttling is shared through a static
 * timestamp, so repeated calls within the configured gap return early.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames;

namespace Taps.Services {
	/// <summary>
	/// Google Play service.
	/// Handles login and score posting.
	/// </summary>
	public class GooglePlayService : MonoBehaviour {
		
		/// <summary>
		/// Null until the first instance runs Start, so callers that reach it earlier get null.
		/// </summary>
		public static GooglePlayService Instance;
		private static bool hasOne = false;
		private static float lastLoginAttempt = 0f;
		
		void Start()
		{
			if(!hasOne)
			{
				Instance = this;
				DontDestroyOnLoad(transform.gameObject);
				hasOne = true;
				Init();
			}
			else
			{
				Destroy(transform.gameObject);
			}
		}
		
		void Init()
		{
			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
			// Activate makes Play Games the active Social platform, which the casts to
			// PlayGamesPlatform below rely on. It runs after InitializeInstance so the built
			// configuration applies.
			PlayGamesPlatform.InitializeInstance(config);
			
			// Verbose plugin logging is on only in debug builds.
			PlayGamesPlatform.DebugLogEnabled = UnityEngine.Debug.isDebugBuild;
			PlayGamesPlatform.Activate();
		}

		public void Login()
		{
			if(Social.localUser != null && Social.localUser.authenticated)
			{
				return;
			}

			var currentLoginAttempt = Time.time;
			var nextAvailableAttempt = lastLoginAttempt + Settings.SecondsBetweenGooglePlayLoginAttempts;
			// A lastLoginAttempt of 0 means the first attempt, or the first after a success, is
			// never throttled. A failure keeps its timestamp, so with a 30-second gap a failure at
			// 10 s blocks further tries until 40 s.
			if(lastLoginAttempt > 0 &&
			   currentLoginAttempt < nextAvailableAttempt)
			{
				Debug.Log("Attempting to login again too soon");
				return;
			}
			
			try
			{
				lastLoginAttempt = currentLoginAttempt;
				Social.localUser.Authenticate((bool success, string msg) =>
				{
					// handle success or failure
					if(success)
					{
						lastLoginAttempt = 0;
						Debug.Log("Login Sucess");
					}
					else
					{
						Debug.Log("Login failed");
					}
				});
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}
		
		public void ShowAllLeaderboards()
		{
			((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
		}
		
		public void ShowLeaderBoard(string leaderboard)
		{
			((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI(leaderboard);
		}
		
		public void AddScoreToLeaderBoard(string leaderboard, long value)
		{
			// Scores reported while not authenticated are dropped, not queued.
			if(Social.localUser.authenticated)
			{
				Social.ReportScore(value, leaderboard, delegate(bool success) {
					// handle success or failure
					if(success)
					{
						Debug.Log("Update Score Success");
					}
					else
					{
						Debug.Log("Update Score Fail");
					}
				});
			}
		}
			
		public void Logout()
		{
			((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
		}
	}
}
