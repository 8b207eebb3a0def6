/*
 * Builds a fixed-size table of randomly generated scan records when the scene starts and returns
 * them by index. Start publishes the instance in the static creator field and fills the table
 * once. Each record gets a generated name, a random data type from a per-species list and a random
 * value. getScannableName fills the prefix and letter arrays that generateName reads, so
 * generateName only works after getScannableName has run at least once. The species field, fixed
 * at "Flora" here, chooses the prefix list, the shape of the name and the data-type list.
 */
using UnityEngine;

public class treeScanCreator : MonoBehaviour{



/// <summary>
/// Set in Start, so it is still null for any caller that reads it before this component has
/// started.
/// </summary>
public static treeScanCreator creator;

/// <summary>
/// Null until createTreeScans runs; getTreeDataById returns null in that case.
/// </summary>
private catalogPage.scanInfo[] treeScans;
public int creationLimit = 3;
	string[] consonants;
	string[] consonants2;
	string[] vowels;
	string[] vowels2;
	string[] prefixes;

	string species = "Flora";
    string use = "Sell";

    void Start () {
		creator = this;
		createTreeScans();
	}

	public void createTreeScans () {
		// Calling this again replaces the whole table, so records handed out earlier are not
		// updated.
		treeScans = new catalogPage.scanInfo[creationLimit];

		for (int i = 0; i < treeScans.Length; i++) {
			treeScans[i] = new catalogPage.scanInfo();

			string myName = getScannableName();
			treeScans[i].name = myName;

			treeScans[i].species = species;

			string dataType = getRandomType();
			treeScans[i].dataType = dataType;

			treeScans[i].use = use;

            treeScans[i].rare = false;

			// Integer Random.Range excludes the upper bound, so values run from 10 to 29.
			treeScans[i].value = Random.Range(10,30);

		}
	}

	/// <summary>
	/// Out-of-range ids are clamped instead of failing: with three records, id 5 returns record 2
	/// and id -1 returns record 0.
	/// </summary>
	public catalogPage.scanInfo getTreeDataById(int id){
		if (treeScans != null) {
			if (id >= treeScans.Length) {
                id = treeScans.Length - 1;
			}
			if (id < 0) {
				id = 0;
			}
			return treeScans [id];
		} else {
			return null;
		}
	}

	/// <summary>
	/// Rebuilds the letter arrays on every call and picks a prefix list by species before
	/// generating. Creatures, minerals and fossils get two or three syllables, because
	/// Random.Range(2,4) yields 2 or 3. Tech gets two syllables plus a suffix.
	/// </summary>
	public string getScannableName (){
		consonants = new string[]{"q","w","r","t","p","s","d","f","g","h","j","k","l","z","x","c","v","b","n","m"};
		consonants2 = new string[]{"th","ng","ps","sp","ch","sh","sk","st","ts","sc","ll"};
		vowels = new string[]{"a","e","u","i","o","y"};
		vowels2 = new string[]{"a","e","u","i","o"};
		prefixes = new string[]{""};
		string[] suffixes = new string[]{"ator","izer","ioner","order","one","raph","itor","bot"};


		string myName = "";

		if (species == "Animal" || species == "Flora" || species == "Insect") {
			prefixes = new string[]{"Young","Weathered","Old","Injured","Sturdy","Healthy","Diseased","Strong","Weak","Fragile"};
			myName += generateName (Random.Range(2,4));

		}

		if (species == "Mineral" || species == "Fossil") {
			prefixes = new string[]{"Hardened","Soft","Brittle","Damaged","Weathered","Worn","Polished","Eroded","Malleable","Ancient","Pristine"};
			myName += generateName (Random.Range(2,4));
		}

		if (species == "Tech") {
			prefixes = new string[]{"Rusty","Broken","Corroded","Pristine","Dusty","Durable","Shiny","Damaged","Wrecked","Working","Outdated"};

			myName += generateName (2) + suffixes [Random.Range (0, suffixes.Length)];

		}

		myName = checkBadBoyWords (myName);

		return myName;
	}

	/// <summary>
	/// Replaces each listed substring with the substitute at the same index, so both arrays must
	/// stay the same length. Entries apply in array order, so one substitution can change what
	/// later entries match. Matching is case-sensitive.
	/// </summary>
	string checkBadBoyWords(string nme){
		string[] given = new string[]{"shit","fuck","bitch","cunt","bastard","piss","ass","damn","penis","vagina","cock","dick","puss","fag","nigger","nig","chink","kike","boob","tit"};
		string[] taken = new string[]{"shot","funk","butch","punt","bossard","pass","ess","domn","denis","falina","pock","deck","pass","bag","bigger","big","blink","bike","moon","fit"};

		for (int i = 0; i < given.Length; i++){
			if (nme.Contains(given[i])){
				nme = nme.Replace(given[i],taken[i]);
			}
		}

		return nme;
	}

	/// <summary>
	/// The result is the prefix, a space, then syllables made of a consonant or cluster plus a
	/// vowel. For example, prefix "Old", a capital "E" that suppresses the first consonant, vowel
	/// "a", then "r" and "o", and a final cluster "sh" give "Old Earosh".
	/// </summary>
	public string generateName(int syllableLength){
		string myString = prefixes[Random.Range(0,prefixes.Length)] + " ";

		bool allowVowelFirst = true;

		for (int i = 0; i < syllableLength; i++) {
			int numberOfVowels = Random.Range(1,3);
			int letterType = Random.Range(0,3);


			// One first syllable in three opens with a capital vowel, and the flag then stops a
			// consonant from following it.
			if (i == 0) {
				//first syllable check
				int vowelCheck = Random.Range(0,3);

				if (vowelCheck == 0) {
					myString += vowels2 [Random.Range (0, vowels2.Length)].ToUpper ();
					allowVowelFirst = false;
				}
			}

			// After the first syllable, letterType 0 (one chance in three) picks a two-letter
			// cluster instead of a single consonant.
			if (i == 0 || letterType != 0) {
				if (i == 0) {
					if (allowVowelFirst) {
						myString += consonants [Random.Range (0, consonants.Length)].ToUpper ();
					}
				} else {
					myString += consonants [Random.Range (0, consonants.Length)];
				}
			} else {
				if (i == 0) {
					if (allowVowelFirst) {
						myString += consonants2 [Random.Range (0, consonants2.Length)].ToUpper ();
					}
				} else {
					myString += consonants2 [Random.Range (0, consonants2.Length)];
				}
			}
			string vow = vowels [Random.Range (0, vowels.Length)];
			myString += vow;

			// A second vowel is only added in two-syllable names and never after "y".
			if (numberOfVowels > 1 && vow != "y" && syllableLength<3) {
				myString += vowels2 [Random.Range (0, vowels2.Length)];
			}



			//last letter check
			if (i == syllableLength - 1) {
				// Half of all names end with a consonant cluster; tech names always do.
				int finalLetterCheck = Random.Range (0, 2);

				if (species == "Tech") {
					finalLetterCheck = 0;
				}

				if (finalLetterCheck == 0) {
					myString += consonants2 [Random.Range (0, consonants2.Length)];
				}
			}
		}

		return myString;
	}
	

	/// <summary>
	/// "Plant" shares the flora list. Any other species leaves the list empty, logs a warning with
	/// this object's name and returns an empty type.
	/// </summary>
	string getRandomType(){
		string[] types = new string[]{ };

		if (species == "Animal") {
			types = new string[] {"Bone Density","Blood Flow","Aggression","Instinct","Vision","Cognition","Reflex","Joints","Respiration","Survival","Hardiness","Stress","Evolution"};
		}

		if (species == "Flora" || species == "Plant") {
			types = new string[] {"Toxin","Cell Growth","Cell Structure","Nutrition","Medicinal","Sunlight","Hardiness","Survival","Evolution","Size"};
		}

		if (species == "Mineral" || species == "Fossil") {
			types = new string[] {"Structure","Rigidity","Formation","Refraction","Heat Transfer","Conductivity","Erosion","Solubility","Radioactivity","Malleability"};
		}

		if (species == "Insect") {
			types = new string[] {"Exoskeleton","Protective","Instinct","Vision","Cognition","Flexibility","Respiration","Survival","Nesting","Colonization","Evolution","Reflex"};
		}

		if (species == "Tech") {
			types = new string[] {"Circuitry","Databasing","Storage","Durability","Hydrolics","Processing","Rendering","Power Consumption","Efficiency","Communications"};
		}

		if (types != null && types.Length >= 1) {
			return types [Random.Range (0, types.Length)];
		}

		Debug.LogWarning (this.gameObject.name + " was not able to determine a species. Species set to: " + species);
		return "";

			}


}
