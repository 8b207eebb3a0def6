/*
 * Cycles one material's color through a list of timed colors, starting one second after each
 * enable; callEvent switches permanently to eventColors, starting from its first entry. Update
 * advances step when counter passes targetTime, then setTargetTime and setColor read that step
 * from whichever list is active.
 */
using System.Collections;
using UnityEngine;

public class materialBlink : MonoBehaviour
{
    [Header("Use on Unlit/Color materials.")]
    public int targetMaterial;
    public blinkColor[] colors;
    public blinkColor[] eventColors;
    public bool randomizeTimes;

    float counter;
    float targetTime;

    Renderer rend;
    bool usedEvent;

    public bool receiveEvents;

    bool canUse;

    int step;


    [System.Serializable]
    public class blinkColor
    {
        public Color color;
        public float time = 0.1f;
    }

    void OnEnable()
    {
        canUse = false;
        StartCoroutine(delayStart());
    }

    /// <summary>
    /// The renderer lookup and first color wait one second after enable, and Update does nothing
    /// until then.
    /// </summary>
    IEnumerator delayStart()
    {
        yield return new WaitForSeconds(1);
        canUse = true;
        rend = GetComponent<Renderer>();
        setTargetTime();
        setColor();
    }


    void Update()
    {
        if (canUse)
        {
            counter += Time.deltaTime;

            if (counter > targetTime)
            {
                step += 1;
                if (!usedEvent)
                {
                    if (step >= colors.Length)
                    {
                        step = 0;
                    }
                }
                else
                {
                    if (step >= eventColors.Length)
                    {
                        step = 0;
                    }
                }
                counter = 0;
                setTargetTime();
                setColor();
            }
        }
    }

    void setTargetTime()
    {
        if (!usedEvent)
        {
            targetTime = colors[step].time;
        }
        else
        {
            targetTime = eventColors[step].time;
        }
        if (randomizeTimes)
        {
            // Float Random.Range picks a time between 0 and twice the entry's time, so the average
            // stays the entry's time.
            targetTime = Random.Range(0, targetTime * 2);
        }
    }

    void setColor()
    {
        // The materials array is read, edited and assigned back so the new color reaches the
        // renderer.
        Material[] curMaterials = rend.materials;
        if (!usedEvent)
        {
            curMaterials[targetMaterial].color = colors[step].color;
        }
        else
        {
            curMaterials[targetMaterial].color = eventColors[step].color;
        }
        rend.materials = curMaterials;
    }

    public void callEvent()
    {
        if (receiveEvents)
        {
            usedEvent = true;
            // With step -1 and counter equal to targetTime, the next Update pushes counter past
            // targetTime, moves step to 0 and shows eventColors[0].
            step = -1;
            counter = targetTime;
        }
    }
}
