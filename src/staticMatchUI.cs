/*
 * Lets other scripts find RectTransforms by string id through a static reference set in Awake.
 */
using UnityEngine;

public class staticMatchUI : MonoBehaviour
{
    [System.Serializable]
    public class masterUI
    {
        public string id;
        public RectTransform rect;
    }

    public masterUI[] uiRects;
    public static staticMatchUI ui;

    void Awake()
    {
        ui = this;
    }

    /// <summary>
    /// Returns the rect of the first entry whose id matches exactly, or null when none does.
    /// </summary>
    public RectTransform getMatchingUI(string id)
    {
        for (int i = 0; i < uiRects.Length; i++)
        {
            if ( id == uiRects[i].id )
            {
                return uiRects[i].rect;
            }
        }
        return null;
    }
}
