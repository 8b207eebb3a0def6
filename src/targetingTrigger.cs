/*
 * Turns short taps in the middle of a touch screen into a target for autoTargeting and keeps that
 * target valid. A tap is raycast from the camera, and the hit point is handed to targetNode, which
 * sweeps for a tagged object and reports it back through setTapTarget. The chosen target is
 * remembered in a list and as primaryTarget. It is dropped when it nears the screen edge, when it
 * is killed, or when it is tapped away while a controller is in use.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This handles targeting for when the player is using auto targeting on mobile or controler.
/// </summary>
public class targetingTrigger : MonoBehaviour {

    public static targetingTrigger trigger;

    public string[] targetTags;

    public autoTargeting targetingScript;
    public playerWeapons pWeapons;
    public Transform node;
    List<Transform> objects;
    internal Transform primaryTarget;
    public Camera cam;

    bool touching;
    float touchCounter;

    /// <summary>
    /// Finger id of the touch that last began in the central region; -100 until one does.
    /// </summary>
    int curTouch = -100;
    Vector2 startPos;
    Vector2 endPos;

    void Start()
    {
        if (!trigger)
        {
            trigger = this;
        }
        objects = new List<Transform>();
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                // A touch counts only if it begins inside the central half of the screen on both
                // axes; on a 1920x1080 screen that is x between 480 and 1440 and y between 270 and
                // 810.
                if (touch.position.y > Screen.height / 4f)
                {
                    if (touch.position.y < Screen.height / 4f * 3f)
                    {
                        if (touch.position.x > Screen.width / 4f)
                        {
                            if (touch.position.x < Screen.width / 4f * 3f)
                            {
                                if (touch.phase == TouchPhase.Began)
                                {
                                    touching = true;
                                    touchCounter = 0;
                                    startPos = touch.position;
                                    curTouch = touch.fingerId;
                                }
                            }
                        }
                    }
                }

                if (touch.phase == TouchPhase.Ended)
                {
                    // A tap must end within 0.125 seconds of unscaled time, less than 10 pixels
                    // from where it began, still inside the central region, and with the same
                    // finger id.
                    if (touchCounter < 0.125f)
                    {
                        endPos = touch.position;
                        float dist = Vector2.Distance(startPos, endPos);
                        if (dist < 10)
                        {
                            if (touch.position.y > Screen.height / 4f)
                            {
                                if (touch.position.y < Screen.height / 4f * 3f)
                                {
                                    if (touch.position.x > Screen.width / 4f)
                                    {
                                        if (touch.position.x < Screen.width / 4f * 3f)
                                        {
                                            if (touch.fingerId == curTouch)
                                            {
                                                fingerRaycast(touch.position);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Any ending touch stops the timer, and setting it to 1 makes a later end
                    // without a new begin fail the 0.125 second check.
                    touching = false;
                    touchCounter = 1;
                }
            }

        }

        if (touching)
        {
            touchCounter += Time.unscaledDeltaTime;

        }

        if (primaryTarget)
        {
            checkOnScreenPosition();
        }

    }

    void checkOnScreenPosition()
    {
        Vector3 locPos = cam.WorldToScreenPoint(primaryTarget.position);
        float onScreenX = locPos.x / Screen.width;
        float onScreenZ = locPos.y / Screen.height;
        // The target is dropped once it enters the outer tenth of the screen on any side; on a
        // screen 1920 pixels wide that is x below 192 or above 1728.
        if (onScreenX < 0.1f || onScreenX > 0.9f || onScreenZ < 0.1f || onScreenZ > 0.9f)
        {
            primaryTarget = null;
            targetingScript.setTarget(null);
        }
    }

    public void fingerRaycast(Vector2 pos)
    {
        // With a controller, a tap while a target is held clears that target instead of searching.
        if (primaryTarget && playerControls.player.GetComponent<playerControls>().usingController)
        {
            primaryTarget = null;
            targetingScript.setTarget(null);
            return;
        }

        Ray ray = cam.ScreenPointToRay(pos);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            targetNode.node.checkForTarget(hit.point);
        }
        else
        {
            // On a miss, the search aims at a point 60 units along the parent's forward direction.
            targetNode.node.checkForTarget(transform.position + transform.parent.forward * 60);

        }
    }

    public void setTapTarget(Transform other)
    {
        bool objectFound = false;
        // Destroyed entries are removed and the index stepped back, clamped at zero; the tapped
        // transform is added only if it is not already listed.
        for (int x = 0; x < objects.Count; x++)
        {
            if (objects[x])
            {
                if (objects[x].transform == other)
                {
                    objectFound = true;
                }
            }
            else
            {
                objects.Remove(objects[x]);
                x--;
                if (x < 0)
                {
                    x = 0;
                }
            }
        }
        if (!objectFound)
        {
            objects.Add(other);
        }
        primaryTarget = other;
        targetingScript.setTarget(primaryTarget);
    }

    void targetRaycast()
    {
        RaycastHit hit;
        bool isTarget = false;

        // Casts along this object's backward direction; a hit whose tag is in targetTags is added
        // to the list, and a new target is chosen only when no primary target exists.
        if (Physics.Raycast(transform.position, -transform.forward, out hit))
        {
            Debug.Log(hit.collider.tag);
            for (int x = 0; x < targetTags.Length; x++)
            {
                if (hit.transform.tag == targetTags[x])
                {
                    isTarget = true;
                }
            }
        }

        if (isTarget)
        {
            bool objectFound = false;
            for (int x = 0; x < objects.Count; x++)
            {
                if (objects[x])
                {
                    if (objects[x].transform == hit.transform)
                    {
                        objectFound = true;
                    }
                }
                else
                {
                    objects.Remove(objects[x]);
                }
            }
            if (!objectFound)
            {
                objects.Add(hit.transform);
            }
            if (!primaryTarget)
            {
                setNewTarget();
            }


        }
    }

    void checkForVisible()
    {
        if (pWeapons.targetVisible())
        {
            return;
        }
        // Drops the target when pWeapons reports it not visible; targetingScript is not told here.
        primaryTarget = null;
    }

    void setNewTarget()
    {
        primaryTarget = null;
        Transform foundTarget = primaryTarget;
        if (objects.Count > 0)
        {
            float distance = 1000;
            for (int x = 0; x < objects.Count; x++)
            {
                if (objects[x])
                {
                    float newDistance = Vector3.Distance(transform.position, objects[x].transform.position);
                    // Picks the nearest listed object closer than 1000 units that pWeapons reports
                    // visible; if none qualifies the target becomes null, and targetingScript is
                    // told either way.
                    if ((newDistance < distance) && (pWeapons.checkObjectVisibility(objects[x])))
                    {
                        distance = newDistance;
                        foundTarget = objects[x];
                    }
                }
            }
            if (foundTarget)
            {
                primaryTarget = foundTarget;
            }
            else
            {
                primaryTarget = null;
            }
        }
        else
        {
            primaryTarget = null;
        }
        targetingScript.setTarget(primaryTarget);
    }

    public void killedEnemy(Transform other)
    {
        // Only the current target is cleared; a killed object elsewhere in the list stays there.
        if (other == primaryTarget)
        {
            primaryTarget = null;
            targetingScript.setTarget(primaryTarget);
        }
    }
}
