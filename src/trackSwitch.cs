/*
 * A clickable switch that cycles through switchStates and turns the arrow to each state's angle.
 * Each state either sets a track on the cart track manager or, when it has an activate object,
 * turns activate on and deactivate off. Clicks and raycast events count only within 5 units.
 */
using UnityEngine;
using UnityEngine.UI;

public class trackSwitch : MonoBehaviour
{
	[System.Serializable]
	public class switchClass
	{
		public int setTrack;
		public float arrowAngle;
		public GameObject activate;
		public GameObject deactivate;
	}

	public switchClass[] switchStates;
	public Transform arrow;
	public cartTrackManager manager;
	
	
	private int curSwitch;
	private float targetAngle;

	void Start ()
	{
		updateSettings();
	}

	
	void Update ()
	{
		arrow.localRotation = Quaternion.Lerp(arrow.localRotation,Quaternion.Euler(0,targetAngle,0),Time.deltaTime * 6);
		
		if (Input.GetMouseButtonDown(0))
		{
			fingerRaycast(Input.mousePosition);
		}
	}


	public void fingerRaycast(Vector2 pos)
	{
		RaycastHit hit;
		Ray ray = cameraManager.Instance.cam.ScreenPointToRay(pos);
		if (Physics.Raycast (ray, out hit) && hit.transform == transform && hit.distance < 5)
		{
			gotHit(1);
		}
	}

	public void doRaycastEvent(float dist)
	{
		if(dist < 5)
		{
			gotHit(1);
		}
	}

	void gotHit(float amount)
	{
		// Switch
		doSwitch();
	}

	void doSwitch()
	{
		// With three states the index runs 0, 1, 2, 0; Start applies state 0.
		curSwitch ++;
		if(curSwitch >= switchStates.Length)
		{
			curSwitch = 0;
		}

		updateSettings();
	}

	void updateSettings()
	{
		if(switchStates[curSwitch].activate == null)
		{
			manager.setTrackSetting(switchStates[curSwitch].setTrack);
		}
		else
		{
			switchStates[curSwitch].activate.SetActive(true);
			// deactivate must be set whenever activate is.
			switchStates[curSwitch].deactivate.SetActive(false);
		}
		
		targetAngle = switchStates[curSwitch].arrowAngle;
	}
	
}
