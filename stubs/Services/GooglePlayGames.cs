/*
 * Stand-in for the Google Play Games plugin: PlayGamesPlatform.Activate makes it the engine's
 * Social.Active, so AchievementManager's Social calls reach it. It signs a local player in at
 * once, keeps achievement progress in memory and prints each report; ShowAchievementsUI prints
 * the progress kept. Invitation and TurnBasedMatch are the types the multiplayer delegates in
 * game/GooglePlayGames/BasicApi name; nothing makes them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		private static PlayGamesPlatform instance = new PlayGamesPlatform();

		private LocalUser user = new LocalUser();
		private Dictionary<string, double> progress = new Dictionary<string, double>();

		public static PlayGamesPlatform Instance { get { return instance; } }

		public static void Activate()
		{
			Social.Active = instance;
			Debug.Log("[achievements] Play Games is the active social platform");
		}

		public ILocalUser localUser { get { return user; } }

		public void ReportProgress(string achievementID, double value, Action<bool> callback)
		{
			progress[achievementID] = value;
			Debug.Log("[achievements] " + achievementID + " " + value + "%");
			callback(true);
		}

		public void ShowAchievementsUI()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, double> p in progress) {
				lines.Add(p.Key + " " + p.Value + "%");
			}
			Debug.Log("[achievements] shown: " + (lines.Count == 0 ? "none reported" : string.Join(", ", lines)));
		}

		private class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				Debug.Log("[achievements] local player signed in");
				callback(true);
			}
		}
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
	}

	public class TurnBasedMatch
	{
	}
}
