/*
 * Once at Start, scales a UI element's x and/or y position by how far the screen's aspect ratio is
 * from 16:9.
 */
using UnityEngine;

public class uiMover : MonoBehaviour{

    public bool useVertical;

    public bool inverseRatio;

    public bool useHorizontal = true;

    public bool useLocal = true;


	void Start () {

        RectTransform myTrans = GetComponent<RectTransform>();

        if (myTrans) {

            float newX = 0;
            float newZ = 0;

            float ratio = 1;

            if (!inverseRatio) {
                // 0.5625 is 9/16, so a 16:9 screen gives a ratio of 1. A 2560x1080 screen gives
                // about 1.33, which moves x = 300 to about 400; the inverse branch gives 0.75 on
                // that screen.
                ratio = 0.5625f * ((Screen.width * 1f / Screen.height * 1f));
            } else {
                ratio = 1.7777778f * ((Screen.height * 1f / Screen.width * 1f));
            }

            // Reads and writes the space chosen by useLocal, so only one of the two positions is
            // scaled.
            if (useLocal) {
                newX = myTrans.localPosition.x;
                newZ = myTrans.localPosition.y;
            } else {
                newX = myTrans.position.x;
                newZ = myTrans.position.y;
            }
            if (useHorizontal) {
                newX *= ratio;
            }

            if (useVertical) {
                newZ *= ratio;
            }

            if (useLocal) {
                myTrans.localPosition = new Vector3(newX,newZ,myTrans.position.z);
            } else {
                myTrans.position = new Vector3(newX, newZ, myTrans.position.z);
            }


        }

	}

}
