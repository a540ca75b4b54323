/*
 * Stand-in for the engine's social API: Social forwards to the active platform (a service sets
 * its own through Social.Active); the default one signs a local player in at once and keeps and
 * prints achievement progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }

		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }

		void ReportProgress(string achievementID, double progress, Action<bool> callback);
	}

	internal class LocalPlatform : ISocialPlatform, ILocalUser
	{
		private readonly Dictionary<string, double> progress = new Dictionary<string, double>();

		public bool authenticated { get; private set; }
		public ILocalUser localUser { get { return this; } }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			Player.Print("[social] local player signed in");
			callback(true);
		}

		public void ReportProgress(string achievementID, double value, Action<bool> callback)
		{
			progress[achievementID] = value;
			Player.Print(string.Format("[social] achievement {0} {1}%", achievementID, value));
			callback(true);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new LocalPlatform();

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievementID, progress, callback);
		}
	}
}
