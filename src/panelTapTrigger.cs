/*
 * Opens a text panel when the player clicks this object's collider from within 8 units, and
 * enables activateOnClose when receiveCloseEvent is called.
 */
using UnityEngine;

public class panelTapTrigger : MonoBehaviour {

    public string panelTitle = "Title";
    public string panelText = "Text here";
    Camera cam;
    public GameObject activateOnClose;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            checkScreen();
        }
	}

    void checkScreen()
    {
		Camera cam1 = null;
        // Prefers the camera manager's camera and falls back to the object at Player/Main Camera.
        if(MonoBehaviourSingleton<cameraManager>.Instance != null && MonoBehaviourSingleton<cameraManager>.Instance.cam != null )
        {
            cam1 = MonoBehaviourSingleton<cameraManager>.Instance.cam;
        }
        else
        {
            GameObject playerCam = GameObject.Find("Player/Main Camera");
            if (playerCam)
            {
                cam1 = playerCam.GetComponent<Camera>();
            }
        }
        if (cam1 == null)
        {
            Debug.LogError("Panel manager couldn't find camera!");
            return;
        }
        Ray ray = cam1.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray.origin, ray.direction, out hit, 100f))
        {
            // Distance runs from the camera to this object's pivot, not to the hit point, and the
            // hit collider must also be this object's own.
            float dist = Vector3.Distance(ray.origin, transform.position);
            if (dist < 8f && hit.collider == this.gameObject.GetComponent<Collider>())
            {
                doTapEvent();
            }
        }
    }

    void doTapEvent()
    {
        if (activateOnClose)
        {
            // Passes this object as the return target only when there is something to enable
            // afterwards.
            textPanelManager.panel.showPanelTextWithReturn(panelTitle, panelText, this.gameObject);
        }
        else
        {
            textPanelManager.panel.showPanelText(panelTitle, panelText);
        }
    }

    public void receiveCloseEvent()
    {
        if (activateOnClose)
        {
            activateOnClose.SetActive(true);
        }
    }

    public void doRaycastEvent(float dist)
    {
        // Lets another caller supply the distance, with the same 8-unit limit.
        if (dist < 8f)
        {
            doTapEvent();
        }
    }
}
