/*
 * Holds back the first game scene on Android until the main expansion (OBB) file is in place.
 * Start finds the expansion folder and the main file. If the file is present, scene 1 loads at
 * once. If it is missing, the download starts along with a coroutine that polls every second and
 * then opens the file through WWW before loading. Missing storage, a WWW error or a non-Android
 * device quits the app.
 */
using UnityEngine;
using System.Collections; 
using ObvoTo.GoogleSDK;

public class Launcher : MonoBehaviour {
	
	private bool isAndroid;
	private bool extStorageAvailable;
	private string expansionPath;
	private string mainPath;
	private bool waitStarted;
	private bool waitAfterPause;
	
	// Use this for initialization
	void Start () {
		isAndroid = GooglePlayDownloader.RunningOnAndroid();
		if (isAndroid) {
			expansionPath = GooglePlayDownloader.GetExpansionFilePath();
			// A null expansion path is taken to mean that external storage can't be used.
			extStorageAvailable = (expansionPath != null);
			if (extStorageAvailable) {
				UpdateMainPath();
				if (mainPath == null) {
					StartDownloadOBB();
				} else {
					LoadFirstLevel();
				}
			} else {
				HandleNoExternalStorage();
			}
		} else {
			Application.Quit();
		}
	}
	
	private void LoadFirstLevel() {
		// To save cpu
		enabled = false;
		Application.LoadLevel(1);
	}
	
	private void StartDownloadOBB() {
		Debug.Log("Downloading OBB...");
		GooglePlayDownloader.FetchOBB();
		WaitAndLoadLevel();
	}
	
	private void HandleNoExternalStorage() {
		// Can't use the expansion files found on external storage
		Debug.Log("No External Storage");
		
		// The application simply terminates if the expansion
		// files cannot be found.
		Application.Quit();
	}
	
	private void UpdateMainPath() {
		mainPath = GooglePlayDownloader.GetMainOBBPath(expansionPath);
	}
	
	private void WaitAndLoadLevel() {
		StartCoroutine(CWaitAndLoadLevel());
	}
	
	private IEnumerator CWaitAndLoadLevel() {
		// This guard stops repeat calls, such as those from the resume handler, from starting a
		// second polling loop, because waitStarted is never reset.
		if (waitStarted)
			yield break;
		waitStarted = true;
		
		// Wait until OBB file is downloaded...
		while (mainPath == null) {
			yield return new WaitForSeconds(1f);
			UpdateMainPath();
		}
		Debug.Log("Main OBB file detected!");
		
		Debug.Log("Load OBB file...");
		string mainURL = "file://" + mainPath;
		using (WWW www = WWW.LoadFromCacheOrDownload(mainURL, 0)) {
            yield return www;
            if (string.IsNullOrEmpty(www.error)) {
				LoadFirstLevel();
			} else {
				Debug.LogError("WWW: " + www.error);
				Application.Quit();
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Exit game on back
		if (Input.GetKeyDown(KeyCode.Escape)) {
			ExitGame();		
		}
	}
	
	void OnMessage (string msg) {
		Debug.Log("Get message: " + msg);
		if (msg.Equals("exit")) {
			ExitGame();
		}
	}
	
	public void ExitGame() {
		Application.Quit();
	}
	
	void OnApplicationPause (bool paused) {
		// Once polling has begun, each resume asks for the download again. The original polling
		// coroutine keeps running, and the new one exits at its guard.
		if (!paused && waitStarted) {
			StartCoroutine(WaitAndRestartDownload());
		}
	}
	
	private IEnumerator WaitAndRestartDownload() {
		if (waitAfterPause)
			yield break;
		// This flag stays set for two frames, so several resume events in a row schedule only one
		// restart.
		waitAfterPause = true;
		
		yield return null;
		yield return null;
		
		waitAfterPause = false;
		StartDownloadOBB();
	}
}
