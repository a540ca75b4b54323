/*
 * Stand-in for the Everyplay video recorder as EveryplayManager calls it. It keeps the recording
 * state and prints each call. It reports itself ready for recording on the frame after the game
 * first uses it; stopping a recording reports a thumbnail path (no file is written there), and
 * loading that path gives a blank texture. There are no uploads, so the upload events are never
 * raised.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Everyplay
{
	public static event Action<bool> ReadyForRecording;
	public static event Action RecordingStarted;
	public static event Action RecordingStopped;
	public static event Action<string> ThumbnailReadyAtFilePath;
	public static event Action<int> UploadDidStart;
	public static event Action<int> UploadDidComplete;

	private static bool recording;
	private static bool paused;
	private static int recordings;

	static Everyplay()
	{
		ServiceFrames.Later(delegate {
			Debug.Log("[replay] ready for recording");
			if (ReadyForRecording != null) {
				ReadyForRecording(true);
			}
		});
	}

	public static bool IsRecording()
	{
		return recording;
	}

	public static bool IsPaused()
	{
		return paused;
	}

	public static void SetLowMemoryDevice(bool lowMemory)
	{
		Debug.Log("[replay] low-memory device " + lowMemory);
	}

	public static void SetMaxRecordingMinutesLength(int minutes)
	{
		Debug.Log("[replay] recordings limited to " + minutes + " minutes");
	}

	public static void SetMetadata(Dictionary<string, object> metadata)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, object> pair in metadata) {
			pairs.Add(pair.Key + "=" + pair.Value);
		}
		Debug.Log("[replay] metadata " + string.Join(", ", pairs));
	}

	public static void StartRecording()
	{
		recording = true;
		paused = false;
		recordings++;
		Debug.Log("[replay] recording " + recordings + " started");
		if (RecordingStarted != null) {
			RecordingStarted();
		}
	}

	public static void StopRecording()
	{
		recording = false;
		paused = false;
		Debug.Log("[replay] recording " + recordings + " stopped");
		if (RecordingStopped != null) {
			RecordingStopped();
		}
		if (ThumbnailReadyAtFilePath != null) {
			ThumbnailReadyAtFilePath(Path.Combine(Application.persistentDataPath, "replay" + recordings + "-thumbnail.png"));
		}
	}

	public static void PauseRecording()
	{
		paused = true;
		Debug.Log("[replay] recording " + recordings + " paused");
	}

	public static void ResumeRecording()
	{
		paused = false;
		Debug.Log("[replay] recording " + recordings + " resumed");
	}

	public static void PlayLastRecording()
	{
		Debug.Log("[replay] playing recording " + recordings);
	}

	public static void Show()
	{
		Debug.Log("[replay] shown");
	}

	public static void LoadThumbnailFromFilePath(string path, Action<Texture2D> onSuccess, Action<string> onError)
	{
		Texture2D thumbnail = new Texture2D(400, 240);
		thumbnail.name = path;
		Debug.Log("[replay] thumbnail loaded from " + path);
		onSuccess(thumbnail);
	}
}
