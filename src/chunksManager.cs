/*
 * Keeps the static chunks count in step with the save: it is loaded on enable and written back on
 * any frame where it has changed.
 */
using UnityEngine;

public class chunksManager : MonoBehaviour {
	public static int chunks = 0;

	void OnEnable(){
		chunks = saveManager.GetInt ("chunks");
	}

	int lastChunks = -1;
	void Update(){
		if (lastChunks != chunks) {
			lastChunks = chunks;
			saveChunks ();
		}
	}

	void saveChunks(){
		saveManager.SetInt ("chunks", chunks);
	}
}
