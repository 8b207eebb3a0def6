using UnityEngine;
using UnityEngine.UI;

public class shipUIManager : MonoBehaviour
{

    [System.Serializable]
    public class upgrade
    {
        public string upgradeName;
        public string upgradePref;
        public int upgradeLimit = 5;
    }

    [System.Serializable]
    public class category
    {
        public string name; //name of category
        public string description; //description of category

        public GameObject panelModel; //model specific to category
        public RectTransform button; //button to select category
        public GameObject line; //underline
        public upgrade[] upgrades; //array of upgrades in the category

        internal bool active;
        internal float lineScale;
    }

    public category[] categories;
    public Text panelTitle; //category name
    public Text description; //full category description
    public Text[] upgradeSlots;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < categories.Length; i++)
        {
            // Saves the underline's full width set in the editor; the active line grows back to it
            // and inactive lines shrink to zero width.
            categories[i].lineScale = categories[i].line.transform.localScale.x; //get orig line size on startup
        }
    }

    void OnEnable()
    {
        // Each time the panel opens, the first category is reset as selected, with no sound.
        pressedCategory(0, false);
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < categories.Length; i++) //update category & upgrade size based on active & upgrade prefs current status
        {
            if (categories[i].active)
            {
                // Selected buttons ease to 1.1 and the others to 0.8, at a rate of 14 per second.
                categories[i].button.localScale = Vector3.Lerp(categories[i].button.localScale, new Vector3(1.1f, 1.1f, 1.0f), Time.deltaTime * 14.0f);
                categories[i].line.transform.localScale = Vector3.Lerp(categories[i].line.transform.localScale, new Vector3(categories[i].lineScale, 0.015f, 1.0f), Time.deltaTime * 14.0f);
            }
            else
            {
                categories[i].button.localScale = Vector3.Lerp(categories[i].button.localScale, new Vector3(0.8f, 0.8f, 1.0f), Time.deltaTime * 14.0f);
                categories[i].line.transform.localScale = Vector3.Lerp(categories[i].line.transform.localScale, new Vector3(0.0f, 0.015f, 1.0f), Time.deltaTime * 14.0f);
            }
        }
    }

    public void pressedButton(int num) //click on ship interface category
    {
        pressedCategory(num, true);
    }

    public void pressedCategory(int num, bool useSound) //show panels
    {
        for (int i = 0; i < categories.Length; i++) //cycle through categories
        {
            // Exactly one category is marked active; num must be a valid index.
            categories[i].active = (num == i);
            categories[i].line.SetActive(num == i);
            categories[i].panelModel.SetActive(num == i);
        }

        //update ui transforms
        panelTitle.text = categories[num].name;
        description.text = categories[num].description;

        updateUpgrades(num);

        if (useSound == true)
        {
            sfxManager.sfx.PlayOneShotName("uiSelect"); //play select sound
        }
    }

    void updateUpgrades(int num)
    {
        // Level names cover saved amounts 1 to 5; a saved value above 5 would index past the end.
        string[] levels = new string[] { " I", " II", " III", " IV", " V" };

        // Slots past the category's upgrade count are blanked; if there are more upgrades than
        // slots, the extra ones are not shown.
        for (int i = 0; i < upgradeSlots.Length; i++)
        {

            if (i < categories[num].upgrades.Length) //if this ui updates a filled upgrade slot
            {
                upgradeSlots[i].text = categories[num].upgrades[i].upgradeName; //set name

                int amount = saveManager.GetInt(categories[num].upgrades[i].upgradePref); //get amount of upgrade

                if (amount > 0)
                {
                    upgradeSlots[i].color = Color.white;
                    upgradeSlots[i].text += levels[amount - 1];
                    
                }
                else
                {
                    // Upgrades that are not owned stay listed but at quarter alpha.
                    upgradeSlots[i].color = new Vector4(1.0f, 1.0f, 1.0f, 0.25f); //dull out upgrade slot
                }
            }
            else //blank out remaining slots
            {
                upgradeSlots[i].text = string.Empty;
            }
        }
    }
}
