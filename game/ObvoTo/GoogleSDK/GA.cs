/*
 * Keeps one analytics session alive across scene loads: Awake caches the GoogleAnalyticsV3 on the
 * same object in a static field and starts its session, and the static LogEvent and LogScreen
 * forward to it, so they depend on Awake having run.
 */
using UnityEngine;

namespace ObvoTo.GoogleSDK
{
	public class GA : MonoBehaviour
	{
		static private GoogleAnalyticsV3 analytics;

		private void Awake()
		{
			DontDestroyOnLoad(gameObject);
			analytics = GetComponent<GoogleAnalyticsV3>();
			analytics.StartSession();
		}

		/// <summary>
		/// 이벤트 센드
		/// </summary>
		/// <param name="cat">Cat.</param>
		/// <param name="action">Action.</param>
		/// <param name="label">Label.</param>
		/// <param name="value">Value.</param>
		public static void LogEvent(string cat, string action, string label, long value = 1)
		{
			analytics.LogEvent(cat, action, label, value);
		}

		/// <summary>
		/// Logs the screen.
		/// </summary>
		/// <param name="title">Title.</param>
		public static void LogScreen(string title)
		{
			analytics.LogScreen (title);
		}
	}
}
