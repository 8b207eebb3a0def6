/*
 * Runs the star map dashboard scene. It builds an 8 by 5 grid of seeded star icons around a map
 * position. The player scrolls the grid with keys, arrow buttons or swipes and selects stars, and
 * the map draws selection, history, quest and location lines. Fuel-costed jumps play timed warp
 * sequences that may branch into random encounters or scene loads. Update only eases the camera
 * pose, field of view and warp starfield toward target fields, so each view change just sets those
 * targets. A star's seed is the decimal concatenation of its grid x and y, and that seed
 * reinitialises UnityEngine.Random wherever the star's look, name or planets are produced.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;
using System;

public class starmapManager:MonoBehaviourSingleton<starmapManager> {

	/// <summary>
	/// Shorthand for the singleton instance, which starmapShip uses to reach the player locator.
	/// </summary>
	public static starmapManager manager {
		get {
			return MonoBehaviourSingleton<starmapManager>.Instance;
		}
	}
	
	/// <summary>
	/// True only while the star map, not the solar system, is open; starmapView sets it, the other
	/// views clear it, and pressedCancel reads it.
	/// </summary>
	internal bool starmapActive = false;
	internal bool usingSolarsystem = false;

	public GameObject starMap;
	public GameObject solarSystem;
	public GameObject starIcon;
	public GameObject cameraPos;

	public Camera cam;

	public Text switchButtonText;
	public GameObject switchButton;
	public GameObject flightButton;
	public GameObject menuButton;

	public GameObject shipInfoButton;
	public GameObject dashboardButton;
	public GameObject messagesButton;
	public GameObject topUI;
	public GameObject dashboardUI;

	public GameObject upArrow;
	public GameObject downArrow;
	public GameObject leftArrow;
	public GameObject rightArrow;
	public sunManager sun;
	public Transform starParent;
	/// <summary>
	/// Marker for the ship's own system; UpdatePlayerLocator places it on the grid, and each
	/// selection snaps it onto the ship's star icon when that icon is in the grid.
	/// </summary>
	public starmapStar m_PlayerPosition;
	public RectTransform selected; 
	public Text systemName;
	public Text fuelCost;
	public Text seedText;
	public GameObject goButton;
	public GameObject landGoButton;
	public solarsystemManager solarS;
	
	public GameObject ludStars;
	public ParticleSystem warpStars;
	public AudioClip hyperspaceSound;
	public AudioClip starMapSound;
	public AudioClip solarSystemSound;
	public AudioClip selectClick;
	public Color[] sunColors;

	/// <summary>
	/// Colour mixed from sunColors for the most recently selected star, derived from that star's
	/// seed in delayStarSelected.
	/// </summary>
	public static Color sunColor;

	public Color starColor = Color.white;
	public Color currentStarColor = Color.green;
	public Color missionStarColor = Color.green;

	public Image waypointLine;
	public Image[] questLines;
	public Image[] locationLines;
	/// <summary>
	/// Length of the jump history in oldPath; once this many hops are stored, the oldest drops off.
	/// </summary>
	public static int oldWaypointSize = 5;

	public RenderTexture catFace;
	public AudioClip updateSound;

	public Text lowFuelWarning;
	public GameObject checkpointYesButton;
	public GameObject checkpointNoButton;
	public GameObject lowFuelHint;

	public debugType encounterDebug = debugType.none;
	public starmapShip starShip;
	public flightPlanetsManager flightPlanet;

	/// <summary>
	/// Grid position of the system the ship is in. It is static and read by the path builders,
	/// changes only when a jump completes, and is saved as mapPosX and mapPosY.
	/// </summary>
	public static IntVector2 shipPos;

	/// <summary>
	/// Centre of the grid currently drawn; scrolling shifts it by one cell without moving the ship.
	/// </summary>
	private IntVector2 currentPos;
	/// <summary>
	/// Seed of the ship's system; 49994999 is the concatenation of the default start position 4999,
	/// 4999.
	/// </summary>
	private int shipSeed = 49994999;
	/// <summary>
	/// Seed of the highlighted star; -1, set by turnOffSelected, means nothing is selected.
	/// </summary>
	private int selectedSeed;
	/// <summary>
	/// Grid spacing in UI units between neighbouring icons, and also the distance one scroll step
	/// slides the grid.
	/// </summary>
	private float starDist = 32;
	/// <summary>
	/// False while lerpMap animates a scroll; generateMap sets it back, so only one step runs at a
	/// time.
	/// </summary>
	private bool canMove = true;

	internal bool usingStarmap = true;
	private Vector3 ipadDashboardPos;
	private Vector3 dashboardPos;
	private Vector3 dashboardRot;
	private Vector3 windowPos;
	private Vector3 windowRot;

	private Vector3 targetPos;
	private Vector3 targetRot;

	private float ludTrans = 0.5f;
	private Vector3 ludTargetPos = new Vector3(0, 16, 402);
	private float ludSize = 0;

	private bool usingUpArrow;
	private bool usingDownArrow;
	private bool usingLeftArrow;
	private bool usingRightArrow;

	/// <summary>
	/// Position the star map recentres on when it is reopened; solarSystemView resets it to the
	/// ship and showSystemOnMap points it elsewhere.
	/// </summary>
	private IntVector2 mapPos;

	private float targetFOV = 60;
	private float travelFuelCost = 0;
	private string currentSystemName = string.Empty;

	/// <summary>
	/// Width the selection line grows toward in Update; zero keeps it hidden.
	/// </summary>
	private float destSize = 0;

	/// <summary>
	/// Quest line reveal state: Update grows questLines one after another from zero to their stored
	/// questSizes, with lineGoTime running from 0 to 1 for each line.
	/// </summary>
	private bool animatingQuestLines = false;
	private int questLineCount = 0;
	private float lineGoTime = 0;
	private float[] questSizes;
	private float[] locationSizes;

	/// <summary>
	/// Seconds since the last selection; it starts at 1 so a first tap never counts as a double
	/// tap.
	/// </summary>
	private float doubleTapCounter = 1;
	private bool canSwipe = false;
	private float swipeCounter = 0;
	private bool swiped = false;
	private Vector2 startSwipe;
	private Vector2 endSwipe;

	private bool firstTimeAnimating = true;
	private bool drawQuestNow = false;
	private bool traveling = false;
	private bool canSelect = true;

	private IntVector2 questTarget;
	private IntVector2 locationTarget;

	/// <summary>
	/// Star icons of the current grid, rebuilt by every generateMap call and searched by seed or
	/// map position for selection, travel and line drawing.
	/// </summary>
	private List<GameObject> objects;

	/// <summary>
	/// Restores the ship position, builds the grid, selects the ship's star and opens in the window
	/// view. A non-zero saved mapPosX counts as a saved position; otherwise the ship starts at
	/// 4999, 4999. The grid is built before starSelected because selection searches objects for the
	/// ship's seed.
	/// </summary>
	void Start() {
		questSizes = new float[questLines.Length];
		locationSizes = new float[locationLines.Length];

		saveManager.SetString("checkpointScene", string.Empty);

		// oldPath is static and must already hold entries before LoadOldWaypoints is called.
		oldPath = new waypoint[oldWaypointSize];
		for(var i=0;i<oldPath.Length;i++){
			oldPath[i] = new waypoint();
			oldPath[i].start = new IntVector2();
			oldPath[i].end = new IntVector2();
		}

		if(saveSystem.saveSys!=null){
			saveSystem.saveSys.LoadOldWaypoints();
		}

		tempWaypoint = new waypoint();
		tempWaypoint.start = new IntVector2();
		tempWaypoint.end = new IntVector2();

		if(faderManager.fader!=null){
			faderManager.fader.doFadeIn ();
		}
		// Camera poses for the dashboard view (with an iPad variant) and the window view, given as
		// local positions and Euler angles.
		ipadDashboardPos = new Vector3(0,0.95f,2.67f);
		dashboardPos = new Vector3(0,0.846f,2.818f);
		dashboardRot = new Vector3(31.81190f,0,0);
		windowPos = new Vector3(0,1.15f,2.03f);
		windowRot = new Vector3(9.030499f,0,0);

		targetPos = dashboardPos;
		targetRot = dashboardRot;
		
		turnOffSelected();

		objects = new List<GameObject>();
		
		currentPos = new IntVector2();

		if(saveManager.GetInt("mapPosX")!=0){
			currentPos.x = saveManager.GetInt("mapPosX");
			currentPos.y = saveManager.GetInt("mapPosY");

			shipPos = new IntVector2();
			shipPos.x = currentPos.x;
			shipPos.y = currentPos.y;

			// Example: a saved position of 5001, 4998 gives shipSeed int.Parse("50014998") =
			// 50014998.
			shipSeed = int.Parse (currentPos.x.ToString()+currentPos.y.ToString());
		}else{
			shipPos = new IntVector2();
			currentPos.x = 4999;
			currentPos.y = 4999;

			shipPos.x = 4999;
			shipPos.y = 4999;
		}

		mapPos = new IntVector2();
		mapPos.x = currentPos.x;
		mapPos.y = currentPos.y;

		// While a waypoint animation is pending, quest lines stay hidden until delayUpdateMission
		// reveals them.
		if(storyManager.story.doWaypointAnimation==1){
			drawQuestNow = false;
		}else{
			drawQuestNow = true;
		}

		generateMap(currentPos);
		starSelected(shipSeed);
		sun.updateSunColor();

		StartCoroutine(animateWindow());

		podManager.pod.usingCheckpoint = false;
	}

	public void upArrowState(bool state){
		usingUpArrow = state;
	}
	public void downArrowState(bool state){
		usingDownArrow = state;
	}
	public void leftArrowState(bool state){
		usingLeftArrow = state;
	}
	public void rightArrowState(bool state){
		usingRightArrow = state;
	}


	/// <summary>
	/// Turns input into direction flags, grows the quest and selection lines, steps the map while
	/// movement is allowed, and eases the camera, starfield and field of view toward their targets.
	/// </summary>
	void Update(){
		doubleTapCounter+=Time.unscaledDeltaTime;
		// A held key sets its flag again every frame, so scrolling repeats one step per lerpMap
		// animation for as long as the key is held; key-up clears the flag.
		if(Input.GetKey(KeyCode.A)){
			leftArrowState(true);
		}if(Input.GetKeyUp(KeyCode.A)){
			leftArrowState(false);
		}
		if(Input.GetKey(KeyCode.D)){
			rightArrowState(true);
		}if(Input.GetKeyUp(KeyCode.D)){
			rightArrowState(false);
		}
		if(Input.GetKey(KeyCode.W)){
			upArrowState(true);
		}if(Input.GetKeyUp(KeyCode.W)){
			upArrowState(false);
		}
		if(Input.GetKey(KeyCode.S)){
			downArrowState(true);
		}if(Input.GetKeyUp(KeyCode.S)){
			downArrowState(false);
		}

		// A swipe can only start in the middle half of the screen width and above the bottom
		// third; on 1920 by 1080 that is x between 480 and 1440 and y above 360.
		if(Input.GetMouseButtonDown(0)){
			if(Input.mousePosition.x>Screen.width/4){
				if(Input.mousePosition.x<Screen.width/4*3){
					if(Input.mousePosition.y>Screen.height/3){
						canSwipe = true;
						swipeCounter = 0;
						startSwipe = Input.mousePosition;
					}
				}
			}
		}
		if(canSwipe){
			swipeCounter+=Time.deltaTime;
		}
		// The release counts as a swipe only within 0.2 seconds of the press and more than 40
		// pixels from where it started; the larger axis decides the direction.
		if(Input.GetMouseButtonUp(0)&&canSwipe&&swipeCounter<0.2f){
			endSwipe = Input.mousePosition;

			float dist = Vector2.Distance(startSwipe,endSwipe);
			if(dist>40){
				swiped = true;
				canSwipe = false;
				float verticalMag = Mathf.Abs(startSwipe.x - endSwipe.x);
				float horizontalMag = Mathf.Abs (startSwipe.y - endSwipe.y);

				// verticalMag holds the horizontal change. Dragging left sets the right flag and
				// dragging down (screen y falls) sets the up flag, so the grid slides the way the
				// finger moved.
				if (verticalMag > horizontalMag) {
					if(endSwipe.x < startSwipe.x){
						usingRightArrow = true;
					}else{
						usingLeftArrow = true;
					}
				} 
				if (horizontalMag > verticalMag) {
					if(endSwipe.y < startSwipe.y){
						usingUpArrow = true;
					}else{
						usingDownArrow = true;
					}
				}
			}
		}
		// Grows one quest line at a time, adding three units of lineGoTime per second, about a
		// third of a second per line. A negative starting lineGoTime acts as a delay because Lerp
		// clamps t to zero.
		if(animatingQuestLines){
			lineGoTime+=Time.deltaTime*3;

			RectTransform temp = questLines[questLineCount].GetComponent <RectTransform>();
			temp.sizeDelta = new Vector2(Mathf.Lerp(0,questSizes[questLineCount],lineGoTime),2);
			
			if(lineGoTime>1){
				lineGoTime = 0;
				questLineCount++;
			}
			if(questLineCount>=questLines.Length){
				animatingQuestLines = false;
				questLineCount = 0;
			}
		}
		// Eases the selection line toward destSize; drawWaypoint first sets it to zero width, so
		// the line visibly extends.
		waypointLine.GetComponent<RectTransform>().sizeDelta = new Vector2(Mathf.Lerp(waypointLine.GetComponent<RectTransform>().sizeDelta.x,destSize,Time.deltaTime*8),2);

		// Each branch clears the other flags, so only one direction runs per step, with priority
		// up, down, left, right.
		if(canMove){
			if(usingUpArrow){
				usingDownArrow = false;
				usingLeftArrow = false;
				usingRightArrow = false;

				// lerpMap(3) slides the grid down by starDist while currentPos moves up one row;
				// the grid is rebuilt around the new centre when the slide ends.
				currentPos.y+=1;
				StartCoroutine (lerpMap(3));
			}
			if(usingDownArrow){
				usingLeftArrow = false;
				usingRightArrow = false;
				usingUpArrow = false;

				currentPos.y-=1;
				StartCoroutine (lerpMap(0));
			}
			if(usingLeftArrow){
				usingDownArrow = false;
				usingRightArrow = false;
				usingUpArrow = false;

				currentPos.x-=1;
				StartCoroutine (lerpMap(2));
			}
			if(usingRightArrow){
				usingLeftArrow = false;
				usingDownArrow = false;
				usingUpArrow = false;

				currentPos.x+=1;
				StartCoroutine (lerpMap(1));
			}

			// A swipe yields a single step, so its flags are cleared once the step has started,
			// and selection is blocked for 0.1 seconds so the release does not also pick a star.
			if(swiped){
				usingUpArrow = false;
				usingDownArrow = false;
				usingLeftArrow = false;
				usingRightArrow = false;

				StartCoroutine(resetCanSelect());
				swiped = false;
			}
		}

		// Exponential easing: each frame closes 6 times deltaTime of the remaining gap, so the
		// view-switching methods only set targetPos and targetRot.
		cameraPos.transform.localPosition = Vector3.Lerp(cameraPos.transform.localPosition,targetPos,6*Time.deltaTime);
		cameraPos.transform.localRotation = Quaternion.Lerp(cameraPos.transform.localRotation,Quaternion.Euler(targetRot),6*Time.deltaTime);

		// Stretches the warp starfield along y toward ludSize and moves it toward ludTargetPos at
		// rate ludTrans; the travel coroutines set all three.
		ludStars.transform.localScale = Vector3.Lerp(ludStars.transform.localScale,new Vector3(ludStars.transform.localScale.x, ludSize,ludStars.transform.localScale.z),ludTrans*Time.deltaTime);
		ludStars.transform.position = Vector3.Lerp (ludStars.transform.position, ludTargetPos, ludTrans*Time.deltaTime);

		cam.fieldOfView = Mathf.Lerp(cam.fieldOfView,targetFOV,Time.deltaTime);
	}


	private IEnumerator resetCanSelect(){
		canSelect = false;
		yield return new WaitForSeconds(0.1f);
		canSelect = true;
	}

	/// <summary>
	/// Slides the grid and the ship locator together by one starDist over about 0.2 seconds (goTime
	/// grows by five per second), then rebuilds the grid around currentPos. The rebuild resets
	/// starParent to zero and re-enables movement. dir 0 moves them up, 1 left, 2 right and 3 down,
	/// opposite to the direction the view scrolls.
	/// </summary>
	private IEnumerator lerpMap(int dir){
		// Selection and its line are dropped because the icons they point at are about to be
		// replaced.
		clearWaypoint();
		turnOffSelected();
		canMove = false;

		bool finished = false;
		float goTime = 0;
		Vector3 origPos = starParent.transform.localPosition;
		Vector3 origPosPlayer = m_PlayerPosition.transform.localPosition;
		while(!finished){
			goTime += Time.deltaTime*5;
			if(dir == 0){
				starParent.transform.localPosition = Vector3.Lerp(origPos,origPos+new Vector3(0,starDist,0),goTime);
				m_PlayerPosition.transform.localPosition = Vector3.Lerp(origPosPlayer,origPosPlayer+new Vector3(0,starDist,0),goTime);
			}if(dir == 1){
				starParent.transform.localPosition = Vector3.Lerp(origPos,origPos-new Vector3(starDist,0,0),goTime);
				m_PlayerPosition.transform.localPosition = Vector3.Lerp(origPosPlayer,origPosPlayer-new Vector3(starDist,0,0),goTime);

			}if(dir == 2){
				starParent.transform.localPosition = Vector3.Lerp(origPos,origPos+new Vector3(starDist,0,0),goTime);
				m_PlayerPosition.transform.localPosition = Vector3.Lerp(origPosPlayer,origPosPlayer+new Vector3(starDist,0,0),goTime);

			}if(dir==3){
				starParent.transform.localPosition = Vector3.Lerp(origPos, origPos-new Vector3(0,starDist,0),goTime);
				m_PlayerPosition.transform.localPosition = Vector3.Lerp(origPosPlayer,origPosPlayer-new Vector3(0,starDist,0),goTime);

			}
			yield return new WaitForEndOfFrame();
			// The last frame drawn has goTime of at least 1, so the grid sits exactly one cell
			// over when the rebuild swaps in the recentred grid.
			if(goTime >= 1){
				finished = true;
				generateMap(currentPos);
			}
		}
	}

	/// <summary>
	/// Destroys the previous icons and builds 8 columns by 5 rows centred on pos. Column j maps to
	/// x offset j minus 4 (from -4 to 3) and row i to y offset i minus 2. Border icons are made
	/// uninteractable, leaving the inner 6 by 3 selectable. Each icon is coloured as the ship star,
	/// a plain star or the story target, then jittered and scaled from its own seed, so every
	/// rebuild draws it the same.
	/// </summary>
	private void generateMap(IntVector2 pos){
		UpdatePlayerLocator(pos);
		bool canDraw = true;
		for(int j=0;j<objects.Count;j++){
			if(objects[j].gameObject!=null){
				Destroy(objects[j].gameObject);
			}
		}
		starParent.localPosition = Vector3.zero;
		objects = new List<GameObject>();

		int numitems = 8;
		int vertitems = 5;

		int storyX = 0;
		int storyY = 0;
		// When a story exists but reports no position, story colouring and quest lines are
		// skipped.
		if(storyManager.story){
			IntVector2 pos1 = storyManager.story.getStoryPos();
			if(pos1!=null){
				storyX = pos1.x;
				storyY = pos1.y;
			}else{
				canDraw = false;
			}
		}

		for(int i=0;i<vertitems;i++){
			for(int j=0;j<numitems;j++){

				int starPosX = (j-(Mathf.FloorToInt(numitems/2)));
				int starPosY = (i-(Mathf.FloorToInt(vertitems/2)));

				GameObject temp = (GameObject)Instantiate(starIcon,new Vector3(0,0,0),Quaternion.Euler(0,0,0));
				if(i==0||i==vertitems-1||j==0||j==numitems-1){
					temp.GetComponent<starmapStar>().setUninteractable();
				}
				// The centre icon is the star at pos itself; with a controller it is selected one
				// frame later so UI focus lands on it.
				if(i==vertitems/2&&j==numitems/2){
					if(starmapController.controller){
						if(starmapController.controller.usingController){
							StartCoroutine(delayControllerSelect(temp));
						}
					}
				}
				temp.transform.SetParent(starParent);

				RectTransform trans = temp.GetComponent<RectTransform>();
				// Example: j = 0 gives starPosX -4 and x = -4 * 32 + 16 = -112; the half-cell
				// shift balances the even column count.
				trans.localPosition = new Vector2(starPosX*starDist+(starDist/2),starPosY*starDist);

				var xPos = pos.x + starPosX;
				var YPos = pos.y + starPosY;
				// Example: x 5001 and y 4998 concatenate to seed 50014998; shipSeed follows the
				// same rule, so the comparison below finds the ship's star.
				var currentSeed = int.Parse (xPos.ToString()+YPos.ToString());

				if(currentSeed == shipSeed){
					temp.GetComponent<Image>().color = currentStarColor;
				}else{
					temp.GetComponent<Image>().color = starColor;
				}

				if(canDraw){
					if(storyX ==xPos && storyY == YPos){
						temp.GetComponent<Image>().color = missionStarColor;
					}
				}

				IntVector2 tempPos = new IntVector2();
				tempPos.x = xPos;
				tempPos.y = YPos;
				temp.GetComponent<starmapStar>().setSolarInfo(currentSeed,tempPos);

				// Reseeding with the star's seed makes the name, jitter and scale below come out
				// the same each time this star is built.
				UnityEngine.Random.InitState(currentSeed);

				string sysName = GetComponent<nameGenerator>().getSystemName();


				// scramble star positions
				trans.localPosition = new Vector3(UnityEngine.Random.Range(-10,10),UnityEngine.Random.Range(-10,10),0)+trans.localPosition;
				
				// scramble star sizes
				var randomScale = UnityEngine.Random.Range(0.3f,0.6f);
				trans.localScale = new Vector2(randomScale,randomScale);

				objects.Add(temp);
			}
		}

		// Movement unlocks only once the new grid exists, ending the scroll lock taken in lerpMap.
		canMove = true;

		drawOldWaypoints();

		if(canDraw){
			if(drawQuestNow){
				drawQuestLines();
			}
		}

		// A location target of 0, 0 counts as no target.
		if(locationTarget!=null){
			if(locationTarget.x!=0||locationTarget.y!=0){
				drawLocationLines();
			}
		}
	}

	/// <summary>
	/// Places the ship marker on the grid cell of shipPos relative to the map centre; pX and pY
	/// reduce to the x and y differences. Example: ship at 5000, 4999 on a map centred on 4999,
	/// 4999 gives pX 1, so x = 1 * 32 + 16 = 48. The marker is then jittered from the ship's seed;
	/// a ship outside the grid lands outside the visible cells.
	/// </summary>
	private void UpdatePlayerLocator(IntVector2 starmapPos){
		int xDifferential = shipPos.x - starmapPos.x;
		int yDifferential = shipPos.y - starmapPos.y;

		// 4 = (8 - (8/2))
		int pX = 4 + xDifferential - (Mathf.FloorToInt(8/2));
		// 2 = (5 - (5/2))
		int pY = 2 + yDifferential - (Mathf.FloorToInt(5/2));

		int compoundSeed = int.Parse(shipPos.x.ToString() + shipPos.y.ToString());


		Vector2 position = new Vector2(pX*starDist+(starDist/2),pY*starDist);
		m_PlayerPosition.transform.localPosition = new Vector2(pX*starDist+(starDist/2),pY*starDist);

		UnityEngine.Random.InitState(compoundSeed);
		m_PlayerPosition.transform.localPosition = new Vector3(UnityEngine.Random.Range(-10,10),UnityEngine.Random.Range(-10,10),0)+m_PlayerPosition.transform.localPosition;
		
	}

	/// <summary>
	/// Waits a frame so the grid is in place, then marks the icon selected and adds a ButtonManager
	/// so controller focus goes to its button. It does nothing if a scroll has started or the icon
	/// has been destroyed in the meantime.
	/// </summary>
	private IEnumerator delayControllerSelect(GameObject tempStar){
		yield return new WaitForEndOfFrame();
		if(canMove&&(bool)tempStar){
			starmapStar tempOb = tempStar.GetComponent<starmapStar>();
			tempOb.setAsSelected();
			ButtonManager b = tempOb.button.gameObject.AddComponent<ButtonManager>();
			b.selectOnEnable = true;
			b.RecheckForSelectOnEnabled();
		}
	}

	/// <summary>
	/// Entry point for pointer selection. starControllerSelected differs only by zeroing
	/// doubleTapCounter first, so a controller press on the already selected star counts as a
	/// double tap and starts travel.
	/// </summary>
	public void starSelected(int seed){
		StartCoroutine(delayStarSelected(seed,false));
	}
	public void starControllerSelected(int seed){
		doubleTapCounter = 0;
		StartCoroutine(delayStarSelected(seed,false));
	}
	/// <summary>
	/// Zeroes the double-tap timer while the star map is open. Selecting the selected star within
	/// 0.2 seconds then travels, and selecting the ship's own star does not switch views.
	/// </summary>
	public void pressedAction(){
		if(usingStarmap&&!usingSolarsystem){
			doubleTapCounter = 0;
		}

	}

	/// <summary>
	/// Re-selecting the already selected ship star after more than 0.2 seconds switches views
	/// instead of reselecting. Otherwise it waits a frame and reattaches the locator to the ship's
	/// icon. It then moves the highlight onto the chosen icon and fills the name, Go button and
	/// sunColor from its seed. A second selection of the same non-ship star within 0.2 seconds asks
	/// checkForDistance to travel. Nothing happens while selection is blocked after a swipe or
	/// while a dialogue is open.
	/// </summary>
	private IEnumerator delayStarSelected(int seed, bool controllerClick){
		if(usingStarmap){
			if(shipSeed == seed){
				if(selectedSeed == seed){
					if(doubleTapCounter > 0.2f){
						toggleDashboardView();
						yield break;
					}
				}
			}
		}
		yield return new WaitForEndOfFrame();
		if(!canSelect || npcDialogue.dialogue.isDialogueActive()){
			yield break;
		}
		bool doTravel = false;
		clearWaypoint();
		GameObject playerStar = null;
		GameObject selectedStar = null;

		for(int j=0;j<objects.Count;j++){
			if(objects[j].gameObject.GetComponent<starmapStar>().getSeed() == shipSeed){
				playerStar = objects[j].gameObject;
				// The locator moves under starParent's parent at the ship icon's world position
				// and takes the icon's seed and map position; the distance and the waypoint start
				// are then measured from it.
				m_PlayerPosition.transform.parent = playerStar.transform.parent.parent;
				m_PlayerPosition.transform.position = playerStar.transform.position;
				starmapStar templiStar = playerStar.GetComponent<starmapStar>();
				m_PlayerPosition.setSolarInfo(templiStar.seed, templiStar.getMapPos());
			}
		}

		if(seed!=shipSeed){
			GetComponent<AudioSource>().PlayOneShot(selectClick);
		}
		for(int i=0;i<objects.Count;i++){
			if(objects[i].gameObject.GetComponent<starmapStar>().getSeed()==seed){
				selectedStar = objects[i].gameObject;
				IntVector2 tempPos = objects[i].gameObject.GetComponent<starmapStar>().getMapPos();

				if(selectedSeed == seed){
					if(selectedSeed!=shipSeed){
						if(doubleTapCounter < 0.2f){
							doTravel = true;
						}
					}
				}



				selectedSeed = seed;
				selected.position = objects[i].transform.position;

				Debug.Log("Starmap inited star selected seed: " + seed);
				// The star's own seed drives its name and the sun colour below, so both come out
				// the same every time this star is selected.
				UnityEngine.Random.InitState(seed);
				systemName.text = GetComponent<nameGenerator>().getSystemName();
				if(seed!=shipSeed){
					goButton.SetActive(true);
				}else{
					currentSystemName = systemName.text;
					goButton.SetActive(false);
				}
				turnOnSelected();

				// Each channel is the first sample plus half the second: red (1,0,0,1) and blue
				// (0,0,1,1) give (1,0,0.5,1.5).
				sunColor = (sunColors[UnityEngine.Random.Range(0,sunColors.Length)]*2+sunColors[UnityEngine.Random.Range(0,sunColors.Length)])/2;


			}
		}
		doubleTapCounter = 0;
		// selectedStar is null when the seed is off the current grid; checkForDistance then shows
		// it as unreachable.
		checkForDistance(m_PlayerPosition.gameObject, selectedStar, doTravel);
	}

	/// <summary>
	/// Prices the jump at 1.75 fuel per UI unit of distance between the two local positions;
	/// neighbours about 32 apart cost about 56. If the jump is unaffordable or either side is null
	/// (dist stays -1), travelFuelCost becomes -1 and the warning shows, plus the saved low fuel
	/// hint the first time only. Otherwise the cost is shown as a share of fuelMax, the line is
	/// drawn, and a double tap starts travel. tempWaypoint receives the hop for the jump history.
	/// </summary>
	private void checkForDistance(GameObject current, GameObject selected, bool doTravel){
		float dist = -1;

		if(current==null||selected==null){
			dist = -1;
		}else{
			RectTransform currentTrans = current.GetComponent<RectTransform>();
			RectTransform selectedTrans = selected.GetComponent<RectTransform>();
			
			dist = Vector2.Distance(currentTrans.localPosition,selectedTrans.localPosition);
			IntVector2 startWaypoint = current.GetComponent<starmapStar>().getMapPos();
			tempWaypoint.start.x = startWaypoint.x;
			tempWaypoint.start.y = startWaypoint.y;
			IntVector2 endWaypoint = selected.GetComponent<starmapStar>().getMapPos();
			tempWaypoint.end.x = endWaypoint.x;
			tempWaypoint.end.y = endWaypoint.y;
		}

		// These locals shadow the fields of the same name; this selectedSeed is the target icon's
		// seed, or -1 when there is no target.
		var refSeed = current!=null ? current.GetComponent<starmapStar>().getSeed() : -1;
		var selectedSeed = selected!=null ? selected.GetComponent<starmapStar>().getSeed() : -1;

		float ft = dist*1.75f;
		bool canTravelNow = false;

		if(dist<0||ft>shipManager.fuel){
			travelFuelCost = -1;
			fuelCost.text = "Not enough fuel!";
			fuelCost.color = Color.magenta;
			lowFuelWarning.enabled = true;
			goButton.SetActive(false);
			int tempHints = saveManager.GetInt("lowFuelHint");
			if(tempHints==0){
				saveManager.SetInt("lowFuelHint",1);
				lowFuelHint.SetActive(true);
			}
			canTravelNow = false;
		}else{
			lowFuelWarning.enabled = false;
			// Go is offered only for a star other than the ship's own.
			if(current!=selected&&refSeed != selectedSeed){
				goButton.SetActive(true);
			}else{
				goButton.SetActive(false);
			}

			travelFuelCost = ft;
			// Example: a cost of 56 with a fuelMax of 200 shows "Fuel cost: 28%".
			if(dist>0&&refSeed != selectedSeed){
				fuelCost.text = "Fuel cost: "+((ft/shipManager.fuelMax)*100).ToString("0")+"%";
			}else{
				if(current==selected||refSeed == selectedSeed){
					fuelCost.text = "You are here.";
				}else{
					fuelCost.text = string.Empty;
				}
			}
			fuelCost.color = Color.white;
			Color tmp = new Vector4(0.1f, 0.65f,0.65f,0.5f);
			drawWaypoint(waypointLine,current.transform.localPosition,selected.transform.localPosition,tmp);
			canTravelNow = true;
		}
		if(doTravel){
			if(canTravelNow){
				travelToSystem();
			}
		}
	}

	/// <summary>
	/// Draws a UI line from start to end: the image pivots at its left middle, sits at start,
	/// rotates by the atan2 angle and is 2.5 times the distance wide. Start 0,0 and end 32,32 give
	/// a width of about 113 at 45 degrees. The selection line starts at zero width and grows toward
	/// destSize in Update. Quest and location lines store their full widths; quest lines start
	/// collapsed while the reveal runs. First sibling order draws the line beneath its siblings.
	/// </summary>
	private void drawWaypoint(Image targetLine,Vector3 start, Vector3 end, Color color){
		destSize = 0;
		Vector3 difference = end - start;
		targetLine.color = color;
		RectTransform targetOb = targetLine.GetComponent<RectTransform>();
		if(targetLine!=waypointLine){
			targetOb.sizeDelta = new Vector2(difference.magnitude*2.5f,2.0f);
		}else{
			targetOb.sizeDelta = new Vector2(0,2);
			destSize = difference.magnitude*2.5f;
		}
		for(int i=0;i<questLines.Length;i++){
			if(targetLine==questLines[i]){
				questSizes[i] = targetOb.sizeDelta.x;
				if(animatingQuestLines){
					targetOb.sizeDelta = new Vector2(0,2);
				}
			}
		}
		for(int i=0;i<locationLines.Length;i++){
			if(targetLine==locationLines[i]){
				locationSizes[i] = targetOb.sizeDelta.x;
			}
		}
		targetOb.pivot = new Vector2(0.0f, 0.5f);
		targetOb.transform.localPosition = start;
		float angle = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
		targetOb.rotation = Quaternion.Euler(0, 0, angle);
		targetOb.transform.SetAsFirstSibling();
	}


	/// <summary>
	/// A class, so assignment shares one object; the code copies x and y field by field wherever
	/// positions must stay independent.
	/// </summary>
	[Serializable]
	public class IntVector2
	{
		public int x;
		public int y;
	}
	
	/// <summary>
	/// One recorded hop; line is the cloned UI image that draws it, created by drawOldWaypoints the
	/// first time both ends are visible.
	/// </summary>
	public class waypoint{
		public GameObject line;
		public IntVector2 start;
		public IntVector2 end;
	}
	/// <summary>
	/// Jump history with the newest hop at index 0, oldWaypointSize entries long; addOldWaypoint
	/// saves it after every jump.
	/// </summary>
	public static waypoint[] oldPath;
	/// <summary>
	/// Hop of the current selection, filled by checkForDistance and copied into the history when
	/// travel starts.
	/// </summary>
	waypoint tempWaypoint;

	/// <summary>
	/// Serialize writes start x, start y, end x, end y in that order, and Deserialize reads them
	/// back in the same order; a failed read is logged and the partly filled object kept.
	/// </summary>
	[Serializable]
	public class saveWaypoint : IUnitySerializable{
		public IntVector2 start;
		public IntVector2 end;

		public void Serialize(UnitySerializer a_UnitySerializer)
		{
			a_UnitySerializer.Serialize(start.x);
			a_UnitySerializer.Serialize(start.y);
			a_UnitySerializer.Serialize(end.x);
			a_UnitySerializer.Serialize(end.y);

		}
		
		public void Deserialize(UnitySerializer a_UnitySerializer)
		{
			try{
				start = new IntVector2();
				start.x = a_UnitySerializer.DeserializeInt();
				start.y = a_UnitySerializer.DeserializeInt();
				end = new IntVector2();
				end.x = a_UnitySerializer.DeserializeInt();
				end.y = a_UnitySerializer.DeserializeInt();
			}catch(Exception e){
				Debug.LogError("Exception deserializing saveWaypoint [" + e + "].");
			}
		}
	}
	
	/// <summary>
	/// Builds a new array with slots 0 to 3 moved to 1 to 4 (for size 5) and writes a copy of the
	/// hop into slot 0. The old last entry falls off, and its line object is destroyed because no
	/// entry refers to it any more. The new history is saved straight away.
	/// </summary>
	private void addOldWaypoint(waypoint newWaypoint){
		waypoint[] newPath = new waypoint[oldWaypointSize];

		for(int i=1;i<newPath.Length;i++){
			newPath[i] = oldPath[i-1];
		}

		if(newPath[0] == null){
			newPath[0] = new waypoint();
			newPath[0].start = new IntVector2();
			newPath[0].end = new IntVector2();
		}
		newPath[0].line = newWaypoint.line;

		newPath[0].start.x = newWaypoint.start.x;
		newPath[0].start.y = newWaypoint.start.y;

		newPath[0].end.x = newWaypoint.end.x;
		newPath[0].end.y = newWaypoint.end.y;

		if(oldPath[oldPath.Length-1] !=null && oldPath[oldPath.Length-1].line!=null){
			Destroy(oldPath[oldPath.Length-1].line);
		}

		oldPath = newPath;
		if(saveSystem.saveSys!=null){
			saveSystem.saveSys.SaveOldWaypoints();
		}
	}

	/// <summary>
	/// For each recorded hop, looks up both end stars in the current grid by map position. When
	/// both are visible the hop is drawn in faint teal, cloning waypointLine the first time; when
	/// either end is off the grid, its existing line collapses to zero width.
	/// </summary>
	private void drawOldWaypoints(){
		GameObject start = null;
		GameObject end = null;
		Color wayPointColor = new Vector4(0.0f, 0.243f, 0.309f, 0.4f);
		for(int i=0;i<oldPath.Length;i++){
			if(oldPath[i]!=null){
				start = null;
				end = null;
				for(int j=0;j<objects.Count;j++){
					IntVector2 temp = objects[j].GetComponent<starmapStar>().getMapPos();
					if(temp.x == oldPath[i].start.x && temp.y == oldPath[i].start.y){
						start = objects[j].gameObject;
					}
					if(temp.x == oldPath[i].end.x && temp.y == oldPath[i].end.y){
						end = objects[j].gameObject;
					}
				}

				if(start!=null&&end!=null){
					if(oldPath[i].line!=null){
						drawWaypoint(oldPath[i].line.GetComponent<Image>(),start.GetComponent<RectTransform>().localPosition,end.GetComponent<RectTransform>().localPosition,wayPointColor);
					}else{
						GameObject temp = (GameObject)Instantiate(waypointLine.gameObject,waypointLine.GetComponent<RectTransform>().position,waypointLine.transform.rotation);
						temp.transform.SetParent(waypointLine.transform.parent);
						temp.GetComponent<RectTransform>().localScale = waypointLine.GetComponent<RectTransform>().localScale;

						oldPath[i].line = temp;
						drawWaypoint(oldPath[i].line.GetComponent<Image>(),start.GetComponent<RectTransform>().localPosition,end.GetComponent<RectTransform>().localPosition,wayPointColor);
					}

				}else if(oldPath[i].line!=null){
					oldPath[i].line.GetComponent<RectTransform>().sizeDelta = new Vector2(0,2);
				}
			}
		}
	}

	/// <summary>
	/// Draws the route from the ship to the story position as grid steps, each moving x and y one
	/// unit toward the target at once, so diagonal moves come first. Ship 4999, 4999 and target
	/// 5002, 5000 give the points 4999,4999; 5000,5000; 5001,5000; 5002,5000, which is three
	/// segments. Only segments with both ends in the current grid get a line, taken from questLines
	/// in order. A ship already on the target yields an empty path. Without a story the target is
	/// 4999, 4999.
	/// </summary>
	private void drawQuestLines(){
		if(storyManager.story!=null){
			questTarget = new IntVector2();
			IntVector2 targetLoc = storyManager.story.getStoryPos();
			questTarget.x = targetLoc.x;
			questTarget.y = targetLoc.y;
		}else{
			questTarget = new IntVector2();
			questTarget.x = 4999;
			questTarget.y = 4999;
		}

		for(int i=0;i<questLines.Length;i++){
			questLines[i].GetComponent<RectTransform>().sizeDelta = new Vector2(0,2);
		}

		List<IntVector2> totalPath = new List<IntVector2>();
		IntVector2 tempPos = new IntVector2();
		tempPos.x = shipPos.x;
		tempPos.y = shipPos.y;
		while(tempPos.x != questTarget.x || tempPos.y != questTarget.y){
			IntVector2 newPath = new IntVector2();
			newPath.x = tempPos.x;
			newPath.y = tempPos.y;
			totalPath.Add (newPath);

			if(tempPos.x<questTarget.x){
				tempPos.x+=1;
			}if(tempPos.x>questTarget.x){
				tempPos.x-=1;
			}
			if(tempPos.y<questTarget.y){
				tempPos.y+=1;
			}if(tempPos.y>questTarget.y){
				tempPos.y-=1;
			}
			if(tempPos.x == questTarget.x&&tempPos.y==questTarget.y){
				IntVector2 finalPath = new IntVector2();
				finalPath.x = tempPos.x;
				finalPath.y = tempPos.y;
				totalPath.Add (finalPath);
			}
		}

		GameObject start = null;
		GameObject end = null;
		int lineCount = 0;
		for(int i=0;i<totalPath.Count;i++){
			start = null;
			end = null;
			for(int j=0;j<objects.Count;j++){
				IntVector2 temp = objects[j].GetComponent<starmapStar>().getMapPos();
				if(temp.x == totalPath[i].x && temp.y == totalPath[i].y){
					start = objects[j].gameObject;
				}
				if(i+1<totalPath.Count){
					if(temp.x == totalPath[i+1].x && temp.y == totalPath[i+1].y){
						end = objects[j].gameObject;
					}
				}
			}

			if(start!=null&&end!=null){
				Color tmp = new Vector4(0f, 1f,0f,0.3f);
				drawWaypoint(questLines[lineCount],start.GetComponent<RectTransform>().localPosition,end.GetComponent<RectTransform>().localPosition,tmp);
				lineCount+=1;
			}
		}
	}

	/// <summary>
	/// Stores a copy of the target and draws its route at once; generateMap redraws the route after
	/// each rebuild unless the target is 0, 0.
	/// </summary>
	public void setTargetLocation(IntVector2 targetLoc){
		locationTarget = new IntVector2();
		locationTarget.x = targetLoc.x;
		locationTarget.y = targetLoc.y;
		
		drawLocationLines();
	}

	/// <summary>
	/// Uses the same step path and segment matching as drawQuestLines, but toward locationTarget,
	/// drawing magenta lines from locationLines.
	/// </summary>
	private void drawLocationLines(){
		for(int i=0;i<locationLines.Length;i++){
			locationLines[i].GetComponent<RectTransform>().sizeDelta = new Vector2(0,2);
		}
		
		List<IntVector2> totalPath = new List<IntVector2>();
		IntVector2 tempPos = new IntVector2();
		tempPos.x = shipPos.x;
		tempPos.y = shipPos.y;
		while(tempPos.x != locationTarget.x || tempPos.y != locationTarget.y){
			IntVector2 newPath = new IntVector2();
			newPath.x = tempPos.x;
			newPath.y = tempPos.y;
			totalPath.Add (newPath);
			
			if(tempPos.x<locationTarget.x){
				tempPos.x+=1;
			}if(tempPos.x>locationTarget.x){
				tempPos.x-=1;
			}
			if(tempPos.y<locationTarget.y){
				tempPos.y+=1;
			}if(tempPos.y>locationTarget.y){
				tempPos.y-=1;
			}
			if(tempPos.x == locationTarget.x&&tempPos.y==locationTarget.y){
				IntVector2 finalPath = new IntVector2();
				finalPath.x = tempPos.x;
				finalPath.y = tempPos.y;
				totalPath.Add (finalPath);
			}
		}
		
		GameObject start = null;
		GameObject end = null;
		int lineCount = 0;
		for(int i=0;i<totalPath.Count;i++){
			start = null;
			end = null;
			for(int j=0;j<objects.Count;j++){
				IntVector2 temp = objects[j].GetComponent<starmapStar>().getMapPos();
				if(temp.x == totalPath[i].x && temp.y == totalPath[i].y){
					start = objects[j].gameObject;
				}
				if(i+1<totalPath.Count){
					if(temp.x == totalPath[i+1].x && temp.y == totalPath[i+1].y){
						end = objects[j].gameObject;
					}
				}
			}
			
			if(start!=null&&end!=null){
				Color tmp = new Vector4(1f, 0f,1f,0.3f);
				drawWaypoint(locationLines[lineCount],start.GetComponent<RectTransform>().localPosition,end.GetComponent<RectTransform>().localPosition,tmp);
				lineCount+=1;
			}
		}
	}
	
	/// <summary>
	/// Collapses every history line to zero width while keeping the recorded hops.
	/// </summary>
	private void clearOldWaypoints(){
		for(int i=0;i<oldPath.Length;i++){
			if(oldPath[i]!=null&&oldPath[i].line!=null){
				oldPath[i].line.GetComponent<RectTransform>().sizeDelta = new Vector2(0,2);
			}
		}
	}

	/// <summary>
	/// Hides the selection line at once and stops Update from growing it back.
	/// </summary>
	private void clearWaypoint(){
		destSize = 0;
		waypointLine.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
	}

	/// <summary>
	/// Resetting selectedSeed to -1 means the next selection is never treated as a second tap on
	/// the same star.
	/// </summary>
	public void turnOffSelected(){
		selectedSeed = -1;
		goButton.SetActive(false);
		lowFuelWarning.enabled = false;
		selected.gameObject.SetActive(false);
	}

	private void turnOnSelected(){
		selected.gameObject.SetActive(true);
	}

	public void travelToSystem(){
		StartCoroutine(doTravel());
	}

	/// <summary>
	/// Runs the jump sequence, about 6.5 seconds. It deducts the fuel computed earlier, records the
	/// hop, moves the ship and map positions to the selected star (saved as mapPosX and mapPosY)
	/// and hides the UI. It then eases the camera to the window and plays the warp by raising the
	/// FOV to 90 and stretching the starfield, then restores both. One jump in five, or every jump
	/// while debugWarp is set, starts a warp encounter; only jumps without one go on to
	/// finishSystemTravel.
	/// </summary>
	private IEnumerator doTravel(){
		flightPlanet.clearPlanets();
		traveling = true;
		// travelFuelCost comes from checkForDistance, where -1 marks an unaffordable or missing
		// target.
		if(travelFuelCost>0){
			fuelCost.text = string.Empty;
			shipManager.fuel-=travelFuelCost;
		}else{
			yield return false;
		}
		
		addOldWaypoint(tempWaypoint);
		sun.fullWarpAnimation();
		// Finds the selected icon by seed; if it is no longer in the grid, the positions stay
		// unchanged.
		for(int i=0;i<objects.Count;i++){
			if(objects[i].GetComponent<starmapStar>().getSeed()==selectedSeed){
				IntVector2 tempPos = objects[i].GetComponent<starmapStar>().getMapPos();
				mapPos.x = tempPos.x;
				mapPos.y = tempPos.y;
				saveManager.SetInt("mapPosX",mapPos.x);
				saveManager.SetInt("mapPosY",mapPos.y);
				currentPos.x = mapPos.x;
				currentPos.y = mapPos.y;

				shipPos.x = currentPos.x;
				shipPos.y = currentPos.y;
			}
		}


		currentSystemName = systemName.text;

		upArrow.SetActive(false);
		downArrow.SetActive(false);
		leftArrow.SetActive(false);
		rightArrow.SetActive(false);

		GetComponent<AudioSource>().PlayOneShot(starMapSound);

		targetPos = windowPos;
		targetRot = windowRot;
		starMap.SetActive(false);
		solarSystem.SetActive(false);
		goButton.SetActive(false);
		switchButton.SetActive(false);
		flightButton.SetActive(false);
		menuButton.SetActive(false);
		systemName.enabled = false;

		yield return new WaitForSeconds(1);

		GetComponent<AudioSource>().PlayOneShot(hyperspaceSound);
		targetFOV = 90;
		ludSize = 24;
		warpStars.Play();
		ludTargetPos = new Vector3(0,16,874);
		ludTrans = 0.5f;
		yield return new WaitForSeconds(1.5f);
		cameraPos.BroadcastMessage("doCameraShake",3f,SendMessageOptions.DontRequireReceiver);

		// if debug warp is on, always do the encounter
		yield return new WaitForSeconds(1);
		int doWarpEncounter = UnityEngine.Random.Range(0,5);
		if(encounterManager.manager.debugWarp>-1){
			doWarpEncounter = 0;
		}
		if(doWarpEncounter==0){
			encounterManager.manager.doRandomWarpEncounter();
		}
		yield return new WaitForSeconds(2);

		warpStars.Stop();
		ludSize = 0;
		ludTargetPos = new Vector3(0,16,402);
		ludTrans = 1;
		targetFOV = 60;
		yield return new WaitForSeconds(1);
		if(doWarpEncounter!=0){
			StartCoroutine(finishSystemTravel(1.5f));
		}
	}

	/// <summary>
	/// Returns the camera to the dashboard pose, using the iPad variant when the scaler reports
	/// one. It then recomputes shipSeed from the new currentPos and rebuilds the grid so the new
	/// ship star is marked. Finally it opens the solar system view of the arrival system.
	/// </summary>
	public IEnumerator finishSystemTravel(float delay){
		yield return new WaitForSeconds(delay);

		ipadStarmapScaler scaler = this.GetComponent<ipadStarmapScaler>();
		if(scaler.usingIpad == false){
			targetPos = dashboardPos;
			targetRot = dashboardRot;
		}else{
			targetPos = ipadDashboardPos;
			targetRot = dashboardRot;
		}
		
		yield return new WaitForSeconds(1);
		systemName.enabled = true;
		switchButton.SetActive(true);
		menuButton.SetActive(true);
		
		turnOffSelected();

		shipSeed = int.Parse (currentPos.x.ToString()+currentPos.y.ToString());

		generateMap(currentPos);
		solarSystemView();

		traveling = false;
	}

	/// <summary>
	/// Before landing, checks for a saved checkpoint. A story planet qualifies when checkpointId is
	/// above zero; a static planet qualifies when its story scene name equals the saved
	/// checkpointScene and replayCheckpointId is above zero. Either case asks the player through
	/// setupCheckpointDecision. Otherwise it starts the long approach, or the short one when
	/// isFlight is set.
	/// </summary>
	public void travelToPlanet(int planetSeed, bool isFlight){
		bool haveCheckpoint = false;
		bool haveRCheckpoint = false;

		bool isStoryPlanet = storyManager.story.isStoryPlanet(planetSeed);
		if(isStoryPlanet){	
			int checkp = saveManager.GetInt ("checkpointId");
			if(checkp>0){
				haveCheckpoint = true;
			}
		}else{
			bool isStaticPlanet = storyManager.story.isStaticPlanet(planetSeed);
			if(isStaticPlanet){
				string sceneName = storyManager.story.getStoryName(planetSeed);
				string checkName = saveManager.GetString ("checkpointScene");
				if(sceneName == checkName){
					int checkp = saveManager.GetInt ("replayCheckpointId");
					if(checkp>0){
						haveRCheckpoint = true;
					}
				}
			}
		}
 		
		if(haveCheckpoint == false && haveRCheckpoint == false){
			if(!isFlight){
				StartCoroutine(doPlanetTravel(planetSeed));
			}else{
				StartCoroutine(doFlightPlanetTravel(planetSeed));
			}
		}else{
			setupCheckpointDecision();
		}
	}

	public void travelToStation(bool isFlight){
		if(!isFlight){
			StartCoroutine(doStationTravel());
		}else{
			StartCoroutine(doFlightStationTravel());
		}
	}

	/// <summary>
	/// Hides every map control and opens a closable dialogue with the Yes and No buttons;
	/// choseYesCheckpoint and choseNoCheckpoint handle the answers.
	/// </summary>
	private void setupCheckpointDecision(){
		solarS.doSystemButtonDestroy();
		upArrow.SetActive(false);
		downArrow.SetActive(false);
		leftArrow.SetActive(false);
		rightArrow.SetActive(false);
		starMap.SetActive(false);
		solarSystem.SetActive(false);
		goButton.SetActive(false);
		switchButton.SetActive(false);
		flightButton.SetActive(false);
		menuButton.SetActive(false);
		systemName.enabled = false;

		npcDialogue.dialogue.showClosableDialogue(catFace,"Meow.2","You have a saved checkpoint on this planet. Load checkpoint?",updateSound,false);

		setCheckpointButtonState(true);
	}

	/// <summary>
	/// Lands keeping the checkpoint. The seed comes from the saved currentPlanetSeed, and a
	/// negative stored value is made positive, so -1234 becomes 1234.
	/// </summary>
	public void choseYesCheckpoint(){
		setCheckpointButtonState(false);
		npcDialogue.dialogue.closeDialogue();
		int seed = saveManager.GetInt ("currentPlanetSeed");
		if(seed<0){
			seed = -seed;
		}
		StartCoroutine(doPlanetTravel(seed));
	}
	/// <summary>
	/// Clears both checkpoint ids before landing, so the planet starts without a checkpoint.
	/// </summary>
	public void choseNoCheckpoint(){
		setCheckpointButtonState(false);
		npcDialogue.dialogue.closeDialogue();
		saveManager.SetInt ("checkpointId", 0);
		saveManager.SetInt ("replayCheckpointId", 0);
		int seed = saveManager.GetInt ("currentPlanetSeed");
		if(seed<0){
			seed = -seed;
		}
		StartCoroutine(doPlanetTravel(seed));
	}

	private void setCheckpointButtonState(bool state){
		checkpointYesButton.SetActive(state);
		checkpointNoButton.SetActive(state);
	}

	/// <summary>
	/// Runs the long landing sequence: camera to the window, a short warp effect, the atmosphere
	/// reset with seed 0, story colours for static planets and a four-second shake. If
	/// checkRandomEncounter then starts an encounter, the coroutine ends without loading the
	/// planet; otherwise it fades to planetApproach.
	/// </summary>
	private IEnumerator doPlanetTravel(int curSeed){
		traveling = true;
		if(starmapController.controller){
			starmapController.controller.gameObject.SetActive(false);
		}

		sun.planetWarpAnimation();
		upArrow.SetActive(false);
		downArrow.SetActive(false);
		leftArrow.SetActive(false);
		rightArrow.SetActive(false);

		GetComponent<AudioSource>().PlayOneShot(starMapSound);

		targetPos = windowPos;
		targetRot = windowRot;
		starMap.SetActive(false);
		solarSystem.SetActive(false);
		goButton.SetActive(false);
		switchButton.SetActive(false);
		flightButton.SetActive(false);
		menuButton.SetActive(false);
		systemName.enabled = false;
		
		yield return new WaitForSeconds(1);
		
		GetComponent<AudioSource>().PlayOneShot(hyperspaceSound);
		targetFOV = 70;
		ludSize = 1;
		ludTargetPos = new Vector3(0,16,402);
		ludTrans = 0.5f;
		yield return new WaitForSeconds(1.5f);
		atmosphereManager.atmosphere.seedSetupAtmosphere(0);

		bool isStaticPlanet = storyManager.story.isStaticPlanet (curSeed);
		if(isStaticPlanet){
			storyManager.story.applyStoryColors(curSeed);
		}
		cameraPos.BroadcastMessage("doLowCameraShake",10f,SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(4f);

		bool randE = checkRandomEncounter();
		if(randE){
			yield return false;
		}else{
			StartCoroutine(fadeToPlanetScene());
		}
	}

	/// <summary>
	/// Short landing path: stores curSeed as currentPlanetSeed and seeds the atmosphere from it.
	/// After a quarter second it either starts a random encounter or fades to planetApproach.
	/// </summary>
	private IEnumerator doFlightPlanetTravel(int curSeed){
		traveling = true;
		if(starmapController.controller){
			starmapController.controller.gameObject.SetActive(false);
		}
		saveManager.SetInt("currentPlanetSeed",curSeed);
		atmosphereManager.atmosphere.seedSetupAtmosphere(curSeed);

		bool isStaticPlanet = storyManager.story.isStaticPlanet (curSeed);
		if(isStaticPlanet){
			storyManager.story.applyStoryColors(curSeed);
		}
		
		yield return new WaitForSeconds(0.25f);

		bool randE = checkRandomEncounter();
		if(randE){
			yield return false;
		}else{
			StartCoroutine(fadeToPlanetScene());
		}
	}

	public void doVisualMove(float t){
		GetComponent<AudioSource>().PlayOneShot(hyperspaceSound);
		cameraPos.BroadcastMessage("doLowCameraShake",t,SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Seed 49994999 is the start system 4999, 4999, which sets atMasonStation. The rest mirrors
	/// doPlanetTravel, except that it always ends in fadeToStationScene with no encounter roll.
	/// </summary>
	private IEnumerator doStationTravel(){
		if(shipSeed==49994999){
			Debug.Log("LOADING STATION MASON");
			storyManager.story.atMasonStation = true;
		}else{
			storyManager.story.atMasonStation = false;
		}
		traveling = true;
		sun.setToStation();
		sun.planetWarpAnimation();
		upArrow.SetActive(false);
		downArrow.SetActive(false);
		leftArrow.SetActive(false);
		rightArrow.SetActive(false);

		GetComponent<AudioSource>().PlayOneShot(starMapSound);

		targetPos = windowPos;
		targetRot = windowRot;

		starMap.SetActive(false);
		solarSystem.SetActive(false);
		goButton.SetActive(false);
		switchButton.SetActive(false);
		flightButton.SetActive(false);
		menuButton.SetActive(false);
		systemName.enabled = false;
		
		yield return new WaitForSeconds(1);
		
		GetComponent<AudioSource>().PlayOneShot(hyperspaceSound);
		targetFOV = 70;
		ludSize = 1;
		ludTrans = 0.5f;
		yield return new WaitForSeconds(1.5f);
		atmosphereManager.atmosphere.seedSetupAtmosphere(0);
		cameraPos.BroadcastMessage("doLowCameraShake",10f,SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(4f);

		StartCoroutine(fadeToStationScene());
	}

	/// <summary>
	/// Short station path: same atMasonStation rule, without the camera sequence.
	/// </summary>
	private IEnumerator doFlightStationTravel(){
		if(shipSeed==49994999){
			Debug.Log("LOADING STATION MASON");
			storyManager.story.atMasonStation = true;
		}else{
			storyManager.story.atMasonStation = false;
		}
		
		atmosphereManager.atmosphere.seedSetupAtmosphere(0);
		yield return new WaitForSeconds(0.25f);

		StartCoroutine(fadeToStationScene());
	}

	/// <summary>
	/// One roll in three (Range 0 to 2 landing on 0) triggers an encounter. A saved forceCombat of
	/// 1, or story 2 while checkForRating is 0, forces one. Returns whether chooseRandomEncounter
	/// was called.
	/// </summary>
	public bool checkRandomEncounter(){
		bool doEncounter = false;
		var val = UnityEngine.Random.Range(0,3);
		if(saveManager.GetInt ("forceCombat") == 1){
			val = 0;
		}
		if (saveManager.GetInt ("checkForRating") == 0) {
			if (storyManager.storyId == 2) {
				val = 0;
			}
		}
		if (val == 0) {
			doEncounter = true;
			chooseRandomEncounter ();
		} 
		return doEncounter;
	}

	[Serializable]
	public enum debugType{
		none,
		hostile,
		trade,
		encounter,
		asteroid,
		abandonedVessel
	}

	/// <summary>
	/// Picks from six values: 0 and 5 hostile, 1 trade, 2 planet encounter, 3 asteroid field, 4
	/// abandoned vessel. Overrides apply in order and the last one wins: debugPlanet or the story 2
	/// rule force 2. With trinketDice, a 0 has a 25 percent chance to become 1 or 2. forceCombat
	/// forces 0 and is consumed. Hostile and trade also collapse the warp starfield.
	/// </summary>
	public void chooseRandomEncounter(){
		cameraPos.BroadcastMessage("stopShake",SendMessageOptions.DontRequireReceiver);
		var val = UnityEngine.Random.Range(0,6);
		if(encounterManager.manager.debugPlanet>-1){
			val = 2;
		}
		if (saveManager.GetInt ("checkForRating") == 0) {
			if (storyManager.storyId == 2) {
				val = 2;
			}
		}
		if(saveManager.GetInt("trinketDice")>0){
			if(val==0){
				float trinketChance = UnityEngine.Random.Range(0f,100f);
				if(trinketChance<=25){
					val = UnityEngine.Random.Range (1,3);
				}
			}
		}
		if(saveManager.GetInt ("forceCombat") == 1){
			saveManager.SetInt ("forceCombat", 0);
			val = 0;
		}
		if(val == 0 || val == 5){

			hostileManager.manager.doHostileSetup();
			
			ludSize = 0;
			ludTargetPos = new Vector3(0,16,402);
		}
		if(val == 1){

			hostileManager.manager.doTradeSetup();
			
			ludSize = 0;
			ludTargetPos = new Vector3(0,16,402);

		}
		if(val == 2){
			encounterManager.manager.doRandomPlanetEncounter();
		}
		if(val == 3){
			hostileManager.manager.doAsteroidFieldSetup();
		}
		if(val == 4){
			hostileManager.manager.doAbandonedSetup();
		}
	}

	/// <summary>
	/// Each fade broadcasts doFadeOut to this object and its children, waits 1.1 seconds and then
	/// loads the scene.
	/// </summary>
	public IEnumerator fadeToAbandonScene(){
		this.BroadcastMessage("doFadeOut",SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(1.1f);
		SceneManager.LoadScene("genSpace");
	}

	public IEnumerator fadeToPlanetScene(){
		Debug.Log("Fading to planet approach");
		this.BroadcastMessage("doFadeOut",SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(1.1f);
		SceneManager.LoadScene("planetApproach");
	}

	public void doStarmapFade(){
		StartCoroutine(fadeToStarmapScene());
	}

	public IEnumerator fadeToStarmapScene(){
		this.BroadcastMessage("doFadeOut",SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(1.1f);
		SceneManager.LoadScene("starmap");
	}

	public IEnumerator fadeToCombatScene(){
		this.BroadcastMessage("doFadeOut",SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(1.1f);
		SceneManager.LoadScene("combat");
	}

	public IEnumerator fadeToStationScene(){
		this.BroadcastMessage("doFadeOut",SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(1.1f);
		// Stations with a story load the story's own scene instead of stationApproach.
		if(storyManager.usingStationStory){
			SceneManager.LoadScene(storyManager.planetScene);
		}else{
			SceneManager.LoadScene("stationApproach");
		}
	}

	public IEnumerator fadeToDeathScene(){
		this.BroadcastMessage("doFadeOut",SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(1.1f);
		SceneManager.LoadScene("death");
	}

	public IEnumerator fadeToAsteroidScene(){
		this.BroadcastMessage("doFadeOut",SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(1.1f);
		SceneManager.LoadScene("asteroidField");
	}

	/// <summary>
	/// Switches to the ship's current system and resets mapPos so the star map reopens on the ship.
	/// It seeds UnityEngine.Random with shipSeed before generatePlanets, so each system's planets
	/// come from its own seed. Clearing usingStarmap changes how delayStarSelected and
	/// toggleDashboardView behave.
	/// </summary>
	public void solarSystemView(){
		usingSolarsystem = true;
		mapPos.x = shipPos.x;
		mapPos.y = shipPos.y;
		clearWaypoint();
		solarS.clearPlanetInfo();
		turnOffSelected();

		systemName.text = currentSystemName;

		upArrow.SetActive(false);
		downArrow.SetActive(false);
		leftArrow.SetActive(false);
		rightArrow.SetActive(false);

		GetComponent<AudioSource>().PlayOneShot(solarSystemSound);


		switchButtonText.text = "Star Map";
		flightButton.SetActive(true);
		usingStarmap = false;
		starMap.SetActive(false);
		solarSystem.SetActive(true);

		Debug.Log("Starmap inited solar system view seed: " + shipSeed);
		UnityEngine.Random.InitState(shipSeed);
		solarS.generatePlanets(currentSystemName);

		starmapActive = false;
	}
	
	/// <summary>
	/// Opens the star map centred on mapPos and selects the star whose seed is selectPos; a seed
	/// outside the grid is shown as unreachable. A pending story waypoint animation starts
	/// alongside.
	/// </summary>
	public void starmapView(int selectPos){
		usingSolarsystem = false;
		clearWaypoint();

		solarS.clearPlanetInfo();
		
		upArrow.SetActive(true);
		downArrow.SetActive(true);
		leftArrow.SetActive(true);
		rightArrow.SetActive(true);
		
		GetComponent<AudioSource>().PlayOneShot(solarSystemSound);
		
		switchButtonText.text = "Solar System";
		flightButton.SetActive(false);
		usingStarmap = true;
		solarSystem.SetActive(false);

		if(storyManager.story!=null&&storyManager.story.doWaypointAnimation==1){
			StartCoroutine(delayUpdateMission());
		}

		starMap.SetActive(true);
		currentPos.x = mapPos.x;
		currentPos.y = mapPos.y;
		generateMap(mapPos);
		landGoButton.SetActive(false);
		lowFuelWarning.enabled = false;
		starSelected(selectPos);

		starmapActive = true;
	}

	/// <summary>
	/// After 1.5 seconds announces the new waypoint and arms the quest line reveal with a
	/// quarter-second lead (lineGoTime starts at -0.75 and gains three per second). It then
	/// rebuilds the grid on the ship with drawQuestNow set and clears the pending flag in memory
	/// and in the save.
	/// </summary>
	private IEnumerator delayUpdateMission(){
		yield return new WaitForSeconds (1.5f);
		npcDialogue.dialogue.showDialogue(catFace,"Meow.2","Mission waypoint updated.",2.5f,updateSound);
		animatingQuestLines = true;
		lineGoTime = -0.75f;
		drawQuestNow = true;
		generateMap(shipPos);
		
		saveManager.SetInt("doWayPointAnimation",0);
		storyManager.story.doWaypointAnimation = 0;
	}

	public void toggleDashboardView(){
		StartCoroutine(delayToggleDashboard());
	}
	/// <summary>
	/// One frame later, switches between the solar system view and the star map with the ship's
	/// star selected.
	/// </summary>
	private IEnumerator delayToggleDashboard(){
		yield return new WaitForEndOfFrame();
		if(usingStarmap){
			solarSystemView();
		}else{
			starmapView(shipSeed);
		}
	}

	/// <summary>
	/// Ignored during a jump or while a dialogue is open; it returns to the window view only from
	/// the star map or the solar system view.
	/// </summary>
	public void pressedCancel(){
		if(traveling){
			return;
		}
		if(!npcDialogue.dialogueActive){
			if(starmapActive || usingSolarsystem){
				doWindowView();
			}
		}
	}
	public void doWindowView(){
		usingSolarsystem = false;
		starmapActive = false;
		lowFuelWarning.enabled = false;
		sfxManager.sfx.PlayOneShotName("uiSelect");
		StartCoroutine(animateWindow());
	}

	/// <summary>
	/// Hides every map control and eases the camera to the window pose. After the one-second move
	/// it shows the ship info, dashboard and messages buttons. Start runs it, so the scene opens in
	/// this view.
	/// </summary>
	private IEnumerator animateWindow(){
		ipadStarmapScaler scaler = this.GetComponent<ipadStarmapScaler>();
		upArrow.SetActive(false);
		downArrow.SetActive(false);
		leftArrow.SetActive(false);
		rightArrow.SetActive(false);

		targetPos = windowPos;
		targetRot = windowRot;

		solarS.clearPlanetInfo();

		starMap.SetActive(false);
		solarSystem.SetActive(false);
		goButton.SetActive(false);
		landGoButton.SetActive(false);
		switchButton.SetActive(false);
		flightButton.SetActive(false);
		menuButton.SetActive(false);
		systemName.enabled = false;
		fuelCost.enabled = false;
		scaler.setToClose();
		yield return new WaitForSeconds(1);
		shipInfoButton.SetActive(true);
		dashboardButton.SetActive(true);
		messagesButton.SetActive(true);
	}

	public void doDashboardView(){
		lowFuelWarning.enabled = false;
		sfxManager.sfx.PlayOneShotName("uiSelect");
		StartCoroutine(animateDashboard());
	}

	/// <summary>
	/// Counterpart of animateWindow: the camera goes to the dashboard pose and the map UI returns
	/// after one second. With a waypoint animation pending it opens the star map on the ship so
	/// delayUpdateMission plays; otherwise it opens the solar system view.
	/// </summary>
	private IEnumerator animateDashboard(){
		ipadStarmapScaler scaler = this.GetComponent<ipadStarmapScaler>();
		if(scaler.usingIpad == false){
			targetPos = dashboardPos;
			targetRot = dashboardRot;
		}else{
			targetPos = ipadDashboardPos;
			targetRot = dashboardRot;
		}
		shipInfoButton.SetActive(false);
		dashboardButton.SetActive(false);
		messagesButton.SetActive(false);
		scaler.setToFar();
		yield return new WaitForSeconds(1);
		systemName.enabled = true;
		fuelCost.text		= string.Empty;
		fuelCost.enabled 	= true;
		switchButton.SetActive(true);
		menuButton.SetActive(true);

		turnOffSelected();

		if(storyManager.story.doWaypointAnimation == 1){
			starmapView (shipSeed);
		}else{
			firstTimeAnimating = false;
			solarSystemView();
		}
	}

	public void doFlightModeView(){
		usingSolarsystem = false;
		starmapActive = false;
		lowFuelWarning.enabled = false;
		sfxManager.sfx.PlayOneShotName("uiSelect");
		StartCoroutine(animateFlightMode());
	}

	/// <summary>
	/// Hides the controls as animateWindow does, then turns on starShip's flying mode once the
	/// camera move ends.
	/// </summary>
	private IEnumerator animateFlightMode(){
		ipadStarmapScaler scaler = this.GetComponent<ipadStarmapScaler>();
		upArrow.SetActive(false);
		downArrow.SetActive(false);
		leftArrow.SetActive(false);
		rightArrow.SetActive(false);

		targetPos = windowPos;
		targetRot = windowRot;

		solarS.clearPlanetInfo();

		starMap.SetActive(false);
		solarSystem.SetActive(false);
		goButton.SetActive(false);
		landGoButton.SetActive(false);
		switchButton.SetActive(false);
		flightButton.SetActive(false);
		menuButton.SetActive(false);
		systemName.enabled = false;
		fuelCost.enabled = false;
		scaler.setToClose();
		yield return new WaitForSeconds(1);
		starShip.setFlyingState(true);
	}

	/// <summary>
	/// Clears any pending waypoint animation so starmapView does not start it, then opens the map
	/// on pos.
	/// </summary>
	public void showSystemOnMap(IntVector2 pos){
		storyManager.story.doWaypointAnimation = 0;
		StartCoroutine(animateLocationDashboard(pos));
	}
	/// <summary>
	/// Sets mapPos before the dashboard move so starmapView centres there, then selects that star
	/// by its concatenated seed; 5003, 5001 gives 50035001.
	/// </summary>
	private IEnumerator animateLocationDashboard(IntVector2 pos){
		mapPos.x = pos.x;
		mapPos.y = pos.y;
		ipadStarmapScaler scaler = this.GetComponent<ipadStarmapScaler>();
		if(scaler.usingIpad == false){
			targetPos = dashboardPos;
			targetRot = dashboardRot;
		}else{
			targetPos = ipadDashboardPos;
			targetRot = dashboardRot;
		}
		shipInfoButton.SetActive(false);
		dashboardButton.SetActive(false);
		messagesButton.SetActive(false);
		scaler.setToFar();
		yield return new WaitForSeconds(1);

		systemName.enabled = true;
		fuelCost.text = string.Empty;
		fuelCost.enabled = true;

		switchButton.SetActive(true);
		menuButton.SetActive(true);


		turnOffSelected();

		int getPos = int.Parse(pos.x.ToString () + pos.y.ToString ());
		Debug.Log ("GET POS IS NOW: " + getPos);
		starmapView(getPos);
	}

	
	public void setDashboardUIState(bool state){
		topUI.SetActive(state);
		dashboardUI.SetActive(state);
	}

}
