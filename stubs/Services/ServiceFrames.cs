/*
 * Not a stand-in of its own: a hidden object, kept across scene loads, on which the service
 * stand-ins run what the real services would answer on a later frame.
 */
using System;
using System.Collections;
using UnityEngine;

internal class ServiceFrames : MonoBehaviour
{
	private static ServiceFrames runner;

	internal static void Later(Action answer)
	{
		if (runner == null) {
			GameObject go = new GameObject("ServiceFrames");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<ServiceFrames>();
		}
		runner.StartCoroutine(NextFrame(answer));
	}

	private static IEnumerator NextFrame(Action answer)
	{
		yield return null;
		answer();
	}
}
