/*
 * Drives a tabbed inventory panel. updateTab shows one page, hides the rest and skips entries with
 * an empty pageName. Update eases each tab's scale and colour toward its active or inactive look
 * using unscaled time, so tabs animate while paused. In the starmap scene, tabs 1 and 2 show the
 * names of entries 6 and 7, and the tabbing methods route through 6 and 7 instead of 1 and 2.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class inventoryManager : MonoBehaviourSingleton<inventoryManager> {

	public static inventoryManager manager {
		get{
			return MonoBehaviourSingleton<inventoryManager>.Instance;
		}
	}

	[Serializable]
	public class inventoryPage{
		public string pageName;
		public Image tab;
		public Text tabText;
		public GameObject page;
		/// <summary>
		/// active marks the page updateTab last showed; wrongScene stops Update from shrinking and
		/// dimming that tab.
		/// </summary>
		internal bool active;
		internal bool wrongScene;
	}

	public inventoryPage[] pages;

	public GameObject catalogPage;

	public Color activeTabColor;
	public Color inactiveTabColor;

	public AudioClip tabClickSound;

	private int currentTab;

	private float tabLerpSpeed = 16f;

	// Use this for initialization
	void Start () {
		updateTab (0);
		catalogPage.GetComponent<catalogPage> ().activateCatalog ();
	}

	void OnEnable(){
		if (SceneManager.GetActiveScene ().name == "starmap") {
			// In starmap, tab slots 1 and 2 show the labels of entries 6 and 7; elsewhere they
			// show their own.
			pages [1].tabText.text = pages [6].pageName;
			pages [2].tabText.text = pages [7].pageName;
		} else {
			pages [1].tabText.text = pages [1].pageName;
			pages [2].tabText.text = pages [2].pageName;
		}
	}
	
	// Update is called once per frame
	void Update () {
		for (int i = 0; i < pages.Length; i++) { 
			if (pages [i].pageName != string.Empty) {
				if (pages [i].active) {
					pages [i].tab.rectTransform.localScale = Vector3.Lerp (pages [i].tab.rectTransform.localScale, Vector3.one, tabLerpSpeed * Time.unscaledDeltaTime);
					pages [i].tab.color = Color.Lerp (pages [i].tab.color, activeTabColor, tabLerpSpeed * Time.unscaledDeltaTime);
				} else if(!pages[i].wrongScene){
					pages [i].tab.rectTransform.localScale = Vector3.Lerp (pages [i].tab.rectTransform.localScale, Vector3.one * 0.75f, tabLerpSpeed * Time.unscaledDeltaTime);
					pages [i].tab.color = Color.Lerp (pages [i].tab.color, inactiveTabColor, tabLerpSpeed * Time.unscaledDeltaTime);
				}
			}
		}
	}

	public void updateTab(int num){
		Debug.Log ("Updated tab! " + num);
		// The sound plays only when the tab changes, so the initial updateTab(0) in Start is
		// silent.
		if (currentTab != num) {
			sfxManager.sfx.PlayOneShotName ("uiTab");
		}

		pages [1].wrongScene = false;
		pages [2].wrongScene = false;
		// Entries 6 and 7 are always marked wrongScene, so while inactive they keep whatever scale
		// and colour they had.
		pages [6].wrongScene = true;
		pages [7].wrongScene = true;

		currentTab = num;

		for (int i = 0; i < pages.Length; i++) {
			if (pages [i].pageName != string.Empty) {
				if (i == num) {
					pages [i].page.SetActive (true);
					pages [i].active = true;

					// Showing the page named CATALOG also tells the catalogPage component to
					// activate.
					if (pages [i].pageName == "CATALOG") {
						catalogPage.GetComponent<catalogPage> ().activatePage ();
					} 

				} else {
					pages [i].page.SetActive (false);
					pages [i].active = false;
				}
			}
		}
	}

	public void openMessagesTab(){
		StartCoroutine (delayOpen (6));
	}

	public void openPlayerTab(){

		// With time running, the switch waits for the end of the frame; when timeScale is 0 it
		// switches at once.
		if (Time.timeScale > 0) {
			StartCoroutine (delayOpen (0)); //0
		} else {
			updateTab (0); //0
		}
	}

	private IEnumerator delayOpen(int type){
		yield return new WaitForEndOfFrame ();
		updateTab (type); 
	}

	public void tabbedRight(){
		if (!gameObject.activeInHierarchy) {
			return;
		}

		if (SceneManager.GetActiveScene().name == "starmap") {
			// Starmap order runs 0, 6, 7, 3, 4, 5: 0 jumps to 6, 7 jumps to 3, and stepping stops
			// at 5 or the last index.
			if (currentTab == 0 || currentTab == 7) {
				if (currentTab == 0) {
					updateTab (6);
				} else if(currentTab == 7) {
					updateTab (3);
				}
				return;
			} else if (currentTab < pages.Length - 1 && currentTab != 5) {
				updateTab (currentTab + 1);
				return;
			}
		} else {
			// Outside starmap, stepping stops at pages.Length - 3, so the last two entries are not
			// reached by tabbing right.
			if (currentTab < pages.Length - 3) {
				updateTab (currentTab + 1);
				return;
			} 
		}
	}

	public void tabbedLeft(){

		if (!gameObject.activeInHierarchy) {
			return;
		}

		if (SceneManager.GetActiveScene ().name == "starmap") {
			if (currentTab > 0) {
				// Reverses the starmap order: 6 goes back to 0 and 3 back to 7.
				if (currentTab == 6 || currentTab == 3) {
					if (currentTab == 6) {
						updateTab (0);
					} else if (currentTab == 3) {
						updateTab (7);
					}
					return;

				} else {
					updateTab (currentTab - 1);
					return;
				}
			}
		} else {
			if (currentTab > 0) {
				updateTab (currentTab - 1);
				return;
			}
		}
	}
		
}
