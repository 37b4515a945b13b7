/*
 * Plays sound effects through the AudioSource on its own object: each named method passes its clip
 * to PlayCustomSound. That method sets the source's volume from the saved SFX value, 1 when unset,
 * before each one-shot. The volume is read on every call, so a saved change applies to the next
 * sound.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public delegate void SoundDelegate (float volume);

	// Raised by the volume setting; family members register for it.
	public SoundDelegate AdjustVolume;

	public AudioClip buttonClickClip;
	public AudioClip questClip;
	public AudioClip newQuestClip;
	public AudioClip storyPart1CompleteClip;

	public void PlayButtonClickSound () {
		PlayCustomSound (buttonClickClip);
	}

	public void PlayQuestSound () {
		PlayCustomSound (questClip);
	}

	public void PlayNewQuestSound () {
		PlayCustomSound (newQuestClip);
	}

	public void PlayStoryPart1CompleteSound () {
		PlayCustomSound (storyPart1CompleteClip);
	}

	public void PlayTaskSound (AudioClip clip) {
		PlayCustomSound (clip);
	}

	public void PlayCustomSound (AudioClip clip) {
		AudioSource source = GetComponent<AudioSource> ();
		source.volume = Controller.GetSFXValue ();
		source.PlayOneShot (clip);
	}
}
