/*
 * Cycles a Text colour endlessly through the colors array, blending from the previous colour to
 * the next over 1/speed seconds and wrapping to the first; the array needs at least one entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class textAnimateColor : MonoBehaviour {

	public Color[] colors;
	public float speed = 1.0f;
	int step;
	float goTime;
	Text txt;
	Color oldColor;
	// Use this for initialization
	void Start () {
		txt = GetComponent<Text>();
		txt.color = colors[0];
		oldColor = txt.color;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(txt)
		{
			// With speed 2, goTime reaches 1 after 0.5 seconds, and the blend then moves on to the
			// next colour.
			goTime += Time.deltaTime * speed;
			txt.color = Color.Lerp(oldColor, colors[step], goTime);
			if(goTime >= 1.0f)
			{
				oldColor = txt.color;
				step++;
				if(step >= colors.Length)
				{
					step = 0;
				}

				goTime = 0.0f;
			}
		}
	}
}
