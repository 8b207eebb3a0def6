using UnityEngine;

/// <summary>
/// Interface and pickup sounds, played through this object's AudioSource at the sound volume set
/// in the options.
/// </summary>
public class sfxManager : MonoBehaviour {

	public static sfxManager sfx;

	/// <summary>
	/// The clips PlayOneShotName and PlaySingleSoundName find by name.
	/// </summary>
	public AudioClip[] sounds = new AudioClip[0];

	AudioSource source;

	void Awake () {
		sfx = this;
		source = GetComponent<AudioSource> ();
	}

	/// <summary>
	/// Plays over whatever is already sounding.
	/// </summary>
	public void PlayOneShot (AudioClip a_Clip) {
		source.volume = optionsManager.sfxValue;
		source.PlayOneShot (a_Clip);
	}

	/// <summary>
	/// Replaces the previous single sound, so a sound repeated quickly does not pile up.
	/// </summary>
	public void PlaySingleSound (AudioClip a_Clip) {
		source.volume = optionsManager.sfxValue;
		source.clip = a_Clip;
		source.Play ();
	}

	public void PlayOneShotName (string a_Name) {
		PlayOneShot (findSound (a_Name));
	}

	public void PlaySingleSoundName (string a_Name) {
		PlaySingleSound (findSound (a_Name));
	}

	AudioClip findSound (string a_Name) {
		for (int i = 0; i < sounds.Length; i++) {
			if (sounds[i].name == a_Name) {
				return sounds[i];
			}
		}
		Debug.LogWarning ("sfxManager has no sound named " + a_Name);
		return null;
	}
}
