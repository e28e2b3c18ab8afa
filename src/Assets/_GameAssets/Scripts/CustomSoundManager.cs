/*
 * Plays game sound effects and piano notes and keeps the sound on/off setting. PlaySound plays a
 * clip on the default source when pitch is 1, otherwise on a spare pitch source. PlayPiano plays
 * one note of the chosen song per call, tracked by pianoStep.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomSoundManager : MonoBehaviour {

	public AudioSource sourceDefault;
	public List<AudioSource> pitchSources;
	public AudioClip[] sounds;

	/// <summary>
	/// Rows are selected by casting a CustomSongEntry to int, and each value is a 1-based index
	/// into pianoSounds.
	/// </summary>
	private int[][] songs = new[] {
		new[] { 1, 2, 3, 4, 5, 6, 7, 8 },
		new[] { 1, 1, 5, 5, 6, 6, 5, 4, 4, 3, 3, 2, 2, 1, 5, 5, 4, 4, 3, 3 },
		new[] { 3, 3, 3, 3, 3, 3, 3, 5, 1, 2, 3, 4, 4, 4, 4, 4, 3, 3, 3, 2, 2, 3, 2, 5 },
		new[] { 1, 1, 2, 1, 4, 3, 1, 1, 2, 1, 5, 4, 1, 1, 8, 6, 4, 3, 2, 6, 6, 6, 4, 5, 4 },
		new[] { 1, 4, 6, 4, 6, 5, 4, 2, 1, 1, 4, 6, 4, 6, 5, 8 }
	};

	private bool soundEnabled = true;
	/// <summary>
	/// This is a single position shared by every song, so changing songs without ResetPiano
	/// continues from the old step.
	/// </summary>
	private int pianoStep;
	public AudioClip[] pianoSounds;

	public GameObject soundButtonLine;

	public Color enabledColor;
	public Color disabledColor;

	public void ToggleSound() {
		SetSound (!soundEnabled);
	}

	public void SetSound(bool enabled) {
		soundEnabled = enabled;
		PlayerPrefs.SetInt ("sound", soundEnabled ? 1 : 0);
		// The line object is shown while sound is off and hidden while it is on.
		soundButtonLine.SetActive (!soundEnabled);
	}

	public void ResetPiano() {
		pianoStep = 0;
	}

	private void PlayPiano(CustomSongEntry songId) {
		// This wraps the song so it loops: the first row has 8 notes, so on the call where
		// pianoStep reaches 8 it becomes 0 and note 1 plays again.
		if (pianoStep >= songs[(int)songId].Length)
			pianoStep = 0;

		int noteToPlay = songs[(int)songId][pianoStep]-1;

		if (noteToPlay >= 0)
			sourceDefault.PlayOneShot( pianoSounds[noteToPlay] );

		pianoStep++;
	}

	public void PlaySound(CustomSoundEntry id, float pitch = 1) {
		if (!soundEnabled)
			return;

		AudioSource source = sourceDefault;

		if (pitch != 1) {
			// Pitched clips take the first idle pitch source so the default source keeps pitch 1.
			// When all of them are busy, source 0 is reused.
			source = pitchSources.Find (x => !x.isPlaying);

			if (!source)
				source = pitchSources [0];

			source.pitch = pitch;
		}

		source.PlayOneShot (sounds [(int)id]);
	}

}
