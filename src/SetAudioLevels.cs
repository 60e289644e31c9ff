/*
 * Writes music and sound-effect levels into the main mixer's exposed musicVol and sfxVol
 * parameters.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class SetAudioLevels : MonoBehaviour {

	public AudioMixer mainMixer;
	
	public void SetMusicLevel (float musicLvl) {
		mainMixer.SetFloat("musicVol", musicLvl);
	}

	public void SetSfxLevel (float sfxLevel) {
		mainMixer.SetFloat("sfxVol", sfxLevel);
	}
}
