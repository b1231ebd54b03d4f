/*
 * Forwards music and sound effect names to AudioController through the shared Singleton instance.
 */
using UnityEngine;

/// <summary>
/// Ending用の音の窓口。ゲームの他の場所と同じAudioControllerに渡す。
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
	public void PlayBGM (string name, bool loop) {
		AudioController.PlayMusic (name);
	}

	public void PlaySE (string name) {
		AudioController.Play (name);
	}
}
