/*
 * Shows NPC dialogue in a box that slides down into view, types the text out a character at a time
 * and keeps only the latest wrapped lines visible. Calls made while a dialogue is open are queued
 * in backup and shown in order. Each dialogue closes after its time on screen (doDelay) or on a
 * tap, which Rewired buttons route to tappedDialogue. The static dialogueActive flag lets other
 * code see that dialogue is up and is cleared only after a short delay. Music is ducked while
 * dialogue plays, and an optional finishTarget receives finishedDialogue once the queue runs dry.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Rewired;

public class npcDialogue : MonoBehaviour {

	/// <summary>
	/// Set by the first instance to run Start; later instances leave it alone.
	/// </summary>
	public static npcDialogue dialogue;
	public RawImage avatar;
	public Text name;
	public Text text;
	public Text checkText;
	public Image arrow;
	bool isActive;
	RectTransform rect;
	/// <summary>
	/// Dialogues waiting behind the open one, with index 0 shown next; entries carry no finish
	/// target.
	/// </summary>
	backupDialogue [ ] backup;
	bool typing;
	/// <summary>
	/// Set by a tap during typing so typeOutText adds the rest with no per-character wait; reset
	/// when typing ends.
	/// </summary>
	bool doComplete;
	bool usingArrow;
	float arrowTime;
	IEnumerator delayInst;
	GameObject finishTarget;
    /// <summary>
    /// When false, tappedDialogue only finishes typing and never closes the box.
    /// </summary>
    bool closeWithTap = true;
    Player player;

	public static bool dialogueActive;

	// Use this for initialization
	void Start ( ) {
		backup = new backupDialogue [ 0 ];
		if ( !dialogue ) {
			dialogue = this;
		}
		rect = GetComponent<RectTransform> ( );
        // Rewired may not be ready yet, so Update keeps retrying until it gets player 0.
        if (ReInput.isReady)
        {
            player = ReInput.players.GetPlayer(0);
        }
	}

	// Update is called once per frame
	void Update ( ) {
		if ( isActive ) {
			// Unscaled time keeps the slide moving while Time.timeScale is 0.
			rect.localPosition = Vector3.Lerp ( rect.localPosition, new Vector3 ( 0f, -50f, 0f ), ( Time.unscaledDeltaTime * 8 ) );
		} else {
			rect.localPosition = Vector3.Lerp ( rect.localPosition, new Vector3 ( 0f, 150f, 0f ), ( Time.unscaledDeltaTime * 2 ) );
		}

		if( !typing ) {
			// Scaled time is used here, so the arrow stops blinking while time is paused;
			// otherwise it toggles every 0.2 s once typing ends.
			arrowTime += Time.deltaTime;
			if( arrowTime > 0.2f ) {
				arrowTime = 0f;
				if( arrow.enabled ) {
					arrow.enabled = false;
				}
				else {
					arrow.enabled = true;
				}
			}
		}
		else {
			arrow.enabled = false;
		}

        if (player != null)
        {
            if (player.GetButtonDown("Cancel") || player.GetButtonDown("Action") || player.GetButtonDown("UICancel"))
            {
                if (dialogueActive)
                {
                    dialogue.tappedDialogue();
                }
            }
        }
        else
        {
            if (ReInput.isReady)
            {
                player = ReInput.players.GetPlayer(0);
            }
        }

        if (isActive && !dialogueActive)
        {
            dialogueActive = true;
        }
	}

	public void showDialogueWithFinishCheck(RenderTexture avt, string nme, string txt, float timeOnScreen, AudioClip sound, GameObject finish) {
		// Only one finish target is held, and it is notified when the queue empties, not when this
		// particular text closes.
		finishTarget = finish;
		showDialogue ( avt, nme, txt, timeOnScreen, sound );
	}

	public void showDialogue ( RenderTexture avt, string nme, string txt, float timeOnScreen, AudioClip sound ) {
        if (musicManager.manager)
        {
            musicManager.manager.dialoguePlaying(true, 0.3f);
        }
        closeWithTap = true;
        if (faceManager.faces)
        {
            faceManager.faces.enableFaces();
        }
		if( !isActive ) {
			isActive = true;
            dialogueActive = true;
            avatar.texture = avt;
			name.text = nme;
            //ugly ugly hacky but eh
            if (txt == "Locate the planet Aven on your star map, in the Liqyme System.")
            {
                Debug.Log("should have done special open");
                GameObject starmap = GameObject.Find("Starmap");
                if (starmap)
                {
                    starmap.SendMessage("doDashboardView", SendMessageOptions.DontRequireReceiver);
                }
            }
			StartCoroutine ( typeOutText( txt ) );
			if( sound ) {
				playSound ( sound );
			}
			delayInst = doDelay ( timeOnScreen );
			StartCoroutine ( delayInst );
		}
		else {
			addBackup( avt, nme, txt, timeOnScreen, sound );
		}
	}

	//Special hacked in version that can check text size on any device
	IEnumerator typeOutText ( string txt ) {
		// checkText takes the full string so Unity wraps it; the split below only matches what
		// text shows if both wrap alike.
		checkText.text = txt;
		yield return new WaitForEndOfFrame ( );
		// After one frame the generator holds the wrap points, and each line is cut from one start
		// index to the next. For example, starts of 0, 32 and 61 in an 80-character string give
		// lengths 32, 29 and 19.
		int totalLines = checkText.cachedTextGenerator.lineCount;
		string[] allLines = new string[totalLines];
		for( int i = 0; i < allLines.Length; i++ ) {
			if( i < allLines.Length - 1 ) {
				allLines[i] = txt.Substring ( checkText.cachedTextGenerator.lines[i].startCharIdx, checkText.cachedTextGenerator.lines[i+1].startCharIdx - checkText.cachedTextGenerator.lines[i].startCharIdx );
			}
			else {
				allLines[i] = txt.Substring ( checkText.cachedTextGenerator.lines[i].startCharIdx, txt.Length - checkText.cachedTextGenerator.lines[i].startCharIdx );
			}
		}

		typing = true;
		string newText = string.Empty;

		for( int i = 0; i < allLines.Length; i++ ) {
			for( int j = 0; j < allLines[i].Length; j++ ) {
				newText += allLines[i][j];
				// Spaces are added with no wait, while other characters wait 0.031 s each, about
				// 32 per second.
				if( !doComplete ) {
					if( allLines[i][j].ToString () != " " ) {
						yield return new WaitForSeconds ( 0.031f );	
					}
				}
				text.text = newText;
			}
			newText += "\n";
			text.text = newText;
			yield return new WaitForEndOfFrame ( );
			// Once the shown text wraps past two lines, everything before the second line is
			// removed, so the box scrolls up by a line.
			if( text.cachedTextGenerator.lineCount > 2 ) {
				newText = newText.Remove ( 0, text.cachedTextGenerator.lines[1].startCharIdx );
			}
		}
		typing = false;
		doComplete = false;
	}

	/// <summary>
	/// Starts no timer, so the box stays until it is tapped (when tapToClose is true) or closed by
	/// closeDialogue or closeAllDialogue. A call made while another dialogue is open is dropped,
	/// though closeWithTap still changes.
	/// </summary>
	public void showClosableDialogue ( RenderTexture avt, string nme, string txt, AudioClip sound, bool tapToClose ) {
        if (musicManager.manager)
        {
            musicManager.manager.dialoguePlaying(true, 0.3f);
        }
        closeWithTap = tapToClose;
        if ( !isActive ) {
			isActive = true;
            dialogueActive = true;
            avatar.texture = avt;
			name.text = nme;
			StartCoroutine ( typeOutText( txt ) );
			if( sound ) {
				playSound ( sound );
			}
		}
	}

	public void closeDialogue ( ) {
        if (musicManager.manager)
        {
            musicManager.manager.dialoguePlaying(false, 0.3f);
        }
        // Hides the box but leaves the queue and any running timer as they are.
        isActive = false;
        StartCoroutine(delayDisableActive());
        if (faceManager.faces)
        {
            faceManager.faces.disableFaces();
        }
    }

    public void closeAllDialogue()
    {
        if (musicManager.manager)
        {
            musicManager.manager.dialoguePlaying(false, 0.3f);
        }
        backup = new backupDialogue[0];
        isActive = false;
        StartCoroutine(delayDisableActive());
        if (faceManager.faces)
        {
            faceManager.faces.disableFaces();
        }
    }

	void addBackup ( RenderTexture avt, string nme, string txt, float timeOnScreen, AudioClip sound ) {
		backupDialogue[] temp = backup;
		backup = new backupDialogue[temp.Length+1];
		for( int i = 0; i < temp.Length; i++ ) {
			backup[i] = temp[i];
		}
		backupDialogue backupDiag = new backupDialogue ( );
		backupDiag.avatar = avt;
		backupDiag.name = nme;
		backupDiag.text = txt;
		backupDiag.delay = timeOnScreen;
		backupDiag.sound = sound;
		backup[temp.Length] = backupDiag;
	}

	IEnumerator doDelay ( float amount ) {
		float counter = 0f;
		// Counts scaled frame time, so the timer pauses while Time.timeScale is 0.
		while( counter < amount ) {
			counter += Time.deltaTime;
			yield return new WaitForEndOfFrame ( );
		}
		isActive = false;
        StartCoroutine(delayDisableActive());
		// The queued call sees isActive false, so it opens the next dialogue at once rather than
		// requeuing it.
		if( backup.Length > 0 ) {
			showBackup ( );
		}
		else {
			if(musicManager.manager ) {
				musicManager.manager.dialoguePlaying ( false, 0.3f );
			}
			if( finishTarget ) {
				finishTarget.BroadcastMessage( "finishedDialogue", SendMessageOptions.DontRequireReceiver );
				finishTarget = null;
			}
            if (faceManager.faces)
            {
                faceManager.faces.disableFaces();
            }
		}
	}

	void showBackup ( ) {
		if( backup.Length == 0 ) {
			if( musicManager.manager ) {
				musicManager.manager.dialoguePlaying ( false, 0.3f );
			}
			return;
		}
		// The head is shown before it is removed, and the rest shift down one slot.
		showDialogue ( backup[0].avatar, backup[0].name, backup[0].text, backup[0].delay, backup[0].sound );
		if( backup.Length > 1 ) {
			backupDialogue[] temp = backup;
			backup = new backupDialogue[temp.Length-1];
			for( int i = 0; i < backup.Length; i++ ) {
				backup[i] = temp[i+1];
			}
		}
		else {
			backup = new backupDialogue[0];
		}
	}

	public void tappedDialogue ( ) {
		// The first tap only finishes the typing; a second tap is needed to close.
		if( typing ) {
			doComplete = true;
		}
		else {
            if (closeWithTap)
            {
                if (delayInst != null)
                {
                    // Stopping the timer keeps it from closing the next dialogue shown from the
                    // queue.
                    StopCoroutine(delayInst);
                    stopSound();
                }
                isActive = false;
                StartCoroutine(delayDisableActive());
                if (backup.Length > 0)
                {
                    showBackup();
                }
                else
                {
                    if (musicManager.manager)
                    {
                        musicManager.manager.dialoguePlaying(false, 0.3f);
                    }
                    if (finishTarget)
                    {
                        finishTarget.BroadcastMessage("finishedDialogue", SendMessageOptions.DontRequireReceiver);
                        finishTarget = null;
                    }
                }
            }
		}
	}

	public class backupDialogue {
		public RenderTexture avatar;
		public string name;
		public string text;
		public float delay;
		public AudioClip sound;
	}

	void playSound ( AudioClip sound ) {
		AudioSource ads = GetComponent<AudioSource>();
		ads.clip = sound;
		ads.Play ( );
	}

	void stopSound ( ) {
		AudioSource ads = GetComponent<AudioSource>();
		ads.Stop ( );
		ads.clip = null;
	}

	public bool isDialogueActive ( ) {
		return isActive;
	}

    IEnumerator delayDisableActive()
    {
        // If a queued dialogue opens within these 0.05 s, isActive is true again and the flag
        // stays set throughout.
        yield return new WaitForSeconds(0.05f);
        if (!isActive)
        {
            dialogueActive = false;
        }
    }
}
