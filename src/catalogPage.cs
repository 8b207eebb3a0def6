using System.Collections.Generic;
using System.Xml.Serialization;
using Rewired;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;


public class catalogPage : MonoBehaviour
{
    /// <summary>
    /// The singleton instance of this catalog.  Only one should exist at a time
    /// </summary>
    public static catalogPage catalog;

    /// <summary>
    /// These are the text components that make up the info box on the right side of the 
    /// photo catalog UI
    /// </summary>
    public Text scanTitle, scanSpecies, scanRarity, scanType, scanValue, suggestedUse;

    /// <summary>
    /// This is the object that the scanned renderer texture will be drawn to.  It's assumed that this scales depending on the 
    /// size of the scanned gameobject that it renders
    /// </summary>
    public RawImage scanImage;

    /// <summary>
    /// Arrowshape images representing the direction of paging
    /// </summary>
    public GameObject leftArrow, rightArrow;

    /// <summary>
    /// Clickable buttons over the visible arrows for the UI
    /// </summary>
    public Button leftArrowButton, rightArrowButton;

    /// <summary>
    /// The first of the 8 scan buttons
    /// </summary>
    public Button firstSlotButton;

    /// <summary>
    /// Special class for associating a data-scan type to an icon image 
    /// representing the type to users.
    /// </summary>
    [System.Serializable]
    public class scanIcon
    {
        public Sprite icon;
        public string type = string.Empty;
    }
    /// <summary>
    /// The array of scanIcon classes that associate an icon to a data-scan type
    /// </summary>
    public scanIcon[] icons;

    /// <summary>
    /// The visible text representing the current page number
    /// </summary>
    public Text pageText;

    /// <summary>
    /// These are the buttons representing a slot for each scan.  Can only contain 8 at a time.
    /// </summary>
    public scanCard[] scanCards;

    /// <summary>
    /// The current page of 8 cards to view
    /// </summary>
    int currentPage = 0;

    /// <summary>
    /// The data for scanned objects
    /// </summary>
    public static scanInfo[] savedScans;

    /// <summary>
    /// The basic type system of the game that saves data about all scanned entities so far in the game
    /// </summary>
    [System.Serializable]
    public class scanInfo : IUnitySerializable
    {
        /// <summary>
        /// The name of the object scanned
        /// </summary>
        public string name;

        /// <summary>
        /// The species type of the scanned entity
        /// </summary>
        public string species;

        /// <summary>
        /// The scan type of the data object currently inside the scanner for the object
        /// </summary>
        public string dataType;

        /// <summary>
        /// The usecase of this data scanner for the associated species and type
        /// </summary>
        public string use;

        /// <summary>
        /// A base object value in credits-like currency how much the type is worth at a base level at this 
        /// point in the story for the usecase
        /// </summary>
        public int value;

        /// <summary>
        /// Whether or not the data in this scan was rare and cannot be replicated by general means.
        /// </summary>
        public bool rare;

        /// <summary>
        /// The gameobject prefab name for this particular scan object
        /// </summary>
        public string prefabName;

        /// <summary>
        /// Stored data about the positional state of the object when it was scanned
        /// </summary>
        public byte[] visualData;

        /// <summary>
        /// The scene lighting at the time the object was scanned
        /// </summary>
        public EnvironmentLighting lighting;

        /// <summary>
        /// Which attempt at resolving the prefab pathway is in use
        /// </summary>
        public int attempt;

        /// <summary>
        /// Constructor for existing scan objects
        /// </summary>
        public scanInfo()
        {
             
        }

        /// <summary>
        /// Popuates this scanInfo's prefab name by disecting the original object's prefab name 
        /// into an exact replication
        /// </summary>
        /// <param name="go">The GameObject scanned whose pathway we can use to replicate the prefab properly</param>
        public void populatePrefabNameFromGameobject( GameObject go )
        {
            //reset
            prefabName = string.Empty;

            Transform currentTransform = go.transform;

            // Walks from the scanned object up to the scene root, prepending each name, so the
            // result reads root first and ends with the scanned object, e.g. "Level/Props/Crate/".
            do
            {
                string nameToAdd = currentTransform.gameObject.name;

                // Unity appends "(Clone)" to instantiated objects; stripping it from that point on
                // lets the name match the prefab it came from, so "Crate(Clone)" becomes "Crate".
                if (nameToAdd.Contains("(Clone"))
                {
                    int findIndex = nameToAdd.IndexOf("(Clone");
                    nameToAdd = nameToAdd.Remove(findIndex, nameToAdd.Length - findIndex);
                }

                // Each name keeps a trailing slash, so the finished path always ends in "/";
                // readers split with RemoveEmptyEntries to drop the empty tail.
                prefabName = prefabName.Insert(0, nameToAdd + "/");
                currentTransform = currentTransform.parent;

            } while (currentTransform != null);

        }

        /// <summary>
        /// Serialize this data class into binary format
        /// </summary>
        public void Serialize(UnitySerializer a_UnitySerializer)
        {

            // The field order here is the binary layout and must stay identical to the read order
            // in Deserialize, or every later field is misread.
            a_UnitySerializer.Serialize(name);//name
            a_UnitySerializer.Serialize(species);//species
            a_UnitySerializer.Serialize(dataType);//data type
            a_UnitySerializer.Serialize(use);//use
            a_UnitySerializer.Serialize(value);//value
            a_UnitySerializer.Serialize(rare);//rare
            a_UnitySerializer.Serialize(prefabName);//prefab
            a_UnitySerializer.Serialize(visualData);//positional data

            // A scan saved without lighting gets the lighting of whatever scene is loaded at save
            // time, not the scene it was scanned in.
            if (lighting == null)
            {
                Debug.LogError("Lighting is null! Setting it now.");
                lighting = GetCurrentSceneLightingData();
            }
            lighting.Serialize(a_UnitySerializer);//lighting
            a_UnitySerializer.Serialize(attempt);//attempt
        }

        /// <summary>
        /// Deserialize this scanInfo structure
        /// </summary>
        public void Deserialize(UnitySerializer a_UnitySerializer)
        {
            // A failure part way through leaves the fields already read set and the rest at their
            // defaults; the error is only logged, so the caller receives a partly filled scan.
            try
            {
                name = a_UnitySerializer.DeserializeString();
                species = a_UnitySerializer.DeserializeString();
                dataType = a_UnitySerializer.DeserializeString();
                use = a_UnitySerializer.DeserializeString();
                value = a_UnitySerializer.DeserializeInt();
                rare = a_UnitySerializer.DeserializeBool();
                prefabName = a_UnitySerializer.DeserializeString();
                visualData = a_UnitySerializer.DeserializeByteArray();
                // Lighting is always replaced with a fresh object before reading, so a stale value
                // from an earlier read is never kept.
                lighting = new EnvironmentLighting();
                lighting.Deserialize(a_UnitySerializer);
                attempt = a_UnitySerializer.DeserializeInt();

            }
            catch (System.Exception deserializationException)
            {
                Debug.LogError("Exception deserializing scanInfo [" + deserializationException + "].");
            }
        }

        /// <summary>
        /// Capture the current scene's ambient lighting settings
        /// </summary>
        private EnvironmentLighting GetCurrentSceneLightingData()
        {
            return new EnvironmentLighting()
            {
                ambientMode = RenderSettings.ambientMode,
                ambientIntensity = RenderSettings.ambientIntensity,
                ambientLightColor = RenderSettings.ambientLight,
                ambientGroundColor = RenderSettings.ambientGroundColor,
                ambientEquatorColor = RenderSettings.ambientEquatorColor,
                ambientSkyColor = RenderSettings.ambientSkyColor
            };
        }

        /// <summary>
        /// Stored ambient lighting settings of the scene where a scan was taken
        /// </summary>
        [System.Serializable]
        public class EnvironmentLighting : IUnitySerializable
        {
            /// <summary>
            /// Colours are stored as separate bytes rather than as Color fields so that plain field
            /// serialization can handle them; the Color properties below convert to and from these
            /// bytes.
            /// </summary>
            public AmbientMode ambientMode;
            public float ambientIntensity;

            public byte ambientLightR;
            public byte ambientLightG;
            public byte ambientLightB;
            public byte ambientLightA;

            public byte ambientEquatorColorR;
            public byte ambientEquatorColorG;
            public byte ambientEquatorColorB;
            public byte ambientEquatorColorA;

            public byte ambientGroundColorR;
            public byte ambientGroundColorG;
            public byte ambientGroundColorB;
            public byte ambientGroundColorA;

            public byte ambientSkyColorR;
            public byte ambientSkyColorG;
            public byte ambientSkyColorB;
            public byte ambientSkyColorA;

            public EnvironmentLighting()
            {

            }

            public EnvironmentLighting(AmbientMode ambMode, float ambIntensity, Color ambLight, Color ambGroundColor, Color ambEquatorColor, Color ambSkyColor)
            {
                ambientMode = ambMode;
                ambientIntensity = ambIntensity;
                ambientLightColor = ambLight;
                ambientGroundColor = ambGroundColor;
                ambientEquatorColor = ambEquatorColor;
                ambientSkyColor = ambSkyColor;
            }

            /// <summary>
            /// Serialize the lighting settings into binary format
            /// </summary>
            public void Serialize(UnitySerializer a_UnitySerializer)
            {
                // Colours are written as Color32, so each channel is quantised to 0-255 and a
                // round trip can shift a float channel slightly, e.g. 0.5 comes back as 128/255.
                a_UnitySerializer.Serialize((int)ambientMode);
                a_UnitySerializer.Serialize(ambientIntensity);
                a_UnitySerializer.Serialize((Color32)ambientLightColor);
                a_UnitySerializer.Serialize((Color32)ambientEquatorColor);
                a_UnitySerializer.Serialize((Color32)ambientGroundColor);
                a_UnitySerializer.Serialize((Color32)ambientSkyColor);
            }

            /// <summary>
            /// Deserialize the lighting settings
            /// </summary>
            public void Deserialize(UnitySerializer a_UnitySerializer)
            {
                try
                {
                    // The colour read order is light, equator, ground, sky, matching Serialize;
                    // this is not the order in which the properties are declared.
                    ambientMode = (AmbientMode)a_UnitySerializer.DeserializeInt();
                    ambientIntensity = a_UnitySerializer.DeserializeFloat();
                    ambientLightColor = a_UnitySerializer.DeserializeColor32();
                    ambientEquatorColor = a_UnitySerializer.DeserializeColor32();
                    ambientGroundColor = a_UnitySerializer.DeserializeColor32();
                    ambientSkyColor = a_UnitySerializer.DeserializeColor32();
                }
                catch (System.Exception deserializationException)
                {
                    Debug.LogError("Exception deserializing EnvironmentLighting [" + deserializationException + "].");
                }
            }

            public Color ambientLightColor
            {
                get
                {
                    return new Color32(ambientLightR, ambientLightG, ambientLightB, ambientLightA);
                }
                set
                {
                    // The implicit Color to Color32 conversion clamps each channel to the 0-1
                    // range, so HDR values above 1 are lost.
                    Color32 color = value;
                    ambientLightR = color.r;
                    ambientLightG = color.g;
                    ambientLightB = color.b;
                    ambientLightA = color.a;
                }
            }

            public Color ambientEquatorColor
            {
                get
                {
                    return new Color32(ambientEquatorColorR, ambientEquatorColorG, ambientEquatorColorB, ambientEquatorColorA);
                }
                set
                {
                    Color32 color = value;
                    ambientEquatorColorR = color.r;
                    ambientEquatorColorG = color.g;
                    ambientEquatorColorB = color.b;
                    ambientEquatorColorA = color.a;
                }
            }

            public Color ambientGroundColor
            {
                get
                {
                    return new Color32(ambientGroundColorR, ambientGroundColorG, ambientGroundColorB, ambientGroundColorA);
                }
                set
                {
                    Color32 color = value;
                    ambientGroundColorR = color.r;
                    ambientGroundColorG = color.g;
                    ambientGroundColorB = color.b;
                    ambientGroundColorA = color.a;
                }
            }

            public Color ambientSkyColor
            {
                get
                {
                    return new Color32(ambientSkyColorR, ambientSkyColorG, ambientSkyColorB, ambientSkyColorA);
                }
                set
                {
                    Color32 color = value;
                    ambientSkyColorR = color.r;
                    ambientSkyColorG = color.g;
                    ambientSkyColorB = color.b;
                    ambientSkyColorA = color.a;
                }
            }
        }

    }

    /// <summary>
    /// Activate the photo catalog, or the previous behavior associated with photoCatalog.Start.
    /// </summary>
	void OnEnable()
    {
		// Start on the first page
		currentPage = 0;

		// Update the pages
		updatePages();

		// Draw the first page
		fillScanCards(currentPage);
    }

    /// <summary>
    ///  Disable the photo catalog
    /// </summary>
    void OnDisable()
    {
        //Get rid of the scan camera
        if (scanCamera.camera != null)
            scanCamera.camera.gameObject.SetActive(false);
    }

    /// <summary>
    /// Activates the photo catalog
    /// </summary>
    public void activateCatalog()
    {
        // The page is reset on every call, but the singleton is only set, and scans only loaded,
        // the first time.
        currentPage = 0;
        if (!catalog)
        {
            catalog = this;
            updateInfoBox(null);

            if (saveSystem.saveSys)
            {
                saveSystem.saveSys.LoadScans();
            }
        }
    }

    /// <summary>
    /// Boolean for whether or not the arrows were already checked already for being disabled since the last change in save catalog
    /// </summary>
    bool checkArrows;

    /// <summary>
    /// Unity Update can be used to apply input actions
    /// </summary>
    void Update()
    {
        // Selecting a button in the same frame the arrows change state does not stick, so the
        // selection is deferred by about 0.1 s of unscaled time, which keeps it working while the
        // game is paused.
        if (useDelay)
        {
            delayCounter += Time.unscaledDeltaTime;
            if (delayCounter > 0.1f)
            {
                delaySelect(delayType);
            }
        }

        if (ReInput.isReady)
        {
            Player p = ReInput.players.GetPlayer(0);
            // The right-page test matches updatePages: more pages exist only while at least one
            // scan lies beyond this page, e.g. with 16 scans page 0 can turn (0 < 8) but page 1
            // cannot (8 < 8 is false).
            if (p.GetButtonDown("PageLeft") && currentPage > 0)
            {
                leftArrowButton.Select();
                turnPage(false);
            }
            else if (p.GetButtonDown("PageRight") && savedScans != null && currentPage * 8 < savedScans.Length - 8)
            {
                rightArrowButton.Select();
                turnPage(true);
            }
        }
    }

    /// <summary>
    /// Activate the page, usually when the menu is opened
    /// </summary>
    public void activatePage()
    {
        fillScanCards(currentPage);
        updateInfoBox(null);
    }

    /// <summary>
    /// Turn the page of the catalog
    /// </summary>
    /// <param name="dir">
    /// Which direction the page should be turned
    /// </param>
    public void turnPage(bool dir)
    {
        checkArrows = true;
        if (dir)
        {
            //have to account for scans.length() - 1
            if (((currentPage * 8) + 8) < savedScans.Length)
            {
                // The counter and sound change only when a move is possible, but the cards, info
                // box and arrows are refreshed on every call.
                sfxManager.sfx.PlayOneShotName("uiUpArrow");
                currentPage++;
            }
        }
        else
        {
            if (currentPage > 0)
            {
                sfxManager.sfx.PlayOneShotName("uiDownArrow");
                currentPage--;
            }
        }
        fillScanCards(currentPage);
        updateInfoBox(null);
        updatePages();
    }

    /// <summary>
    /// Update the page counter and see if a new arrow should be displayed or hidden
    /// </summary>
    void updatePages()
    {
        bool canScrollLeft = true; //the "current" state of the left arrow visibility
        bool canScrollRight = true; //the "current" state of the right arrow visibility

        //Enable or disable the scroll left arrow icon
        if (currentPage == 0)
        {
            leftArrow.SetActive(false);
            canScrollLeft = false;
        }
        else
        {
            leftArrow.SetActive(true);
        }

        //No scans have been loaded yet, so there is nothing to page through
        if (savedScans == null)
        {
            rightArrow.SetActive(false);
            return;
        }

        //Enable or disable the scroll right arrow icon
        if (currentPage * 8 < savedScans.Length - 8)
        {
            rightArrow.SetActive(true);

        }
        else
        {
            rightArrow.SetActive(false);
            canScrollRight = false;
        }

        //Calculate how many page files need to be represented
        int totalPageNumbers = savedScans.Length / 8;
        if ((savedScans.Length % 8) > 0)
            totalPageNumbers += 1;

        //Update the text part of the number for how many pages are represented
        pageText.text = "Page " + (currentPage + 1) + "/" + totalPageNumbers;


        //If we need to update the selection state of the arrow buttons

            if (checkArrows)
            {
                //this shouldn't work in theory 
                if (canScrollLeft && canScrollRight)
                {
                    Debug.Log("DID NOT CHECK ARROWS");
                    checkArrows = false;
                    return;
                }

                Debug.Log("SHOULD CHOOSE AN OPTION");

                //If just can't scroll right, then default to left arrow
                if (!canScrollRight && canScrollLeft)
                {
                    delayType = "left";
                    delayCounter = 0f;
                    useDelay = true;
                }

                //If just can't scroll left, then default to right arrow
                if (!canScrollLeft && canScrollRight)
                {
                    delayType = "right";
                    delayCounter = 0f;
                    useDelay = true;
                }

                //If we cannot scroll leftor right, then just go to first buttotn
                if (!canScrollLeft && !canScrollRight)
                {
                    delayType = "first";
                    delayCounter = 0f;
                    useDelay = true;
                }
            }
            // The flag is cleared after any check, so only a page turn asks for a focus change;
            // refreshes from adding or removing scans do not.
            checkArrows = false;
        }



    bool useDelay;
    float delayCounter;
    string delayType;

    void delaySelect(string type)
    {
        if (type == "left")
        {
            leftArrowButton.Select();
        }
        else if (type == "right")
        {
            rightArrowButton.Select();
        }
        else if (type == "first")
        {
            firstSlotButton.Select();
        }
        Debug.Log("Delay select type: " + type);
        // Cleared here so the deferred selection runs only once per request.
        useDelay = false;
    }

    /// <summary>
    /// Selects the box based on the passed in number for that particular catalog entry
    /// </summary>
    /// <param name="num">The slot number (0-7) of the entry</param>
    public void selectedBox(int num)
    {
        //loop through each card
        for (int i = 0; i < scanCards.Length; i++)
        {
            //turn on the outline only for the one clicked
            if (i == num)
            {
                // An empty slot has a blank data type and is never outlined, but the previously
                // outlined card is still cleared.
                if (scanCards[i].dataType.text != string.Empty)
                {
                    scanCards[i].selectBox(true);

                    //play the sound
                    sfxManager.sfx.PlayOneShotName("uiSelect");
                }
            }
            else
            {
                scanCards[i].selectBox(false);
            }
        }
    }

    /// <summary>
    /// Fill the page of scan cards with 8 cards similar to an internal pageint
    /// </summary>
    /// <param name="page">
    /// The page number to fillo out in the UI
    /// </param>
    public void fillScanCards(int page)
    {
        if (savedScans != null)
        {
            //reset all the values on screen
            for (int i = 0; i < scanCards.Length; i++)
            {
                // Cards are cleared first, so the slots after the last scan on the final page show
                // empty.
                scanCards[i].clearInfo();
            }

            int loopedCards = 0;
            //Initialize page to the savedScans list.  Based on total number of entries on a page, begin at that page times 8
            for (int c = page * 8; c < savedScans.Length; c++)
            {
                //only put 8 into the array 
                if (loopedCards < 8)
                {
                    scanCards[loopedCards].addInfo(savedScans[c]);
                    loopedCards++;
                }

                // Setting c to the array length ends the loop as soon as eight cards are filled.
                if (loopedCards >= 8)
                {
                    c = savedScans.Length;
                }
            }
        }
        // Runs even when savedScans is null; updatePages stops early in that case.
        updatePages();
    }

    /// <summary>
    /// Retrieve the icon on file for a given scan species type for the scanInfo
    /// </summary>
    /// <param name="species">
    /// That string that represents the type of scan involved.  Assumed to be stored in a scanInfo object.
    /// </param>
    /// <returns>
    /// The icon image that is associated with the type of scan.
    /// </returns>
    public Sprite GetIconForType(string species)
    {

        //Look through our custom list of scanIcons
        for (int s = 0; s < icons.Length; s++)
        {
            //If we find a scanIcon associated with the passed in string,
            //then return the icon
            if (icons[s].type == species)
            {
                return icons[s].icon;
            }
        }

        //If we couldn't find a match, then return null
        return null;
    }


    private GameObject scanDisplayGO;
    /// <summary>
    /// Updates the info box on the right hand side of the UI to the passed in scanInfo object's data
    /// </summary>
    /// <param name="scanInfo">
    /// The stored object data at this point.  This could be null in the event of a reset of the info box
    /// </param>
    public void updateInfoBox(scanInfo scanInfo)
    {

        // The previous preview is destroyed before anything else, so only one spinning model
        // exists at a time, including when the box is being cleared.
        Destroy(scanDisplayGO);

        //revert back to empty strings
        if (scanInfo == null)
        {
            scanTitle.text = string.Empty;
            scanSpecies.text = string.Empty;
            scanRarity.text = string.Empty;
            scanType.text = string.Empty;
            scanValue.text = string.Empty;
            suggestedUse.text = string.Empty;

            scanImage.gameObject.SetActive(false);

            //Get rid of the scan camera
            if (scanCamera.camera != null)
            {
                scanCamera.camera.gameObject.SetActive(false);
            }
        }
        else
        {
            //Update all the values with what is in the scanInfo object

            scanTitle.text = scanInfo.name;
            scanSpecies.text = "Type: " + scanInfo.species;

            if (scanInfo.rare)
            {
                scanRarity.text = "Rarity: Rare";
                scanTitle.color = new Vector4(0f, 0.5f, 1f, 1f);
            }
            else
            {
                scanRarity.text = "Rarity: Common";
                scanTitle.color = new Vector4(1f, 1f, 1f, 1f);
            }

            scanType.text = "Data Type: " + scanInfo.dataType;

            scanValue.text = "Estimated Value: " + scanInfo.value;

            suggestedUse.text = "Suggested Use: " + scanInfo.use;


            GameObject pathway = null;
            try
            {
                //Populate the 3d object into the scene
                //split it apart
                string[] names = scanInfo.prefabName.Split(new string[] { "/" }, System.StringSplitOptions.RemoveEmptyEntries);
                GameObject go = null;
                for (int n = 0; n < names.Length; n++)
                {
                    //get the pathway
                    go = scenePropsManager.props.FindPropByName(names[n]);
                    if (go != null)
                        break;
                }

                if (go == null)
                {
                    Debug.LogError("Cannot find prefab for scanned prop: " + scanInfo.prefabName);
                    throw new System.Exception("Cannot find scanned prefab");
                }


                //if the pathway's not null so far, then see if the object can be found in the pathway
                string activeName = names[names.Length - 1];
                string activeNameNoNumbers = activeName;
                if (activeNameNoNumbers.Contains("(")) //if parentheses, then ensure that it gets removed just like all parentheses items
                {
                    int foundAt = activeNameNoNumbers.IndexOf("(");
                    activeNameNoNumbers = activeNameNoNumbers.Remove(foundAt, activeNameNoNumbers.Length - foundAt);
                    activeNameNoNumbers = activeNameNoNumbers.Trim();
                }


                // The holder starts inactive, so the clone is instantiated under an inactive
                // parent and its Awake/OnEnable run only after setup, when it is activated.
                pathway = new GameObject();
                pathway.SetActive(false);

                //Create an object to parent the pathway onto so its GameObject creation doesn't get wiped
                GameObject cloneObject = GameObject.Instantiate(go, pathway.transform) as GameObject;

                //if we're in a scenario where the pathway does not match what we are looking for, then find the child and set it as the pathway
                if (go.gameObject.name != activeName && go.gameObject.name != activeNameNoNumbers && scanInfo.attempt != 2)
                {
                    Transform desiredChild = cloneObject.transform.FindChildRecursively( activeName );
                    if( desiredChild == null)
                    {
                        
				        desiredChild = cloneObject.transform.FindChildRecursively( activeNameNoNumbers );
                    }
	
                    if ( desiredChild == null )
                    {
                        Debug.LogError ("Cannot find the correct gameobject for [" + activeName + " | " + activeNameNoNumbers + "]! - main prefab [" + scanInfo.prefabName + "]",this.gameObject);

                        if (scanInfo.attempt != 2)
                        {
                            //construct a new prefab path
                            string newPrefabPath = string.Empty;
                            // Retries once with the path reversed, scanned object first, so the
                            // prop search tries the innermost names first. Setting attempt to 2
                            // stops a third pass, and the changed path and attempt stay on the
                            // scan object.
                            for (int n = 0; n < names.Length; n++)
                            {
                                newPrefabPath += names[names.Length - 1 - n] + "/";
                            }
                            newPrefabPath = newPrefabPath.Remove(newPrefabPath.Length - 1, 1);
                            scanInfo.prefabName = newPrefabPath;
                            scanInfo.attempt = 2;
                            updateInfoBox(scanInfo);
                            return;
                        }
                        else
                        {

                            // The holder and clone created above are not destroyed on this path.
                            return;
                        }
                        
                    }
					
                    // The child is moved out before the clone is destroyed so that it survives the
                    // destruction of its old parent.
                    desiredChild.parent = pathway.transform;
                    Destroy(cloneObject);
                    cloneObject = desiredChild.gameObject;
                }

 
                //Get the scannableObject and localize it to the scene lighting 
                scannableObject pathwayScan = cloneObject.GetComponent<scannableObject>();
                // Throws if the object has no scannableObject component; the catch then hides the
                // preview.
                pathwayScan.deserializeVisualState(scanInfo.visualData);

                //disable it pretty much
                MonoBehaviour[] disableBehaviours = cloneObject.GetComponentsInChildren<MonoBehaviour>();
                // Every script on the model is turned off, so gameplay behaviour does not run in
                // the preview; the spinner added below is enabled again afterwards.
                for (int i = 0; i < disableBehaviours.Length; i++)
                {
                    disableBehaviours[i].enabled = false;
                }


                cloneObject.SetActive(true);

                scanModelSetup scanMover = cloneObject.GetComponent<scanModelSetup>();
                if (scanMover == null)
                    scanMover = cloneObject.AddComponent<scanModelSetup>();
                if ( scanMover != null )
                {
                    scanMover.moveCameraForPose();
                    scanMover.setToSpecialLayer();
                }
                
                scanCamera.camera.SetScanLightingInfo(scanInfo.lighting);

                //Enable the scan camera
                scanCamera.camera.gameObject.SetActive(true);

                //Enable the canvas display for the renderer texture
                scanImage.gameObject.SetActive(true);
                scanImage.texture = scanCamera.camera.cam.targetTexture;

                //Add a torn spinner to the top object
                objectSpinner existingSpinner = cloneObject.GetComponent<objectSpinner>();
                if( !existingSpinner )
                    existingSpinner = cloneObject.AddComponent<objectSpinner>();

                // At 72 degrees per second in unscaled time, one full turn takes 5 s and keeps
                // spinning while the game is paused.
                existingSpinner.requiresEvent = false;
                existingSpinner.speed = 72f;
                existingSpinner.unscaled = true;
                existingSpinner.lockXZ = true;
                existingSpinner.useLocalRotation = true;
                existingSpinner.enabled = true;

                // The model is detached before the holder is destroyed, or it would be destroyed
                // along with it.
                cloneObject.transform.parent = null;
                Destroy(pathway);
                scanDisplayGO = cloneObject;
            }
            catch (System.Exception)
            {
                // Any failure, including a missing prefab or component, hides the preview and
                // camera instead of leaving a half-built model.
                Destroy(scanDisplayGO);
                Destroy(pathway);

                scanImage.gameObject.SetActive(false);
                scanCamera.camera.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Add a new scan data object to the current catalog
    /// </summary>
    /// <param name="newScan">
    /// The new scan data structure being added to the list
    /// </param>
    public void addScan(scanInfo newScan)
    {
        //Iterate the existing scans from a new list with one extra spot
        scanInfo[] oldScans = savedScans;
        // New scans go at index 0, so the newest always appears first on page one and every older
        // scan shifts one slot later.
        scanInfo[] refreshedScans = new scanInfo[oldScans.Length + 1];

        refreshedScans[0] = newScan;

        if (refreshedScans.Length > 1)
        {
            for (int i = 1; i < refreshedScans.Length; i++)
            {
                refreshedScans[i] = oldScans[i - 1];
            }
        }

        savedScans = refreshedScans;
        fillScanCards(currentPage);

        // Every add writes the whole catalog to the save at once.
        saveSystem.saveSys.SaveScans();

    }

    /// <summary>
    /// Remove a given scan at a particular position in the data list
    /// </summary>
    /// <param name="removeStep"></param>
    public void removeScanByPosition(int removeStep)
    {
        //Easy fix to deal with adding stuff into list, do nothing if no scans yet
        if (savedScans.Length == 0)
            return;

        //Iterate the existing scans from a new list with one fewer spot
        scanInfo[] oldScans = savedScans;
        // A removeStep outside the array makes every old item copy, so the last write overruns the
        // shorter array and throws.
        scanInfo[] refreshedScans = new scanInfo[oldScans.Length - 1];

        //start at step 1
        int newSlotCounter = 0;
        for (int i = 0; i < oldScans.Length; i++)
        {
            //if the iterated step equals the desired step, then skip it
            if (i == removeStep)
            {

            }
            else
            {
                refreshedScans[newSlotCounter] = oldScans[i];
                newSlotCounter++;
            }
        }

        Debug.Log("Remove called. Old scans length: " + oldScans.Length + " | New scans length: " + refreshedScans.Length);
        for (int i = 0; i < refreshedScans.Length; i++)
        {
            Debug.Log(refreshedScans[i]);
        }
        savedScans = refreshedScans;
        saveSystem.saveSys.SaveScans();
        // Reloading straight after saving makes savedScans the loaded copy, so the in-memory list
        // matches what is on disk.
        saveSystem.saveSys.LoadScans();
        fillScanCards(currentPage);
        updateInfoBox(null);
    }

    /// <summary>
    /// Remove a given scan matching the passed in scan data
    /// </summary>
    /// <param name="targetScan"></param>
    public void removeScanByData(scanInfo targetScan)
    {
        //Easy fix to deal with adding stuff into list, do nothing if no scans yet
        if (savedScans.Length == 0)
            return;

        //Find the index of the matching scan
        int savedScanIndex = -1;
        for (int i = 0; i < savedScans.Length; i++)
        {
            // Matches on the descriptive fields only, not prefab, visual data or lighting. When
            // several scans match, the last one is removed.
            if (savedScans[i].name == targetScan.name
            && savedScans[i].species == targetScan.species
            && savedScans[i].dataType == targetScan.dataType
            && savedScans[i].use == targetScan.use
            && savedScans[i].value == targetScan.value
            && savedScans[i].rare == targetScan.rare
            )
            {
                savedScanIndex = i;
            }
        }

        //If we found the index, then we can remove the scan at that location accordingly
        if (savedScanIndex != -1)
        {
            //iterate over existing scans and create an array where the target scan has been placed
            scanInfo[] oldScans = savedScans;
            scanInfo[] refreshedScans = new scanInfo[oldScans.Length - 1];

            //iterate our newscans array.  as we do
            int newSlotCounter = 0;
            for (int i = 0; i < oldScans.Length; i++)
            {
                //if the iterated step equals the desired step, then skip it
                if (i == savedScanIndex)
                {

                }
                else
                {
                    refreshedScans[newSlotCounter] = oldScans[i];
                    newSlotCounter++;
                }
            }

            savedScans = refreshedScans;
            saveSystem.saveSys.SaveScans();
            saveSystem.saveSys.LoadScans();
            fillScanCards(currentPage);
            updateInfoBox(null);
        }
        else
        {
            Debug.LogWarning("No scan in the saved data matched the one that was attempted to be removed.");
        }
    }

    /// <summary>
    /// Returns a matching scanInfo object by the name of the passed in scan
    /// </summary>
    /// <param name="targetScan">The target scan to search for in the saved data</param>
    /// <returns>The scanInfo object found by name.  Null if the scanInfo unable to be found</returns>
    public scanInfo findScanByData(scanInfo targetScan)
    {
        for (int i = 0; i < savedScans.Length; i++)
        {
            try
            {
                // Only non-rare targets can match, by name alone, so looking up a rare scan always
                // returns null.
                if (savedScans[i].name == targetScan.name
                        && !targetScan.rare
                        ) //We're assuming that the name of the prop is all we need for generic non-rare scans. All other instantiations are rare
                {
                    return savedScans[i];
                }
            }
            catch (System.Exception deserializationException)
            {
                Debug.LogError("Exception caught finding scan by data [" + deserializationException + "].");
                continue;
            }
        }

        return null;//we could not find a scan in the saved data with this name
    }

    /// <summary>
    /// Returns true when the scan already existed and nothing was added, and false when it was
    /// added. A rare scan is always added, even when a common one with the same name exists, and
    /// the common one is kept.
    /// </summary>
    public bool createNewScan(scanInfo newScan)
    {
        scanInfo existScan = findScanByData(newScan);

        bool returnState = existScan != null;

        //override, if we are trying to make a rare scan, we should override the previous regardless of existing.
        if (returnState && newScan.rare && existScan.rare == false)
        {
            returnState = false;
        }


        if (!returnState) //the scan is new
        {
            addScan(newScan);
        }

        return returnState;
    }

    /// <summary>
    /// Return all scans as an array of scanInfo objects
    /// </summary>
    /// <returns></returns>
    public scanInfo[] getAllScans()
    {
        return savedScans;
    }

    /// <summary>
    /// Check whether or not a scan exists by exact name
    /// </summary>
    /// <param name="newScan"></param>
    /// <returns></returns>
    public bool checkForExist(scanInfo newScan)
    {
        scanInfo existScan = findScanByData(newScan);

        if (existScan == null)
            return false;
        else
            return true;
    }
}
