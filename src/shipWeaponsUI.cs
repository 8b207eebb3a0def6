using UnityEngine;
using UnityEngine.UI;

public class shipWeaponsUI : MonoBehaviour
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
        public string shortDescription;
        public string longDescription;

        public Text titleText;
        public Text descriptionText;
        public Image icon;

        public GameObject button;

        public GameObject panelModel; //model specific to category
        public upgrade[] upgrades; //array of upgrades in the category

        public string unlockPref;
    }

    public category[] categories;

    public Text description;
    public Text[] upgradeSlots;

    // Use this for initialization
    void Start()
    {
        updatePanel(0, false);

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void pressedButton(int num)
    {
        updatePanel(num, true);
    }

    public void updatePanel(int num, bool useSound)
    {
        if (useSound == true)
        {
            sfxManager.sfx.PlayOneShotName("uiSelect"); //play select sound
        }

        // An empty unlockPref means the weapon is always available.
        int unlocked = saveManager.GetInt(categories[num].unlockPref); //check if the current button is unlocked

        // Choosing a locked weapon changes nothing, so the current selection stays as it was.
        if (unlocked == 0 && categories[num].unlockPref != string.Empty) //if not, don't let players choose this button
        {
            return;
        }

        for (int i = 0; i < categories.Length; i++)
        {
            categories[i].panelModel.SetActive(false);

            unlocked = saveManager.GetInt(categories[i].unlockPref);

            // Locked weapons are hidden from the list entirely instead of being shown greyed out.
            if (unlocked > 0 || categories[i].unlockPref == string.Empty) //update buttons
            {
                categories[i].titleText.text = categories[i].name;
                categories[i].titleText.color = Color.white;
                categories[i].descriptionText.text = categories[i].shortDescription;
                categories[i].icon.enabled = true;
                categories[i].icon.color = Color.white;
                categories[i].button.SetActive(true);
            }
            else //button is not unlocked, remove from list
            {
                categories[i].button.SetActive(false);
            }
        }

        // The selected weapon's title and icon are tinted blue; the loop above reset every other
        // one to white.
        categories[num].titleText.color = new Vector4(0.0f, 0.5f, 1.0f, 1.0f);
        description.text = categories[num].longDescription;
        categories[num].panelModel.SetActive(true);
        categories[num].icon.color = new Vector4(0.0f, 0.5f, 1.0f, 1.0f);
        updateUpgrades(num);
    }

    void updateUpgrades(int num)
    {
        string[] levels = new string[] { " I", " II", " III", " IV", " V" };

        for (int i = 0; i < upgradeSlots.Length; i++)
        {

            // Extra UI slots are blanked out.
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
