/*
 * Shows unlocked items one category per page in a fixed set of UI boxes, with a detail panel for
 * the selected box and arrows for paging. curPage indexes categories. Each refresh clears the
 * selection, refills the boxes from save data, shows the first box's details and updates the
 * arrows and page label. For keyboard or controller play, a button to focus is queued and selected
 * after a short unscaled delay in Update, which also reads page shortcuts from Rewired player 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class itemManager : MonoBehaviour {

    [System.Serializable]
    public class item
    {
        public string name;
        public string shortName;
        public string description;
        public GameObject model;
        public string categoryId;
        public string itemId;
        public string[] states;
    }

    [System.Serializable]
    public class box
    {
        public Text title;
        public Image[] lines;
        public GameObject boxObject;
        public Button button;
        public Vector3 modelPos;

        /// <summary>
        /// Set by refreshBoxes; null for an empty box.
        /// </summary>
        internal item currentItem;
    }

    [System.Serializable]
    public class category
    {
        public string name;
        public string categoryId;
        /// <summary>
        /// How many boxes this page shows; refreshBoxes relies on it not exceeding boxes.Length.
        /// </summary>
        public int boxLimit;
    }

    public item[] items;
    public box[] boxes;
    public category[] categories;

    public Text categoryTitle;
    public Text panelTitle;
    public Text panelDescription;
    public Text panelStateText;
    public Text pageText;

    public GameObject leftArrow;
    public GameObject rightArrow;

    public Color selectedColor;

    public Button rightArrowButton;
    public Button leftArrowButton;

    public Button firstSlotButton;

    /// <summary>
    /// Index into categories; starts at 0.
    /// </summary>
    int curPage;

    Button targetButton;

    bool checkSelection;
    float checkCounter;

    void OnEnable()
    {
        // Rebuilds the page each time the menu is shown, staying on the last page viewed.
        refreshPage();
    }

    void refreshPage()
    {
        clearSelection();
        refreshBoxes();
        selectedBox(0);
        refreshArrows();
    }

    public void pageLeft()
    {
        

        // Callers keep curPage within 0..categories.Length-1: the Update shortcuts check it, and
        // the arrows are hidden at the ends.
        curPage--;
        refreshPage();
    }

    public void pageRight()
    {
        
        curPage++;
        refreshPage();
    }

    void refreshArrows()
    {
        // On the first page the left arrow is hidden; if a controller had it focused, focus moves
        // to the right arrow so it does not stay on a hidden button.
        if (curPage == 0)
        {
            if (controllerTypeManager.usingController)
            {
                if (EventSystem.current.currentSelectedGameObject == leftArrowButton.gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                    rightArrowButton.Select();
                }
            }
            leftArrow.SetActive(false);
        }
        else
            leftArrow.SetActive(true);

        if (curPage >= categories.Length - 1)
        {
            if (controllerTypeManager.usingController)
            {
                if (EventSystem.current.currentSelectedGameObject == rightArrowButton.gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                    leftArrowButton.Select();
                }
            }
            rightArrow.SetActive(false);
        }
        
        else
            rightArrow.SetActive(true);

        // E.g. the second of five categories shows "Page 2/5".
        pageText.text = "Page " + (curPage + 1) + "/" + categories.Length;

        categoryTitle.text = categories[curPage].name;

    }

    void refreshBoxes()
    {
        //clear
        for (int l = 0; l < items.Length; l++)
        {
            items[l].model.SetActive(false);
        }

        for (int e = 0; e < boxes.Length; e++)
        {
            boxes[e].title.text = string.Empty;
            boxes[e].currentItem = null;
            
            //adjust limit
            if (e <= categories[curPage].boxLimit - 1)
                boxes[e].boxObject.SetActive(true);
            else
                boxes[e].boxObject.SetActive(false);
        }

        int curBox = 0;

        for (int i = 0; i < items.Length; i++)
        {
            // An item shows only if its saved value is above zero, filled in items order.
            if (items[i].categoryId == categories[curPage].categoryId &&
                saveManager.GetInt(items[i].itemId) > 0)
            {
                boxes[curBox].currentItem = items[i];
                boxes[curBox].title.text = boxes[curBox].currentItem.shortName;

                boxes[curBox].currentItem.model.transform.localPosition = boxes[curBox].modelPos;

                boxes[curBox].currentItem.model.SetActive(true);

                curBox++;
            }

            // Ends the scan once the page is full by pushing i past the end.
            if (curBox >= categories[curPage].boxLimit)
                i = items.Length;
        }

        // Runs after the refill, once the active boxes are known.
        checkForSelection();


    }

    public void selectedBox(int num)
    {
        if (sfxManager.sfx)
            sfxManager.sfx.PlayOneShotName("uiSelect");

        clearSelection();

        // An empty box leaves the panel blank after clearSelection.
        if (boxes[num].currentItem != null)
        {
            for (int i = 0; i < boxes[num].lines.Length; i++)
            {
                boxes[num].lines[i].color = selectedColor;
            }

            panelTitle.text = boxes[num].currentItem.name;
            panelDescription.text = boxes[num].currentItem.description;

            // Saved value n selects states[n-1]; e.g. 2 adds states[1] below the description, and
            // values past the array add nothing.
            int saveNum = saveManager.GetInt(boxes[num].currentItem.itemId) - 1;


            if (saveNum >= 0 && saveNum < boxes[num].currentItem.states.Length)
            {
                panelDescription.text += "\n\n" + boxes[num].currentItem.states[saveNum];
            }
            


        }


    }

    void clearSelection()
    {
        for (int i = 0; i < boxes.Length; i++)
        {
            for (int j = 0; j < boxes[i].lines.Length; j++)
            {
                boxes[i].lines[j].color = Color.white;

            }
        }

        panelTitle.text = string.Empty;
        panelDescription.text = string.Empty;
        panelStateText.text = string.Empty;


    }

    void Update()
    {

        if (checkSelection)
        {
            // Unscaled time lets the queued selection still happen while timeScale is 0.
            checkCounter += Time.unscaledDeltaTime;

            if (checkCounter > 0.1f)
            {
                applySelect();
            }
        }

        if (Rewired.ReInput.isReady)
        {
            Rewired.Player player = Rewired.ReInput.players.GetPlayer(0);

            // With else-if, at most one page turn happens per frame. The arrow is selected before
            // paging so refreshArrows can hand focus over on reaching an end.
            if (player.GetButtonDown("PageLeft"))
            {
                if (curPage > 0)
                {
                    leftArrowButton.Select();
                    pageLeft();
                }
            }

            else if (player.GetButtonDown("PageRight"))
            {
                if (curPage < categories.Length - 1)
                {
                    rightArrowButton.Select();
                    pageRight();
                }
            }
        }

    }

    void checkForSelection()
    {
        //LIMITING TO KB/CONTROLLER ONLY
        if (mouseManager.manager)
        {
            // With the mouse shown, no button is auto-selected and any pending selection is
            // cancelled.
            if (mouseManager.manager.showingMouse)
            {
                checkSelection = false;
                return;
            }
        }

        // Priority is the first box, then the right arrow, then the left arrow, whichever is
        // active.
        if (boxes[0].boxObject.activeInHierarchy)
        {
            doSelect(boxes[0].button);
        }


        else if (rightArrow.activeInHierarchy)
        {
            doSelect(rightArrowButton);
        }

        else if (leftArrow.activeInHierarchy)
        {
            doSelect(leftArrowButton);
        }



    }

    void doSelect(Button btn)
    {
        // Only queues the button; applySelect in Update selects it once more than 0.1 seconds have
        // passed.
        targetButton = btn;
        checkSelection = true;
        checkCounter = 0;

    }

    void applySelect()
    {
        targetButton.Select();

        targetButton = null;

        checkSelection = false;
        checkCounter = 0;

    }



}
