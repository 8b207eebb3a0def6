/*
 * Gives a world object a scan record, the visuals shown while it is being scanned, and the
 * bookkeeping for a finished scan. About 1.5 seconds after Start, checkSetup fills the shared scan
 * record in one of two ways: it copies tree data through setScan, or it generates a name, data
 * type, value and rarity through setupScanInfo. startScan and stopScan swap the listed renderers
 * to one scan material and back. finishScan then captures the visual state and lighting, updates
 * save counters, may promote the scan to rare, and hands the record to the catalog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class scannableObject : MonoBehaviour
{
    /// <summary>
    /// When set, the value is always specialValue, setRandomRarity always makes the scan rare, and
    /// setRareType can use specialAttribute as the data type.
    /// </summary>
    public bool isSpecial;

    public Renderer[] objectRenderers;

    public Material scanMaterial;

    public scanModelSetup cameraSetup;

    /// <summary>
    /// When isTree is set and a tree scan creator exists, the record is copied from the tree data
    /// found by treeId instead of being generated.
    /// </summary>
    public bool isTree;

    public int treeId;

    /// <summary>
    /// A non-empty staticName replaces the generated or copied name in both setupScanInfo and
    /// setScan.
    /// </summary>
    public string staticName = string.Empty;
    /// <summary>
    /// Chooses name prefixes, data types and rare attributes. The recognised values are Animal,
    /// Flora, Insect, Mineral, Fossil and Tech, and Start turns Plant into Flora.
    /// </summary>
    public string species = "Animal";
    /// <summary>
    /// When false, finishScan never adds the scan to the catalog and returns completeMessage or a
    /// no-data message.
    /// </summary>
    public bool hasUsefulData = true;

    public string specialAttribute = string.Empty;
    public int specialValue = 1;
    /// <summary>
    /// Returned by finishScan for a newly added useful scan, and for a no-data scan when it is
    /// non-empty.
    /// </summary>
    public string completeMessage = string.Empty;

    private string nameSuffix = "Hound";

    private string type = "Aggression";
    /// <summary>
    /// Copied into the record by setupScanInfo; setRareType later overwrites the record's use with
    /// Upgrade Suit.
    /// </summary>
    private string use = "Sell";
    private int value = 50;

    /// <summary>
    /// Maps each swapped renderer to its materials from before the swap. It is null whenever no
    /// swap is active.
    /// </summary>
    private Dictionary<Renderer, Material[]> originalMaterials;
    /// <summary>
    /// One instance of scanMaterial shared by every renderer of this object. It is created on the
    /// first swap and kept afterwards.
    /// </summary>
    private Material appliedScan;

    /// <summary>
    /// Can be set in the inspector to force a rare scan. setRareType also sets it, so finishScan
    /// can record that a rare scan was found.
    /// </summary>
    public bool rare;
    /// <summary>
    /// Cleared by enemyDied and setAsScanned. While it is false, startScan no longer swaps
    /// materials.
    /// </summary>
    private bool scanState = true;

    /// <summary>
    /// Set by finishScan or setAsScanned. When true, checkForScanned answers without asking the
    /// catalog.
    /// </summary>
    private bool scanned;

    private bool setUp;

    /// <summary>
    /// Holds whether finishScan treated the scan as already owned; isAlreadyOwned reports it.
    /// </summary>
    private bool owned;

    private catalogPage.scanInfo scan;

    [Header("This is the array of components that are needed to serialize the visual state of this entity." +
        "This is used for recreating scanned entities again when viewing them in the scan preview window." +
        "Do not change the order this array after the first version of the game has been shipped as it will break scans." +
        "If any of the following components exist on this gameobject, or any children gameobjects, add them to this array." +
        " - Mesh Manager" +
        " - Tree Manager" +
        "You can shortcut this by right clicking on this component and select")]
    public Component[] visualSerializerComponents;

    /// <summary>
    /// getScannableName rebuilds these tables on every call. generateName reads them, so
    /// getScannableName must have run first.
    /// </summary>
    private string[] consonants;
    private string[] consonants2;
    private string[] vowels;
    private string[] vowels2;
    private string[] prefixes;

    /// <summary>
    /// Written as the first value of the visual-state stream. deserializeVisualState rejects any
    /// version above this one or at or below zero.
    /// </summary>
    private const byte SAVE_VERSION = 1;

    // Use this for initialization
    protected void Start()
    {
        // getScannableName does not recognise Plant while getRandomType does, so the value is
        // mapped to Flora before any generation.
        if (species == "Plant")
        {
            species = "Flora";
        }

        StartCoroutine(checkSetup());
    }

    void OnBecameVisible()
    {
        // Visibility only toggles enabled. In Unity, the coroutine started in Start keeps running
        // while the component is disabled.
        enabled = true;
    }

    void OnBecameInvisible()
    {
        enabled = false;
    }

    private IEnumerator checkSetup()
    {
        // Until this wait ends, the scan record stays unfilled unless setupScanInfo or setScan is
        // called directly.
        yield return new WaitForSeconds(1.5f);
        if (isTree)
        {
            // If no creator exists, setUp stays false and the generated path below runs instead.
            if ((bool)treeScanCreator.creator)
            {
                setScan(treeScanCreator.creator.getTreeDataById(treeId));
                setUp = true;
            }
        }

        if (!setUp)
        {
            // Passing true lets a generated non-rare scan roll for rarity.
            setupScanInfo(true);
        }
    }

    /// <summary>
    /// Builds a fresh scan record. Example: a non-rare Animal with setRandomRare true gets a value
    /// of 10 to 29. It then rolls 1 in 20 (1 in 17 with the trinketDoll key), and a success
    /// overwrites the data type, use and value with rare ones worth 200 to 299.
    /// </summary>
    public void setupScanInfo(bool setRandomRare)
    {
        scan = new catalogPage.scanInfo();
        nameSuffix = getScannableName();
        // An empty name means the species matched none of the name branches. The species then
        // falls back to Flora and the name is regenerated, which also lets getRandomType find a
        // list below.
        if (string.IsNullOrEmpty(nameSuffix))
        {
            species = "Flora";
            nameSuffix = getScannableName();
        }

        if (staticName == string.Empty)
        {
            scan.name = nameSuffix;
        }
        else
        {
            scan.name = staticName;
        }

        scan.species = species;
        type = getRandomType();

        scan.dataType = type;
        scan.use = use;

        if (!rare)
        {
            // Integer Random.Range excludes its upper bound, so values run from 10 to 29 for a
            // normal scan and 200 to 299 for a rare one.
            value = Random.Range(10, 30);
        }
        else
        {
            value = Random.Range(200, 300);
        }

        if (isSpecial)
        {
            value = specialValue;
        }
        scan.value = value;

        // An already-rare object always goes through setRareType. Otherwise setRandomRare chooses
        // between a rarity roll and an explicit non-rare flag.
        if (!rare)
        {
            if (setRandomRare)
            {
                setRandomRarity();
            }
            else
            {
                scan.rare = false;
            }
        }
        else
        {
            setRareType();
        }

        setUp = true;
    }

    /// <summary>
    /// Copies every field of newScan into a new record, except that staticName wins over the name
    /// when set. It then still rolls for rarity, so a copied non-rare scan can become rare here.
    /// </summary>
    public void setScan(catalogPage.scanInfo newScan)
    {
        scan = new catalogPage.scanInfo();

        if (staticName == string.Empty)
        {
            scan.name = newScan.name;
        }
        else
        {
            scan.name = staticName;
        }
        scan.species = newScan.species;
        scan.dataType = newScan.dataType;
        scan.value = newScan.value;
        scan.rare = newScan.rare;
        scan.use = newScan.use;

        setRandomRarity();

        setUp = true;
    }

    /// <summary>
    /// Rolls 0 to 19, or 0 to 16 when the trinketDoll save key is positive, and makes the scan rare
    /// on 0. That gives odds of 1 in 20 or 1 in 17; isSpecial makes it rare whatever the roll.
    /// </summary>
    public void setRandomRarity()
    {
        int rareChance = 1;

        if (saveManager.GetInt("trinketDoll") > 0)
        {
            rareChance = Random.Range(0, 17);
        } else
        {
            rareChance = Random.Range(0, 20);
        }

        if (rareChance == 0 || isSpecial)
        {
            setRareType();
        }
    }

    public catalogPage.scanInfo getScan()
    {
        return scan;
    }

    public string getScanName()
    {
        return scan.name;
    }

    /// <summary>
    /// If this object is already scanned here or in the catalog, the player's scanner is told to
    /// stop completely. Otherwise the scan material goes on only while scanState is true.
    /// </summary>
    public void startScan()
    {
        if (checkForScanned())
        {
            playerControls.player.GetComponent<playerScanner>().doCompleteStop();
        }
        else
        {
            if (scanState && !scanned)
            {
                swapToScanMaterials();
            }
        }
    }

    /// <summary>
    /// Does nothing when no swap is active, because restoreMaterials returns on a null map.
    /// </summary>
    public void stopScan()
    {
        restoreMaterials();
    }

    // helper functions
    private void swapToScanMaterials()
    {
        // Instantiate dictionary of original mats
        if (originalMaterials == null)
        {
            originalMaterials = new Dictionary<Renderer, Material[]>();
        }

        // Instantiate scan mat once, as a material is used for initialization for the scan properties
        if (appliedScan == null)
        {
            appliedScan = new Material(scanMaterial);
        }

        // Loop through all renderers
        for (int i = 0; i < objectRenderers.Length; i++)
        {
            if (objectRenderers[i] != null)
            {
                // If the renderer is already switched to the scan material, skip it
                if (originalMaterials.ContainsKey(objectRenderers[i]))
                {
                    continue;
                }

                // If me material array is empty. skip.
                if (objectRenderers[i].materials == null || objectRenderers[i].materials.Length == 0)
                {
                    continue;
                }

                // Save original materials, in case we need to switch it back after scany
                Material[] originalMaterial = objectRenderers[i].materials;

                // The backup must be a separate array because the array read above is overwritten
                // in place with the scan material below. Without it, the saved originals would be
                // the scan material.
                Material[] backup = new Material[originalMaterial.Length];

                for (int z = 0; z < originalMaterial.Length; z++)
                {
                    backup[z] = originalMaterial[z];
                }

                originalMaterials[objectRenderers[i]] = backup;

                // Loop through all materials for each renderer and switch them all to the scan mat
                for (int w = 0; w < originalMaterial.Length; w++)
                {
                    originalMaterial[w] = appliedScan;
                }
                // Renderer.materials returns a copy of the array, so the edited array must be
                // assigned back for the swap to take effect.
                objectRenderers[i].materials = originalMaterial;
            }
        }
    }

    private void restoreMaterials()
    {
        // Exit function if no original material dictionary created
        if (originalMaterials == null)
        {
            return;
        }

        // Iterate through all the matryoshkas inside the undies
        foreach (KeyValuePair<Renderer, Material[]> iterator in originalMaterials)
        {
            // Assign materials to target renderer, if iterator key is not null
            if (iterator.Key != null)
            {
                iterator.Key.materials = iterator.Value;
            }
        }

        // Clearing the map lets the next swap save fresh originals, and makes a repeated restore
        // do nothing.
        originalMaterials = null;
    }

    /// <summary>
    /// Completes a scan and returns the text to show; the scan record must already be set up. The
    /// counter and the tenth-scan rule run before the catalog receives the record, so a forced rare
    /// type is what gets stored. Materials are restored before any return.
    /// </summary>
    public string finishScan()
    {
        // Check if we've scanned this object already...(for scanning this at different angles)
        bool scanComplete = scanned;

        // Serialize the visual state of this object to a stream. This will be used to recreate the object again when
        // the player opens the scan preview screen.
        try
		{
            // Any exception from a visual serializer leaves the record without visual data instead
            // of aborting the scan. One example is an entry that fails the IScanVisualSerializer
            // cast.
            scan.visualData = serializeVisualState();

        }
        catch(System.Exception)
		{
            scan.visualData = null;
        }

        // We setup the prefab name, this is used to instantiate this object again.
        scan.populatePrefabNameFromGameobject(gameObject);

        // Serialize the ambient lighting settings
        scan.lighting = new catalogPage.scanInfo.EnvironmentLighting(RenderSettings.ambientMode, RenderSettings.ambientIntensity, RenderSettings.ambientLight, RenderSettings.ambientGroundColor, RenderSettings.ambientEquatorColor, RenderSettings.ambientSkyColor);

        // Check player's Dataloggers.
        int count = saveManager.GetInt("scanCounter");
        // Every finishScan call counts, including a repeat scan of the same object.
        count += 1;
        saveManager.SetInt("scanCounter", count);

        // Force a rare scan on the 10th scan of the game if the player has never received a rare scan previously
        if (count == 10 && saveManager.GetInt("foundRareScan") == 0)
        {
            setRareType();
        }

        // This includes a rare type forced just above, so the forced rare happens at most once per
        // save.
        if (rare)
        {
            saveManager.SetInt("foundRareScan", 1);
        }

        scanned = true;
        propId prop = GetComponent<propId>();
        // The (bool) cast is Unity's existence check, so objects without a propId skip the
        // notification.
        if ((bool)prop)
        {
            prop.propScanned();
        }

        if (hasUsefulData)
        {
            // A repeat scan of an object already scanned here creates no new catalog entry and
            // counts as owned. For a first scan, createNewScan's result is stored in owned, and
            // true selects the already-owned message below.
            if (!scanComplete)
            {
                owned = catalogPage.catalog.createNewScan(scan);
            }
            else
            {
                owned = true;
            }
        }

        // Restores the original materials before any message is returned.
        stopScan();

        if (hasUsefulData)
        {
            if (!owned)
            {
                checkForAchievement();
                return completeMessage;
            }
            else
            {
                return "ALREADY OWN SCAN.";
            }
        }
        else
        {
            if (completeMessage != string.Empty)
            {
                return completeMessage;
            }
            else
            {
                return "NO USEFUL DATA FOUND.";
            }
        }
    }

    private void checkForAchievement()
    {

    }

    /// <summary>
    /// The local flag is checked first; the catalog is asked only for objects not scanned here.
    /// </summary>
    public bool checkForScanned()
    {
        if (scanned)
        {
            return true;
        }

        if (catalogPage.catalog.checkForExist(scan))
        {
            return true;
        }
        return false;
    }

    public bool isAlreadyOwned()
    {
        return owned;
    }

    /// <summary>
    /// Marks the object scanned without a catalog entry and blocks material swaps, so startScan
    /// will call doCompleteStop.
    /// </summary>
    public void setAsScanned()
    {
        scanState = false;
        scanned = true;
    }

    public bool canScan()
    {
        // Returns the scanned flag itself, so true means this object has been scanned.
        return scanned;
    }

    public void enemyDied()
    {
        scanState = false;
    }

    /// <summary>
    /// Picks the prefix list by species and returns a generated name run through the word filter.
    /// Animal, Flora, Insect, Mineral and Fossil names have 2 or 3 syllables. Tech names have 2
    /// syllables plus a machine ending. Any other species leaves the result empty, which is how
    /// setupScanInfo detects an unknown species.
    /// </summary>
    public string getScannableName()
    {
        consonants = new string[]{
            "q",
            "w",
            "r",
            "t",
            "p",
            "s",
            "d",
            "f",
            "g",
            "h",
            "j",
            "k",
            "l",
            "z",
            "x",
            "c",
            "v",
            "b",
            "n",
            "m"

        };

        consonants2 = new string[]
        {
            "th",
            "ng",
            "ps",
            "sp",
            "ch",
            "sh",
            "sk",
            "st",
            "ts",
            "sc",
            "ll"
        };

        vowels = new[]
        {
            "a",
            "e",
            "u",
            "i",
            "o",
            "y"
        };

        vowels2 = new[]
        {
            "a",
            "e",
            "u",
            "i",
            "o"
        };

        // This single empty entry is the default. Every branch that generates a name replaces it
        // first.
        prefixes = new[]
        {
            string.Empty
        };

        string[] endings = new[]
        {
            "ator",
            "izer",
            "ioner",
            "order",
            "one",
            "raph",
            "itor",
            "bot"
        };

        string generatedName = string.Empty;

        if (species == "Animal" || species == "Flora" || species == "Insect")
        {
            prefixes = new[]
            {
            "Young",
            "Weathered",
            "Old",
            "Injured",
            "Sturdy",
            "Healthy",
            "Diseased",
            "Strong",
            "Weak",
            "Fragile"
            };

            // Integer Random.Range(2, 4) yields 2 or 3 syllables.
            generatedName = generateName(Random.Range(2, 4));
        }
        else if (species == "Mineral" || species == "Fossil")
        {
            prefixes = new[]
            {
            "Hardened",
            "Soft",
            "Brittle",
            "Damaged",
            "Weathered",
            "Worn",
            "Polished",
            "Eroded",
            "Malleable",
            "Ancient",
            "Pristine"
            };

            generatedName = generateName(Random.Range(2, 4));
        }
        else if (species == "Tech")
        {
            prefixes = new[]
            {
            "Rusty",
            "Broken",
            "Corroded",
            "Pristine",
            "Dusty",
            "Durable",
            "Shiny",
            "Damaged",
            "Wrecked",
            "Working",
            "Outdated"
            };
            // Tech names always get 2 syllables, and generateName always closes them with a
            // consonant cluster for Tech. One of the eight endings follows that cluster.
            generatedName = generateName(2) + endings[Random.Range(0, endings.Length)];
        }

        // The filter runs over the whole string, prefix included.
        generatedName = checkBadBoyWords(generatedName);

        return generatedName;
    }

    /// <summary>
    /// Replaces each listed substring with the word at the same index in replaceWords, so the two
    /// arrays must stay the same length and order. Entries are checked in order against the
    /// already-changed string. Matching is case-sensitive, so a capitalised first letter is not
    /// matched by a lowercase entry.
    /// </summary>
    private string checkBadBoyWords(string nme)
    {
        string[] badWords = new string[]
        {
            "shit",
            "fuck",
            "bitch",
            "cunt",
            "bastard",
            "piss",
            "ass",
            "damn",
            "penis",
            "vagina",
            "cock",
            "dick",
            "puss",
            "fag",
            "nigger",
            "nig",
            "chink",
            "kike",
            "boob",
            "tit"

        };

        string[] replaceWords = new string[]
        {
            "shot",
            "funk",
            "butch",
            "punt",
            "bossard",
            "pass",
            "ess",
            "domn",
            "denis",
            "falina",
            "pock",
            "deck",
            "pass",
            "bag",
            "bigger",
            "big",
            "blink",
            "bike",
            "moon",
            "fit"
        };

        for (int i = 0; i < badWords.Length; i++)
        {
            if (nme.Contains(badWords[i]))
            {
                // Replace changes every occurrence at once, so the Contains check only saves work.
                nme = nme.Replace(badWords[i], replaceWords[i]);
            }
        }

        return nme;
    }

    /// <summary>
    /// Builds the prefix, a space, then syllables of a consonant part followed by a vowel. Example:
    /// prefix Old, consonant K, vowel a, then consonant r, vowel i, and the closing cluster sh give
    /// Old Karish.
    /// </summary>
    public string generateName(int syllableLength)
    {
        string nme;
        nme = prefixes[Random.Range(0, prefixes.Length)] + " ";
        bool startCap = true;

        for (int i = 0; i < syllableLength; i++)
        {
            // 1 or 2. A 2 allows a second vowel below.
            int numberVowels = Random.Range(1, 3);
            // 0 to 2. A 0 picks a consonant cluster instead of a single consonant, but only after
            // the first syllable.
            int singleDouble = Random.Range(0, 3);

            if (i == 0)
            {
                // 1 in 3 chance that the name opens with a capital vowel from vowels2.
                int prefix = Random.Range(0, 3);
                if (prefix == 0)
                {
                    nme += vowels2[Random.Range(0, vowels2.Length)].ToUpper();
                    // The leading vowel already supplies the capital, so the first syllable skips
                    // its consonant.
                    startCap = false;
                }
            }

            if (i == 0 || singleDouble != 0)
            {
                if (i == 0)
                {
                    if (startCap)
                    {
                        nme += consonants[Random.Range(0, consonants.Length)].ToUpper();
                    }
                }
                else
                {
                    nme += consonants[Random.Range(0, consonants.Length)];
                }
            }
            else
            {
                if (i == 0)
                {
                    if (startCap)
                    {
                        nme += consonants2[Random.Range(0, consonants2.Length)].ToUpper();
                    }
                }
                else
                {
                    nme += consonants2[Random.Range(0, consonants2.Length)];
                }

            }

            string vowel = vowels[Random.Range(0, vowels.Length)];
            nme += vowel;

            // Adds a second vowel half the time, only in two-syllable names and never after y.
            if(numberVowels > 1 && vowel != "y" && syllableLength < 3)
            {
                nme += vowels2[Random.Range(0, vowels2.Length)];
            }

            if (i == syllableLength - 1)
            {
                // The last syllable ends in a cluster half the time, and always for Tech.
                int postfix = Random.Range(0, 2);
                if (species == "Tech")
                {
                    postfix = 0;
                }
                if (postfix == 0)
                {
                    nme += consonants2[Random.Range(0, consonants2.Length)];
                }
            }
        }

        return nme;
    }

    /// <summary>
    /// Marks the scan rare, picks an upgrade attribute as its data type, and sets use to Upgrade
    /// Suit with a value of 200 to 299 or specialValue. Without the heatResistance save key the
    /// type is always Heat Resistance. With it, checkForHover returning true gives Physics
    /// Distortion; otherwise the type depends on species.
    /// </summary>
    private void setRareType()
    {
        scan.rare = true;

        string[] extraAttributes = new[]
        {
            "Survival Instinct",
            "Enhanced Retina",
            "Tempered Nanocells",
            "Resistance"
        };

        // Extra rare, scans for right after you beat hover
        if (saveManager.GetInt("heatResistance") > 0)
        {
            bool trulyRare = checkForHover();

            // Normal rare scan, very rare
            if (!trulyRare)
            {
                if (!isSpecial)
                {
                    if (species == "Animal" || species == "Insect")
                    {
                        // Range(0, 3) picks index 0 to 2, so Animal and Insect never get
                        // Resistance.
                        scan.dataType = extraAttributes[Random.Range(0, 3)];
                    }

                    if (species == "Flora" || species == "Mineral")
                    {
                        // Range(2, 4) picks index 2 or 3, so Flora and Mineral get Tempered
                        // Nanocells or a temperature-based Resistance.
                        string tmp = extraAttributes[Random.Range(2, 4)];
                        if (tmp == "Resistance")
                        {
                            // A temperature above 40 gives Heat Resistance; 40 or below gives Cold
                            // Resistance.
                            if (atmosphereManager.planetTemperature > 40)
                            {
                                tmp = "Heat Resistance";
                            }
                            else
                            {
                                tmp = "Cold Resistance";
                            }
                        }
                        scan.dataType = tmp;
                    }
                }
                else
                {
                    scan.dataType = specialAttribute;
                }

                // Runs after the isSpecial branch, so Tech and Fossil ignore specialAttribute and
                // pick from all four attributes.
                if (species == "Tech" || species == "Fossil")
                {
                    scan.dataType = extraAttributes[Random.Range(0, extraAttributes.Length)];
                    if (scan.dataType == "Resistance")
                    {
                        if (atmosphereManager.planetTemperature > 40)
                        {
                            scan.dataType = "Heat Resistance";
                        }
                        else
                        {
                            scan.dataType = "Cold Resistance";
                        }
                    }
                }
            }
            else
            {
                scan.dataType = "Physics Distortion";
            }
        }
        else
        {
            scan.dataType = "Heat Resistance";
        }
        scan.use = "Upgrade Suit";

        // Setting the field lets finishScan record foundRareScan.
        rare = true;
        if (!isSpecial)
        {
            scan.value = Random.Range(200, 300);
        }
        else
        {
            scan.value = specialValue;
        }
    }

    /// <summary>
    /// Returns true only when every listed upgrade key is non-zero and playerHover is not positive.
    /// Example: all eleven keys set but playerHover at 1 gives false.
    /// </summary>
    private bool checkForHover()
    {
        bool combatReady = true;
        string[] upgrades = new string[]
        {
            "longDistanceTargeting",
            "lifeformDetection",
            "augmentedClarity",
            "coldResistance",
            "extremeColdResistance",
            "heatResistance",
            "extremeHeatResistance",
            "toxinResistance",
            "damageReduction",
            "runSpeed",
            "playerStealth"
        };

        for (int i = 0; i < upgrades.Length; i++)
        {
            if (saveManager.GetInt(upgrades[i]) == 0)
            {
                combatReady = false;
                // Setting i to the length ends the loop at the first missing upgrade.
                i = upgrades.Length;
            }
        }

        if (saveManager.GetInt("playerHover") > 0)
        {
            combatReady = false;
        }

        return combatReady;
    }

    /// <summary>
    /// Picks one type from the species list; Plant is accepted here alongside Flora. An unknown
    /// species logs a warning and returns an empty string, which setupScanInfo then stores as the
    /// data type.
    /// </summary>
    private string getRandomType()
    {
        string[] types = new string[0];
        if (species == "Animal")
        {
            types = new string[]{
            "Bone Density",
            "Blood Flow",
            "Aggression",
            "Instinct",
            "Vision",
            "Cognition",
            "Reflex",
            "Joints",
            "Respiration",
            "Survival",
            "Hardiness",
            "Stress",
            "Evolution"
            };
        }
        else if (species == "Flora" || species == "Plant")
        {
            types = new string[]{
            "Toxin",
            "Cell Growth",
            "Cell Structure",
            "Nutrition",
            "Medicinal",
            "Sunlight",
            "Hardiness",
            "Survival",
            "Evolution",
            "Size"
            };
        }
        else if (species == "Mineral" || species == "Fossil")
        {
            types = new string[]{
            "Structure",
            "Rigidity",
            "Formation",
            "Refraction",
            "Heat Transfer",
            "Conductivity",
            "Erosion",
            "Solubility",
            "Radioactivity",
            "Malleability"
            };
        }
        else if (species == "Insect")
        {
            types = new string[]{
            "Exoskeleton",
            "Protective",
            "Instinct",
            "Vision",
            "Cognition",
            "Flexibility",
            "Respiration",
            "Survival",
            "Nesting",
            "Colonization",
            "Evolution",
            "Reflex"
            };
        }
        else if (species == "Tech")
        {
            types = new string[]{
            "Circuitry",
            "Databasing",
            "Storage",
            "Durability",
            "Hydrolics",
            "Processing",
            "Rendering",
            "Power Consumption",
            "Efficiency",
            "Communications"
            };
        }

        if (types == null || types.Length == 0)
        {
            Debug.LogWarning(gameObject.name + " was not able to determine a species. Species set to: " + species);
            return string.Empty;
        }

        type = types[Random.Range(0, types.Length)];
        return type;
    }

	#region Visual State Serialization

    // Serialize's the meta data
    private byte[] serializeVisualState()
    {
        // The stream holds the version, then the component count as one byte, then each
        // component's own data in array order. deserializeVisualState reads the same layout.
        UnitySerializer serializer = new UnitySerializer();
        serializer.Serialize(SAVE_VERSION);

        if (visualSerializerComponents == null)
        {
            serializer.SerializeIntAsSingleByte(0);
        }
        else
        {
            serializer.SerializeIntAsSingleByte(visualSerializerComponents.Length);
            for (int i = 0; i < visualSerializerComponents.Length; ++i)
            {
                // The cast throws if an entry doesn't implement IScanVisualSerializer; finishScan
                // catches that.
                IScanVisualSerializer visualSerializer = (IScanVisualSerializer)visualSerializerComponents[i];
                visualSerializer.serializeVisualState(serializer);
            }
        }

        return serializer.ByteArray;
    }

    /// <summary>
    /// Reads a stream from serializeVisualState back into this object's components. Saved blocks
    /// are matched to visualSerializerComponents by index alone.
    /// </summary>
    public void deserializeVisualState(byte[] a_Bytes)
    {
        // If no meta data, just exit and use defaults.
        if (a_Bytes == null)
        {
            return;
        }

        UnitySerializer serializer = new UnitySerializer(a_Bytes, 0);

        // Check the save version
        int saveVersionFound = serializer.DeserializeIntAsSingleByte();
        // Valid versions run from 1 up to SAVE_VERSION. Anything else logs an error and leaves the
        // components untouched.
        if (saveVersionFound > SAVE_VERSION || saveVersionFound <= 0)
        {
            // For now, we just exit, we could add legacy support here at a later date.
            Debug.LogError("scannableObject:deserializeVisualState - Can't deserialize data. Invalid save version [ " + saveVersionFound + " ] detected!");
            return;
        }

        // Get the length of how many components that are saved
        int numComponents = serializer.DeserializeIntAsSingleByte();

        // Validate we have some components to deserialize...
        // ...then start deserializing.. (We expect the calling components to validate the correct component type based on its expected index)
        if (numComponents > 0)
        {
            // The loop uses the stored count, not this array's length. The array must therefore
            // hold at least that many entries, in the same order as when the scan was saved.
            for (int i = 0; i < numComponents; ++i)
            {
                IScanVisualSerializer visualSerializer = (IScanVisualSerializer)visualSerializerComponents[i];
                visualSerializer.deserializeVisualState(serializer);
            }
        }
    }
	#endregion
}
