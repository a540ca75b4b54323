/*
 * A static wrapper around the Everyplay recorder that tracks upload state and a replay thumbnail.
 * Init must run first so that SDK events reach the private handlers, and it subscribes only once.
 * The thumbnail arrives in two steps: the SDK reports a file path, then LoadThumbnail turns that
 * path into a texture and sets IsThumbnailReady. Starting a new recording frees the previous
 * thumbnail.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ObvoTo.GoogleSDK;

public static class EveryplayManager {
	
	private static bool initialized;
	private static bool uploading;
	private static bool recordingSupported;
	private static string thumbnailPath;
	private static Texture2D thumbnailTexture;

	public static bool IsRecordingSupported {
		get { return recordingSupported; }
		private set { recordingSupported = value; }
	}
	
	public static bool IsUploading {
		get { return uploading; }
	}
	
	public static bool IsThumbnailReady {
		get; private set;
	}
	public static Texture2D Thumbnail {
		get { return thumbnailTexture; }
	}

	public static bool IsRecording() {
		return Everyplay.IsRecording();
	}
	
	public static bool IsPaused() {
		return Everyplay.IsPaused();
	}
	
	public static void Init() {
		if (!initialized) {
			initialized = true;
			
			Everyplay.ReadyForRecording += OnReadyForRecording;
			Everyplay.RecordingStarted += OnRecordingStarted;
			Everyplay.RecordingStopped += OnRecordingStopped;
			Everyplay.ThumbnailReadyAtFilePath += OnThumbnailReadyAtFilePath;
			Everyplay.UploadDidStart += OnUploadStart;
			Everyplay.UploadDidComplete += OnUploadComplete;
			
			// systemMemorySize is in megabytes, so devices with under 600 MB get the SDK's
			// low-memory mode.
			if (SystemInfo.systemMemorySize < 600) {
				Everyplay.SetLowMemoryDevice(true);
			}
			
			Everyplay.SetMaxRecordingMinutesLength(3);
		}
	}
	
	private static void OnUploadComplete(int videoId) {
		Debug.Log("Upload complete!");
		uploading = false;
	}
	
	private static void OnUploadStart(int videoId) {
		Debug.Log("Upload start...");
		uploading = true;
		
		// Logs a Replay/Share analytics event whose label is the mode and the difficulty joined by
		// a dash.
		string mode = PersonalManager.Instance.ModeString;
		string diff = GameManager.Mode.ToString();
		
		GA.LogEvent("Replay", "Share", mode + "-" + diff, 1);
	}
	
	public static void SetMetadata(Dictionary<string, object> metadataDictionary) {
		Everyplay.SetMetadata(metadataDictionary);
	}
	
	public static void StartRecording() {
		// Frees the texture and path of the previous recording, so a stale thumbnail is not shown
		// for the new one.
		if (thumbnailPath != null) {
			DisposeThumbnail();
		}
		
		Everyplay.StartRecording();
	}
	
	public static void StopRecording() {
		Everyplay.StopRecording();
	}
	
	public static void PauseRecording() {
		Everyplay.PauseRecording();
	}
	
	public static void ResumeRecording() {
		Everyplay.ResumeRecording();
	}
	
	public static void PlayRecording() {
		Debug.Log("Everyplay play recording");
		Everyplay.PlayLastRecording();
	}
	
	public static void ShowEveryplay() {
		Debug.Log("Everyplay show");
		Everyplay.Show();
	}

	public static void LoadThumbnail() {
		Debug.Log("Loading thumbnail...");
		
		// Does nothing until OnThumbnailReadyAtFilePath has stored a path.
		if (!string.IsNullOrEmpty(thumbnailPath)) {
			Everyplay.LoadThumbnailFromFilePath(thumbnailPath, OnThumbnailSuccess, OnThumbnailFailed);
		}
	}
	
	public static void DisposeThumbnail() {
		Debug.Log("Dispose thumbnail");
		
		IsThumbnailReady = false;
		
		// Textures are Unity objects, so they are destroyed explicitly to free their memory
		// instead of being left to the garbage collector.
		if (thumbnailTexture != null) {
			UnityEngine.Object.Destroy(thumbnailTexture);
			thumbnailTexture = null;
		}
		
		thumbnailPath = null;
	}

	private static void OnReadyForRecording(bool isSupported) {
		IsRecordingSupported = isSupported;
	}
	
	private static void OnRecordingStopped() {
		Debug.Log("Recording stopped");
	}
	
	private static void OnRecordingStarted() {
		Debug.Log("Recording started");
	}
	
	private static void OnThumbnailReadyAtFilePath(string filePath) {
		thumbnailPath = filePath;
	}

	/// <summary>
	/// Failure also sets IsThumbnailReady while Thumbnail stays null, so callers that wait on the
	/// flag must check the texture.
	/// </summary>
	private static void OnThumbnailFailed(string error) {
		IsThumbnailReady = true;
	}
	
	private static void OnThumbnailSuccess(Texture2D texture) {
		thumbnailTexture = texture;
		IsThumbnailReady = true;
	}
	
	/// <summary>
	/// Unsubscribes every handler that Init added, so a later Init subscribes them again.
	/// </summary>
	public static void Destroy() {
		initialized = false;
		Everyplay.ReadyForRecording -= OnReadyForRecording;
		Everyplay.RecordingStarted -= OnRecordingStarted;
		Everyplay.RecordingStopped -= OnRecordingStopped;
		Everyplay.ThumbnailReadyAtFilePath -= OnThumbnailReadyAtFilePath;
		Everyplay.UploadDidStart -= OnUploadStart;
		Everyplay.UploadDidComplete -= OnUploadComplete;
	}
}
