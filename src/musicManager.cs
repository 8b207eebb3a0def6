using UnityEngine;

/// <summary>
/// Background music through this object's AudioSource: a random song from songs, a boss song
/// during boss fights, or a song given by a trigger. The volume follows the music option and drops
/// while dialogue plays or the player is under water.
/// </summary>
public class musicManager : MonoBehaviour {

	public static musicManager manager;

	public AudioClip[] songs = new AudioClip[0];
	public AudioClip bossSong;

	const float UNDERWATER_VOLUME = 0.5f;

	AudioSource source;
	float dialogueVolume = 1f;
	bool underwater;

	void Awake () {
		manager = this;
		source = GetComponent<AudioSource> ();
		source.loop = true;
	}

	void Start () {
		setRandomSong ();
	}

	void Update () {
		// Set every frame, so a change in the options is heard at once.
		source.volume = optionsManager.musicValue * dialogueVolume * (underwater ? UNDERWATER_VOLUME : 1f);
	}

	public void setBossMusicState (bool a_State) {
		if (a_State) {
			setToSpecificSong (bossSong);
		} else {
			setRandomSong ();
		}
	}

	public void setToSpecificSong (AudioClip a_Song) {
		source.clip = a_Song;
		source.Play ();
	}

	/// <summary>
	/// Without songs the music just stops.
	/// </summary>
	public void setRandomSong () {
		setToSpecificSong (songs.Length > 0 ? songs[Random.Range (0, songs.Length)] : null);
	}

	/// <summary>
	/// A sound played over the music, such as the refuel or repair sound.
	/// </summary>
	public void playSingleSound (AudioClip a_Clip) {
		source.PlayOneShot (a_Clip);
	}

	/// <summary>
	/// While dialogue plays the music is turned down to a_Volume (0 to 1) of its level.
	/// </summary>
	public void dialoguePlaying (bool a_Playing, float a_Volume) {
		dialogueVolume = a_Playing ? a_Volume : 1f;
	}

	public void enteredWater () {
		underwater = true;
	}

	public void exitedWater () {
		underwater = false;
	}
}
