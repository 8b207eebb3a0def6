/*
 * Writes the prefix plus the current chunk total into the Text on this object each time it is
 * enabled; the text does not refresh while the object stays enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class chunksText : MonoBehaviour {
	
	private int lastChunks;
	private Text chunksTxt;
	
	public string prefix = "Your Chunks: ";
	
	// Use this for initialization
	void OnEnable() {
		this.chunksTxt = this.GetComponent<Text>();
		if (this.chunksTxt) {
			this.lastChunks = chunksManager.chunks;
			this.chunksTxt.text = this.prefix + this.lastChunks;
		}
	}
}
