/*
 * Stand-in for the Facebook SDK: FB.Init, FB.Login and FB.API as GameLoader, FacebookManager and
 * WinMenu call them. Init completes at once, login signs a local player in at once, and a feed
 * post is printed and answered with a new id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod
	{
		POST
	}

	public delegate void FacebookDelegate(FBResult result);

	public class FBResult
	{
		internal FBResult(string text)
		{
			Text = text;
		}

		public string Text { get; private set; }

		// The stand-in's requests do not fail, so Error stays null.
		public string Error { get; private set; }
	}

	public static class FB
	{
		private static int posts;

		public static bool IsLoggedIn { get; private set; }

		public static void Init(System.Action onInitComplete, System.Action<bool> onHideGame = null, string authResponse = null)
		{
			Debug.Log("[facebook] init");
			onInitComplete();
		}

		public static void Login(string scope, FacebookDelegate callback)
		{
			IsLoggedIn = true;
			Debug.Log("[facebook] login " + scope + ": local player signed in");
			callback(new FBResult(null));
		}

		public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData)
		{
			posts++;
			string id = "local_" + posts;
			string message;
			formData.TryGetValue("message", out message);
			Debug.Log("[facebook] post " + method + " " + query + " id " + id + ": " + message);
			callback(new FBResult("{\"id\":\"" + id + "\"}"));
		}
	}
}
