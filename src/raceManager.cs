/*
 * Runs a lap race between the vehicles in raceVehicles, where entry 0 is treated as the player
 * throughout. startRace resets each racer's progress and starts a countdown coroutine that flashes
 * the lights and beeps before it enables the vehicles and the race clock. Vehicles report
 * checkpoints and lap markers, which must come in order. Each valid hit records a running total
 * and a timestamp, and updatePlaces re-ranks everyone by that time plus a penalty for each
 * checkpoint behind the leader. When the player passes the final lap, the race ends once: HUD
 * cleared, finish camera, then a cutscene or a reset, plus a fading result message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class raceManager : MonoBehaviour
{
	[System.Serializable]
	public class raceWaypoint
	{
		/// <summary>
		/// One set of alternative nodes; getNextNode picks one of them at random.
		/// </summary>
		public Transform[] waypoints;
	}
	
	/// <summary>
	/// Ordered sets of nodes; getNextNode moves from the set that holds a node to the next set,
	/// wrapping to the first.
	/// </summary>
	public raceWaypoint[] waypoints;
	public Transform[] checkpoints;
	
	[System.Serializable]
	public class raceVehicle
	{
		public basicVehicle vehicleScript;
		public Transform startingPos;
		
		/// <summary>
		/// Value of raceTime at the last accepted checkpoint or lap marker, used as the base of
		/// raceTimeScore.
		/// </summary>
		internal float checkpointTime;
		/// <summary>
		/// Last checkpoint number reached on the current lap; it goes back to 0 at each lap marker.
		/// </summary>
		internal int checkpoint;
		/// <summary>
		/// Checkpoints and lap markers passed over the whole race, never reset mid-race, so it
		/// measures overall progress across laps.
		/// </summary>
		internal int totalCheckpoint;
		internal int place;
		/// <summary>
		/// Lower is better; places are assigned by sorting these ascending.
		/// </summary>
		internal float raceTimeScore;
		
		internal int currentLap = 1;
		internal bool finishedRace = true;
	}
	
	public int totalLaps = 3;
	public float cameraTime = 8.0f;
	
	public raceVehicle[] raceVehicles;
	int lap = 1;
	
	//racer start lights
	public Renderer redLight;
	public Renderer greenLight;
	
	public Color redInactive;
	public Color redActive;
	public Color greenInactive;
	public Color greenActive;
	
	public AudioClip beep1;
	public AudioClip beep2;
	
	public Text placeText;
	public Text lapText;
	public Text finishText;
	
	public GameObject cutsceneAtEnd;
	public GameObject finishRaceCamera;
	
	public bool debug;
	
	public RenderTexture catFace;
	public AudioClip catSound;
	
	public AudioClip raceSong;
	
	bool isRacing;
	
	float raceTime;
	
	bool finishedRace;
	
	// Start is called before the first frame update
    void Start()
    {
	    // Start always clears debug, so lap markers need all checkpoints unless debug is set again
	    // later.
	    debug = false;
	    
	    // Vehicles stay disabled until the countdown finishes.
	    setVehicleState(false);
	    
	    if(redLight != null && greenLight != null)
	    {
		    Material r = redLight.materials[0];
		    Material g = greenLight.materials[0];
		    
		    r.color = redInactive;
		    g.color = greenInactive;
	    }
    }

    // Update is called once per frame
    void Update()
    {
	    if(isRacing)
	    {
		    raceTime += Time.deltaTime;
		    
		    // The HUD always shows entry 0, the player.
		    placeText.text = "Position " + raceVehicles[0].place.ToString() + "/" + raceVehicles.Length.ToString();
		    
		    lapText.text = "Lap " + raceVehicles[0].currentLap.ToString() + "/" + totalLaps;
	    }
    }
    
    void setRaceMusicState(bool state)
    {
	    if(state)
	    {
		    if(raceSong != null)
		    {
			    musicManager.manager.setToSpecificSong(raceSong);
		    }
	    }
	    else
	    {
		    musicManager.manager.setRandomSong();
	    }
    }
    
    /// <summary>
    /// Gives a random node from the set after the one holding curNode, wrapping to set 0. For
    /// example, with 3 sets and curNode in set 2, newSet becomes 3, which is out of range, so set 0
    /// is used. A null or unknown curNode also yields a node from set 0.
    /// </summary>
    public Transform getNextNode(Transform curNode)
    {
	    // -1 marks that no set has been chosen yet.
	    int newSet = -1;
	    
	    if(curNode == null)
	    {
		    newSet = 0;
	    }
	    
	    for(int x = 0; x < waypoints.Length; x++)
	    {
		    for(int z = 0; z < waypoints[x].waypoints.Length; z++)
		    {
			    if(waypoints[x].waypoints[z] == curNode)
			    {
				    newSet = x + 1;

				    if(newSet >= waypoints.Length) //if we hit the last set, jump back to the first
				    {
					    newSet = 0;
				    }
				    
				    //end loops
				    z = waypoints[x].waypoints.Length;
				    // Set to the last index so the loop's own increment ends the outer loop right
				    // after the first match.
				    x = waypoints.Length - 1;
			    }
		    }
	    }
	    
	    //if we found a new set, pass back a random node in that set
	    if(newSet >= 0)
	    {
		    return waypoints[newSet].waypoints[Random.Range(0, waypoints[newSet].waypoints.Length)];
	    }
	    
	    //if no node was found, then just get the first set
	    return waypoints[0].waypoints[Random.Range(0, waypoints[0].waypoints.Length)];
    }
    
    public void startRace()
    {
	    setRaceMusicState(true);
	    
	    finishedRace = false;
	    
	    for(int x = 0; x < raceVehicles.Length; x++)
	    {
		    raceVehicles[x].checkpoint = 0;
		    raceVehicles[x].totalCheckpoint = 0;
		    raceVehicles[x].checkpointTime = 0.0f;
		    raceVehicles[x].currentLap = 1;
		    
		    // The player starts ranked last and the others first; these hold only until the first
		    // updatePlaces call.
		    if(x == 0)
		    {
			    raceVehicles[x].place = raceVehicles.Length;
		    }
		    else
		    {
			    raceVehicles[x].place = 1;
		    }
		    
		    // The old node is cleared before a new one is requested, so each vehicle starts its
		    // route fresh.
		    raceVehicles[x].vehicleScript.resetNode();
		    raceVehicles[x].vehicleScript.getNewNode();
	    }
	    
	    // isRacing and vehicle enabling happen only inside countdown, so both light renderers must
	    // be assigned.
	    if(redLight != null && greenLight != null)
	    {
		    StartCoroutine(countdown());
	    }
    }
    
	/// <summary>
	/// The sequence runs red flash and beep at 1 s, 2 s and 3 s, then green for 2 s with the second
	/// beep at 4 s. After that the clock starts and the vehicles are enabled.
	/// </summary>
	IEnumerator countdown()
	{
		yield return new WaitForSeconds(1);
		
		StartCoroutine(setLight(redLight, redInactive, redActive, 0.5f));
		
		playSound(beep1);
		
		yield return new WaitForSeconds(1);
		
		StartCoroutine(setLight(redLight, redInactive, redActive, 0.5f));
		
		playSound(beep1);
		
		yield return new WaitForSeconds(1);
		
		StartCoroutine(setLight(redLight, redInactive, redActive, 0.5f));
		
		playSound(beep1);
		
		yield return new WaitForSeconds(1);
		
		StartCoroutine(setLight(greenLight, greenInactive, greenActive, 2));
		
		playSound(beep2);
		
		isRacing = true;
		
		setVehicleState(true);
	}
	
	/// <summary>
	/// Turns the renderer's material to the on colour, then back to off after delay seconds. It
	/// runs alongside countdown's own waits.
	/// </summary>
	IEnumerator setLight(Renderer rend, Color off, Color on, float delay)
	{
		rend.material.color = on;
		
		yield return new WaitForSeconds(delay);
		
		rend.material.color = off;
	}
	
	void playSound(AudioClip s)
	{
		// Needs an AudioSource on this same GameObject.
		GetComponent<AudioSource>().PlayOneShot(s);
	}
	
	void setVehicleState(bool state)
	{
		for(int x = 0; x < raceVehicles.Length; x++)
		{
			raceVehicles[x].vehicleScript.setVehicleState(state);
		}
	}
	
	/// <summary>
	/// Accepted only if checkpoint is exactly one past the vehicle's last one. Since that starts at
	/// 0, checkpoints are numbered from 1, and repeated or skipped checkpoints are ignored.
	/// </summary>
	public void vehicleHitCheckpoint(basicVehicle target, int checkpoint)
	{
		for(int x = 0; x < raceVehicles.Length; x++)
		{
			if(raceVehicles[x].vehicleScript == target && raceVehicles[x].checkpoint == checkpoint - 1)
			{
				raceVehicles[x].checkpoint = checkpoint;
				
				raceVehicles[x].totalCheckpoint += 1;
				
				raceVehicles[x].checkpointTime = raceTime;
				
				updatePlaces();
			}
		}
	}
	
	/// <summary>
	/// Ranks all racers. For example, a leader at total 5 stamped at 40 s scores 40. A racer at
	/// total 4 stamped at 35 s scores 35 + 20 = 55 and places behind. Equal scores share the higher
	/// place number, because the inner loop keeps the last matching index.
	/// </summary>
	void updatePlaces()
	{
		int highestCP = 0;
		
		//find out which vehicle is in the lead / has the "highest" checkpoint number
		//do this right after a vehicle passes through a checkpoint
		for(int x = 0; x < raceVehicles.Length; x++)
		{
			int newCP = raceVehicles[x].totalCheckpoint;
			
			if(newCP > highestCP)
			{
				highestCP = newCP;
			}
		}
		
		//calculate race time scores
		for(int x = 0; x < raceVehicles.Length; x++)
		{
			int checkpointDifference = highestCP - raceVehicles[x].totalCheckpoint;
			
			// Each checkpoint behind the leader costs 20 seconds, so progress outweighs an earlier
			// timestamp.
			raceVehicles[x].raceTimeScore = raceVehicles[x].checkpointTime + (20 * checkpointDifference);
		}
		
		//add race time scores to a list
		List<float> raceTimeScores = new List<float>();
		
		for(int x = 0; x < raceVehicles.Length; x++)
		{
			raceTimeScores.Add(raceVehicles[x].raceTimeScore);
		}
		
		//sort the list
		raceTimeScores.Sort();
		
		//go through each vehicle, assign a new rank
		for(int x = 0; x < raceVehicles.Length; x++)
		{
			//go through the sorted race times, if the current cars time is the same as the place time, assign that spot to the vehicle
			for(int z = 0; z < raceTimeScores.Count; z++)
			{
				if(raceVehicles[x].raceTimeScore == raceTimeScores[z])
				{
					raceVehicles[x].place = z + 1;
				}
			}
		}
	}
	
	/// <summary>
	/// A lap counts only after the vehicle has reached the last checkpoint number,
	/// checkpoints.Length, unless debug is on. The marker also counts toward totalCheckpoint.
	/// </summary>
	public void vehicleHitLapMarker(basicVehicle v)
	{
		for(int x = 0; x < raceVehicles.Length; x++)
		{
			if(raceVehicles[x].vehicleScript == v)
			{
				//only add the lap if the checkpoint is at the last checkpoint
				if(raceVehicles[x].checkpoint == checkpoints.Length || debug)
				{
					raceVehicles[x].currentLap += 1;
					
					raceVehicles[x].checkpoint = 0;
					
					raceVehicles[x].totalCheckpoint += 1;
					
					raceVehicles[x].checkpointTime = raceTime;
					
					updatePlaces();
					
					// With totalLaps 3, the fourth accepted crossing makes currentLap 4 and
					// finishes the racer.
					if(raceVehicles[x].currentLap > totalLaps)
					{
						raceVehicles[x].finishedRace = true;
						
						// Only the player's finish ends the race, and it uses the place just
						// recomputed by updatePlaces.
						if(x == 0)
						{
							raceFinished(raceVehicles[x].place);
						}
					}
				}
			}
		}
	}
	
	void raceFinished(int playerPlace)
	{
		// This guard makes the finish sequence run once per race; startRace clears it.
		if(!finishedRace)
		{
			setRaceMusicState(false);
			
			finishedRace = true;
			
			Debug.Log("RACE FINISHED. VEHICLES SHOULD NO LONGER BE ABLE TO WORK");
			
			isRacing = false;
			
			lapText.text = string.Empty;
			placeText.text = string.Empty;
		
			// A winning player is pulled out of the vehicle and hidden, together with the UI.
			if(playerPlace == 1)
			{
				//this exists so that vehicles don't get broken --
				//don't think the other racers can open doors on their own
				ejectPlayer(false);
			}
			if(finishRaceCamera)
			{
				finishRaceCamera.SetActive(true);
				
				StartCoroutine(finishCamDelay(playerPlace));
			}
			
			StartCoroutine(showPlace(playerPlace));
		}
	}
	
	/// <summary>
	/// On a loss, the player and UI are hidden and all vehicles stopped during the cameraTime wait.
	/// Afterwards, every vehicle goes back to its startingPos and the player is restored and taken
	/// out of the vehicle. A prompt to race again follows one second later.
	/// </summary>
	IEnumerator finishCamDelay(int p)
	{
		if(p != 1)
		{
			playerControls.player.SetActive(false);
			uiManager.manager.setUICanvasState(false);
			
			for(int x = 0; x < raceVehicles.Length; x++)
			{
				raceVehicles[x].vehicleScript.setVehicleState(false);
			}
		}
		
		yield return new WaitForSeconds(cameraTime);
		
		stopVehicles();
		
		if(cutsceneAtEnd)
		{
			if(p == 1) //for player
			{
				// DontRequireReceiver keeps SendMessage from logging an error when nothing handles
				// startCutscene.
				cutsceneAtEnd.SendMessage("startCutscene", SendMessageOptions.DontRequireReceiver);
					
				StartCoroutine(stopCamera());
			}
			else //for ai
			{
				finishRaceCamera.SetActive(false);
			}
		}
		
		if(p != 1)
		{
			for(int x = 0; x < raceVehicles.Length; x++)
			{
				raceVehicles[x].vehicleScript.transform.position = raceVehicles[x].startingPos.position;
				raceVehicles[x].vehicleScript.transform.rotation = raceVehicles[x].startingPos.rotation;
			}
			
			playerControls.player.SetActive(true);
			uiManager.manager.setUICanvasState(true);
			
			// canExitVehicle is set before exitVehicle is called on it.
			playerControls.player.GetComponent<playerControls>().canExitVehicle = true;
			playerControls.player.GetComponent<playerControls>().exitVehicle();
			
			uiManager.manager.setUICanvasState(true);
			
			yield return new WaitForSeconds(1);
			
			npcDialogue.dialogue.showDialogue(catFace, "Kitcat", "Get in the vehicle to race again.", 3.0f, catSound);
		}
	}
	
	void stopVehicles()
	{
		for(int x = 0; x < raceVehicles.Length; x++)
		{
			raceVehicles[x].vehicleScript.setVehicleState(false);
		}
	}
	
	IEnumerator stopCamera()
	{
		yield return new WaitForSeconds(4);
		
		finishRaceCamera.SetActive(false);
	}
	
	/// <summary>
	/// The result text is white and fades in at 2 alpha per second, about 0.5 s. It holds for 2.5
	/// s, then fades out over about 0.5 s.
	/// </summary>
	IEnumerator showPlace(int p)
	{
		if(p != 1) //disable ui until race manager can teleport player into vehicle
		{
			uiManager.manager.setUICanvasState(false);
		}
		
		yield return new WaitForSeconds(2);
		
		if(p == 1)
		{
			finishText.text = "You finished in 1st place!";
		}
		else
		{
			finishText.text = "You lost.";
		}
		
		float alpha = 0;
		
		while(alpha <= 1.0f)
		{
			alpha += Time.deltaTime * 2;
			
			finishText.color = new Vector4(1, 1, 1, alpha);
			
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForSeconds(2.5f);
		
		alpha = 1.0f;
		
		while(alpha >= 0.0f)
		{
			alpha -= Time.deltaTime * 2;
			
			finishText.color = new Vector4(1, 1, 1, alpha);
			
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Passing false also hides the player object and the UI canvas.
	/// </summary>
	void ejectPlayer(bool activeState)
	{
		playerControls.player.GetComponent<playerControls>().fastExitVehicle();
		
		if(!activeState) //includes disabling player and disabling ui
		{
			playerControls.player.SetActive(false);
			
			uiManager.manager.setUICanvasState(false);
		}
	}
}
