/*
 * Static wrapper around Facebook SDK login and feed posting that reports results through static
 * flags instead of return values. Each request sets IsRequesting before the call and clears it in
 * the SDK callback, and IsSuccess means the result had no error. Callers poll these flags. Login
 * also copies the outcome into IsAuthenticated.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook;

public class FacebookManager
{
	#region Properties

	public enum RequestType
	{
		GET,
		POST,
		DELETE
	}
	public static bool IsAuthenticated { get; private set; }
	public static bool IsRequesting { get; private set; }
	public static bool IsSuccess { get; private set; }
	#endregion
	#region Login / Logout
	public static void Init(string appId)
	{
		FB.Init(delegate() {
			Debug.Log("FB Init completed: Is user logged in? " + FB.IsLoggedIn);
		}, null, null);
	}

	public static void Login(string permissions)
	{
		IsRequesting = true;

		FB.Login(permissions,
					delegate (FBResult result) {
					IsRequesting = false;
					IsSuccess = string.IsNullOrEmpty(result.Error);
					IsAuthenticated = IsSuccess;
		});
	}
	#endregion
	
	#region Posts

	public static void PostToFeed(string message, string link = "", string name = "", string caption = "", string picture = "")
	{
		IsRequesting = true;
		// Posts to the logged-in user's feed. Omitted fields are still sent, as empty strings.
		FB.API("me/feed", Facebook.HttpMethod.POST, 
		    delegate (FBResult result) {
			IsSuccess = string.IsNullOrEmpty(result.Error);
			IsRequesting = false;
			},
            new Dictionary<string, string>() {
			{"message",message},
			{"link",link},
			{"name",name},
			{"caption",caption},
			{"picture",picture}
		});
	}


}
#endregion
