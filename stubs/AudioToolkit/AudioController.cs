// Stand-in for the audio toolkit's AudioController: no sound is made; it keeps what is playing and
// logs each call.
using System.Collections.Generic;
using UnityEngine;

public static class AudioController
{
	/// <summary>The sounds started and not stopped, and the music track.</summary>
	public static readonly HashSet<string> Playing = new HashSet<string>();
	public static string Music;

	public static void Play(string audioID)
	{
		Playing.Add(audioID);
		Debug.Log("AudioController.Play(" + audioID + ")");
	}

	public static void Stop(string audioID)
	{
		Playing.Remove(audioID);
		Debug.Log("AudioController.Stop(" + audioID + ")");
	}

	public static void PlayMusic(string audioID)
	{
		Music = audioID;
		Debug.Log("AudioController.PlayMusic(" + audioID + ")");
	}
}
