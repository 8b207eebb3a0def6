using UnityEngine;

// The store behind this shop is a stand-in: there is no real store here, and it answers every
// purchase as unpaid. openShop logs the offer and leaves "aStoryUnlocked" unset; nothing in the
// program sets that key.

/// <summary>
/// The "unlock the full story" purchase behind solarsystemManager's gate on story planets.
/// </summary>
public class iapShop : MonoBehaviour {

	public static iapShop shop;

	void Awake () {
		shop = this;
	}

	public void openShop () {
		Debug.Log("iapShop: offer \"Unlock the full story\". The stand-in store answers unpaid, so the story stays locked.");
	}
}
