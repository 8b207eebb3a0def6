/*
 * A drag slider whose diamond moves between local x values of -90 and 90. value is (x + 90) / 180,
 * so x = 0 gives 0.5 and a bar width of 90. Dragging, setSliderValue and the step methods all feed
 * this mapping and notify optionsManager.
 */
using UnityEngine;

public class sliderManager : MonoBehaviour {

	public RectTransform bar;
	public RectTransform diamond;

	private bool pressing;
	public float value = 1f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		if(pressing)
		{
			// The diamond eases toward the mouse x in world space, then is clamped in local space
			// with y forced to 0.
			diamond.position = Vector3.Lerp(diamond.position,new Vector3(Input.mousePosition.x,0,0),Time.unscaledDeltaTime*8);
			diamond.localPosition = new Vector2(Mathf.Clamp(diamond.localPosition.x,-90,90),0);
			optionsManager.options.updatingValues();
		}

		value = Mathf.Clamp((diamond.localPosition.x+90)/180,0,1);
		bar.sizeDelta = new Vector2(diamond.localPosition.x+90,bar.sizeDelta.y);
	}


	public void buttonState(bool state)
	{
		pressing = state;
		if(!pressing)
		{
			optionsManager.options.endUpdatingValue();
		}
	}


	public void setSliderValue(float v)
	{
		// The inverse mapping: v = 0.25 gives x = 45 - 90 = -45.
		diamond.localPosition = new Vector2(Mathf.Clamp((v*180)-90,-90,90),0);
		value = Mathf.Clamp((diamond.localPosition.x+90)/180,0,1);
	}
	
	public void increaseValue()
	{
		// The step is 0.66 per second of unscaled time, so holding it moves across the full range
		// in about 1.5 seconds.
		value+=Time.unscaledDeltaTime*0.66f;
		setSliderValue(value);
		optionsManager.options.updatingValues();
	}
	
	public void decreaseValue()
	{
		value-=Time.unscaledDeltaTime*0.66f;
		setSliderValue(value);
		optionsManager.options.updatingValues();
	}

}
