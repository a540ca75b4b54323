using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Loads the Tutorial scene as soon as this component starts.
/// </summary>
public class TestLoader : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Application.LoadLevel("Tutorial");
	}
}
