/*
 * Slides a chunks counter panel between its show and hide heights and refreshes the text whenever
 * the shared chunks count changes, with bar as the static access point.
 */
using UnityEngine;
using UnityEngine.UI;

public class chunksSidebar : MonoBehaviour {
	public static chunksSidebar bar;

	public Text chunksText;

	float yPos;
	RectTransform rect;

	public float showPos = -200f;
	public float iphoneXPos = -10f;
	public float hidePos = -500f;

	void Awake(){
		bar = this;
		rect = this.GetComponent<RectTransform> ();
		if (isIphoneX ()) {
			showPos = iphoneXPos;
		}
		hideChunksBar ();
	}

	/// <summary>
	/// Treats a width/height ratio of 19.5:9, rounded to one decimal, as the tall-screen case; for
	/// example, 2436x1125 gives 19.488, which rounds to 19.5.
	/// </summary>
	bool isIphoneX(){
		float ratio = (float)Screen.width / (float)Screen.height * 9;
		ratio = Mathf.Round (ratio * 10) / 10;
		return ratio == 19.5f;
	}

	int lastChunks = -1;
	void Update(){
		// Unscaled time keeps the slide running even when the time scale is 0.
		rect.localPosition = Vector3.Lerp (rect.localPosition, new Vector3 (rect.localPosition.x, yPos, 0f), Time.unscaledDeltaTime * 8f);
		if (lastChunks != chunksManager.chunks) {
			lastChunks = chunksManager.chunks;
			chunksText.text = "Your Chunks:\n" + lastChunks + " ";
		}
	}

	public void showChunksBar(){
		yPos = showPos;
	}
	public void hideChunksBar(){
		yPos = hidePos;
	}
}
