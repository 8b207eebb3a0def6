/*
 * Plays a sprite flipbook on an Image when the selectable is chosen: forward through every sprite,
 * back to the first, then it snaps to sprite 0. The field c is the frame cursor shared by the
 * forward and backward coroutines. curEnum tracks the running one, so each starter stops it before
 * launching another. Pointer and deselect events do nothing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class uiSelectAnimation : MonoBehaviour,ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler{
	public Image image;
	public Sprite[] sprites;


	Button button;

	public float framesPerSecond = 16;

	bool animating = false;

	public bool updateIconOnStart = true;

	// Use this for initialization
	void Start () {
		button = GetComponent<Button> ();
		// Needs an assigned image and at least one sprite.
		if (updateIconOnStart) {
			image.sprite = sprites [0];
		}

	}




	public void OnPointerEnter(PointerEventData data){

	}

	public void OnPointerExit(PointerEventData data){

	}


	public void OnSelect(BaseEventData data){
        StartCoroutine(doForwardReset());
			
	}

	public void OnDeselect(BaseEventData data){
	}

	void startForward(){
		if (curEnum != null) {
            StopCoroutine(curEnum);
			}

		curEnum = forwardAnimation ();

		StartCoroutine (curEnum);

	}

	void startBackward(){
		if (curEnum != null) {
			StopCoroutine (curEnum);
		}

		curEnum = backwardAnimation ();

        StartCoroutine (curEnum);

    }

    IEnumerator curEnum;

	int c = 0;

	/// <summary>
	/// Leaves c at sprites.Length, and the backward pass clamps it back to the last index. The wait
	/// is a float division, so 16 frames per second waits 0.0625 s per sprite.
	/// </summary>
	IEnumerator forwardAnimation(){

		c = Mathf.Clamp (c, 0, sprites.Length - 1);

		while (c < sprites.Length) {
			image.sprite = sprites [c];
			c++;

			yield return new WaitForSeconds (1 / framesPerSecond);
		}

		yield return new WaitForEndOfFrame ();
	}

	IEnumerator backwardAnimation(){

		c = Mathf.Clamp (c, 0, sprites.Length - 1);

		while (c >= 0) {
			image.sprite = sprites [c];
			c--;

			yield return new WaitForSeconds (1 / framesPerSecond);
		}

        yield return new WaitForEndOfFrame ();
    }

    /// <summary>
    /// Each half lasts sprites.Length / framesPerSecond seconds; 8 sprites at 16 fps give 0.5 s
    /// forward and 0.5 s back. After that the running coroutine is stopped and the image reset.
    /// </summary>
    IEnumerator doForwardReset() {

        c = 0;

        if (curEnum != null) {
            StopCoroutine(curEnum);
        }

        curEnum = forwardAnimation();

        StartCoroutine(curEnum);

        yield return new WaitForSeconds(sprites.Length / framesPerSecond);

        StopCoroutine(curEnum);

        curEnum = backwardAnimation();
        StartCoroutine(curEnum);

        yield return new WaitForSeconds(sprites.Length / framesPerSecond);

        StopCoroutine(curEnum);

        resetImage();

    }

    void resetImage() {
        c = 0;
        image.sprite = sprites [0];
    }
}
