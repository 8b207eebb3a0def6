/*
 * Moves a mine cart along the waypoints of the selected track, blending position and rotation
 * between consecutive pieces. doEvent arms the cart and advances to the first segment. From then
 * on, Update steps moveTime by cartSpeed and calls updateWaypoint at each piece. Reaching the
 * stopPlayerTrack piece eases the cart to a halt until playerEnteredCart releases it half a second
 * later. At the last piece the player is removed and the cart may be destroyed.
 */
using UnityEngine;
using System.Collections;

public class cartTrackManager : MonoBehaviour
{
	public float cartSpeed = 8f;
	public float cartOffset = 0.96f;
	public track[] tracks;

	private bool movingCart;
	private int curWaypoint;
	private int curTrack;
	private float moveTime;
	private bool slowingSpeed;
	private float origSpeed;

	[System.Serializable]
	public class track
	{
		public Transform[] trackPieces;
		public Transform stopPlayerTrack;
		public bool destroyCartAtEnd;
		public Transform mineCart;
		public string referenceName = string.Empty;
		public bool oneTimeUse = true;
	}

	/// <summary>
	/// cartSpeed holds the tuned speed only until Start copies it to origSpeed; the cart then
	/// starts from rest and eases up to origSpeed.
	/// </summary>
	void Start()
	{
		// Get original speed
		origSpeed = cartSpeed;

		// Ensure car is initialized with 0 speed
		cartSpeed = 0f;
	}

	/// <summary>
	/// moveTime is progress from 0 to 1 through the current segment. At cartSpeed 8 and 60 fps it
	/// rises about 0.13 per frame, so a segment takes about 7.5 frames whatever its length. Reading
	/// piece curWaypoint - 1 is valid because movingCart is only set after updateWaypoint has
	/// raised curWaypoint to at least 1.
	/// </summary>
	void Update()
	{
		if (movingCart)
		{
			// Add
			moveTime += Time.deltaTime * cartSpeed;

			// Move cart
			if (tracks[curTrack].mineCart)
			{
				// Manage positions
				Vector3 oldPos = tracks[curTrack].trackPieces[curWaypoint - 1].position + new Vector3(0f, cartOffset, 0f);
				Vector3 newPos = tracks[curTrack].trackPieces[curWaypoint].position + new Vector3(0f, cartOffset, 0f);

				// Manage rotations
				Quaternion oldRot = tracks[curTrack].trackPieces[curWaypoint - 1].rotation;
				Quaternion newRot = tracks[curTrack].trackPieces[curWaypoint].rotation;

				// Apply
				tracks[curTrack].mineCart.transform.position = Vector3.Lerp(oldPos, newPos, moveTime);
				tracks[curTrack].mineCart.transform.rotation = Quaternion.Lerp(oldRot, newRot, moveTime);
			}

			// Update Waypoint
			if (moveTime >= 1f)
			{
				// Any progress past 1 is dropped when updateWaypoint sets moveTime back to 0.
				updateWaypoint();
			}

			// Slow cart to it's speed
			if (slowingSpeed)
			{
				// Each frame closes 4 x deltaTime of the gap to the target, so speed eases toward
				// zero or origSpeed rather than jumping.
				cartSpeed = Mathf.Lerp(cartSpeed, 0f, Time.deltaTime * 4f);
			}
			else
			{
				cartSpeed = Mathf.Lerp(cartSpeed, origSpeed, Time.deltaTime * 4f);	
			}
		}
	}

	/// <summary>
	/// Exceptions inside, such as an index past the end of tracks, are caught and ignored.
	/// stopPlayerTrack is compared by reference with the piece just reached.
	/// </summary>
	void updateWaypoint()
	{
		try
		{
			// Add
			curWaypoint++;

			// Set position
			if (curWaypoint < tracks[curTrack].trackPieces.Length)
			{
				moveTime = 0f;
				movingCart = true;
				
				// Stop for player once
				if(tracks[curTrack].stopPlayerTrack == tracks[curTrack].trackPieces[curWaypoint])
				{
					stopForPlayer();
				}
			}
			else
			{
				// Past the last piece the cart stops, the player is taken out and, if
				// destroyCartAtEnd is set, the cart object is destroyed.
				movingCart = false;

				// Player
				removePlayer();

				// Destroy Cart?
				if(tracks[curTrack].destroyCartAtEnd)
				{
					Destroy(tracks[curTrack].mineCart.gameObject);
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// slowingSpeed is cleared 0.5 s after this call, and the cart then eases back up to origSpeed.
	/// </summary>
	public void playerEnteredCart()
	{
		StartCoroutine(delayCartMove());
	}

	IEnumerator delayCartMove()
	{
		yield return new WaitForSeconds(0.5f);

		startForPlayer();
	}

	void startForPlayer()
	{
		slowingSpeed = false;
	}

	void stopForPlayer()
	{
		slowingSpeed = true;
	}

	void removePlayer()
	{
		try
		{
			if (tracks[curTrack].mineCart)
			{
				tracks[curTrack].mineCart.GetComponent<mineCart>().playerExited();
				tracks[curTrack].mineCart.GetComponent<mineCart>().setPlayerEnterState(false);
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Activates the cart and allows entry, then advances the waypoint. With curWaypoint at 0, this
	/// starts the segment from piece 0 to piece 1.
	/// </summary>
	public void doEvent()
	{
		try
		{
			tracks[curTrack].mineCart.GetComponent<mineCart>().setCartActiveState(true);
			tracks[curTrack].mineCart.GetComponent<mineCart>().setPlayerEnterState(true);
		}
		catch
		{
		}

		updateWaypoint();
	}

	/// <summary>
	/// curWaypoint goes back to 0 only when switching to another track while the cart is stopped;
	/// choosing the same track, or switching mid-ride, keeps the current waypoint.
	/// </summary>
	public void setTrackSetting(int num)
	{
		if (num != curTrack && !movingCart)
		{
			curWaypoint = 0;
		}
		curTrack = num;
	}

	/// <summary>
	/// Only tracks with oneTimeUse off return their cart to the first piece, raised by cartOffset.
	/// lastPos is set to match, and entry is allowed again.
	/// </summary>
	public void resetTrack()
	{
		try
		{
			if(tracks[curTrack].mineCart)
			{
				if(!tracks[curTrack].oneTimeUse)
				{
					curWaypoint = 0;
					tracks[curTrack].mineCart.position = tracks[curTrack].trackPieces[curWaypoint].position + new Vector3(0f, cartOffset, 0f);
					tracks[curTrack].mineCart.GetComponent<mineCart>().lastPos = tracks[curTrack].mineCart.position;
					tracks[curTrack].mineCart.GetComponent<mineCart>().setPlayerEnterState(true);
				}
			}
		}
		catch
		{
		}
	}
}
