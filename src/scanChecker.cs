/*
 * Every 0.1 seconds, finds the nearest tagged, on-screen scannable object ahead of the camera and
 * hands it to the playerScanner as the check target, clearing it when nothing qualifies. Each
 * frame it then mirrors the scanner's state onto that target, calling startScan once when scanning
 * begins and stopScan when it ends. checkTarget and bIsCurrentlyScanning are shared by Update and
 * setScanTarget. The static currentScanDist, set by updateUpgrade, sizes the search volume.
 */
using UnityEngine;

public class scanChecker : MonoBehaviour {

	public playerScanner scanner;
	public Camera cam;
	/// <summary>
	/// Object currently offered to the scanner, or null; setScanTarget assumes it carries a
	/// scannableObject.
	/// </summary>
	internal GameObject checkTarget;

	const float baseScanDist = 8;
	const float scanCapsuleRadius = 1.0f;
	/// <summary>
	/// Static, so every instance reads the value written by whichever updateUpgrade ran last.
	/// </summary>
	public static float currentScanDist;

	/// <summary>
	/// Bitmask built in Start from five named layers; only colliders on these layers are returned
	/// by the overlap query.
	/// </summary>
	int scannableLayerMask;
	// raycast timer logic
	float timeSinceLastRaycast;
	const float timeTweenEachRaycast = 0.1f;
	const int numColliders = 256;
	/// <summary>
	/// Reused result buffer, so the query allocates nothing; hits beyond 256 are dropped.
	/// </summary>
	Collider[] hits;

	/// <summary>
	/// True once startScan has been sent to checkTarget, so startScan and stopScan are each sent
	/// once per scan.
	/// </summary>
	bool bIsCurrentlyScanning;

	void OnEnable()
	{
		// OnEnable runs before Start, so currentScanDist is set before the first Update uses it.
		updateUpgrade();
	}

	void Start () {
		Debug.LogError("SCAN CHECKER WAS CALLED: " + transform.name, transform);
		scannableLayerMask = 0;
		int layer = LayerMask.NameToLayer("Clip60");
		layer = ( 1 << layer );
		scannableLayerMask |= layer;
		layer = LayerMask.NameToLayer("Clip90");
		layer = ( 1 << layer );
		scannableLayerMask |= layer;
		layer = LayerMask.NameToLayer("Clip120");
		layer = ( 1 << layer );
		scannableLayerMask |= layer;
		layer = LayerMask.NameToLayer("Clip170");
		layer = ( 1 << layer );
		scannableLayerMask |= layer;
		layer = LayerMask.NameToLayer("ShortClip");
		layer = ( 1 << layer );
		scannableLayerMask |= layer;

		hits = new Collider[numColliders];

		timeSinceLastRaycast = 5.0f; // start out so that its already long enough to raycast next frame
		bIsCurrentlyScanning = false;
	}

	/// <summary>
	/// A null argument clears the target; a non-null object without a scannableObject leaves
	/// checkTarget unchanged.
	/// </summary>
	void setScanTarget( GameObject scanGO )
	{
		if (scanGO)
		{
			// already scanning something else, abort scan
			if( bIsCurrentlyScanning && checkTarget && checkTarget != scanGO )
			{
				checkTarget.GetComponent<scannableObject>().stopScan();
				checkTarget = null;
				scanner.targetScanLost();

				// shut off scanner as well
				scanner.stopScan();
			}

			scannableObject scanObj = scanGO.GetComponent<scannableObject>();
			if (scanObj)
			{
				checkTarget = scanGO;
				scanner.turnOnCheck( scanObj.species );
				scanner.targetScanAcquired( scanGO );
			}
		}
		else
		{
			if (checkTarget)
			{
				checkTarget.GetComponent<scannableObject>().stopScan();
			}
			checkTarget = null;
			scanner.turnOffCheck();
			scanner.targetScanLost();
		}
	}

	public GameObject getScanTarget()
	{
		return checkTarget;
	}

	public void forceStopScan()
	{
		setScanTarget( null );
	}

	/// <summary>
	/// Renderer.isVisible counts any camera, not just cam; an object with no renderers is never
	/// visible.
	/// </summary>
	bool isVisible( GameObject objectInQuestion )
	{
		Renderer[] renderers = objectInQuestion.GetComponentsInChildren<Renderer>();
		foreach( Renderer r in renderers )
		{
			if( r.isVisible )
			{
				return true;
			}
		}
		return false;
	}

	void Update ()
	{

		timeSinceLastRaycast += Time.deltaTime;

		// if its time to do a new raycast
		if( timeSinceLastRaycast > timeTweenEachRaycast )
		{
			// The interval restarts from zero, so leftover time is not carried over.
			timeSinceLastRaycast = 0;
			bool foundTarget = false;

			// check center of scan
			// only do center scanning for now, none of this overlapping shit
			if( !foundTarget )
			{
				bool objectFoundThisRaycast = false;

				Ray ray = cam.ScreenPointToRay( new Vector2( Screen.width/2f, Screen.height/2f ) );
				Vector3 capsuleBottom = ray.origin + ray.direction * 1.5f;
				// Example: currentScanDist 9 puts the segment from 1.5 to 7 units along the ray.
				Vector3 capsuleTop = ray.origin + ray.direction * (currentScanDist - 2.0f);
				Debug.DrawLine( capsuleBottom, capsuleTop, Color.red );

				Vector3 delta = capsuleTop-capsuleBottom;
				float length = delta.magnitude;
				if (length <= 0.0f)
				{
					Debug.Log("capsuleoverlap capsule height is zero");
				}
				if (length > 100.0f)
				{
					Debug.Log("capsuleoverlap capsule height is > 100");
				}
				if (float.IsNaN(length))
				{
					Debug.Log("length is NAN");
				}
				if (float.IsNaN(scanCapsuleRadius))
				{
					Debug.Log("CapsuleOverlap radius is nan");
				}
				if (float.IsNaN(delta.x) || float.IsNaN(delta.y) || float.IsNaN(delta.z) )
				{
					Debug.Log("CapsuleOverlap delta is NAN");
				}
				// The sphere is centred on the segment midpoint with a radius equal to its full
				// length: with currentScanDist 9, that is centre 4.25 units out and radius 5.5.
				int numHits = Physics.OverlapSphereNonAlloc( (capsuleBottom+capsuleTop)/2,Vector3.Distance(capsuleBottom,capsuleTop), hits, scannableLayerMask, QueryTriggerInteraction.Collide  );
				if(numHits > 0 ) 
				{
					// Starts at (10 × range)², e.g. 8100 for range 9; the null check on
					// closestObject below accepts the first candidate anyway.
					float closestDistSqr = currentScanDist * 10 * (currentScanDist * 10);
					Vector3 deltaToObject;
					float distSqrToObject;
					GameObject closestObject = null;
					for( int i=0; i<numHits; i++ )
					{
						Collider coll = hits[i];
						if (coll.transform.gameObject.tag == "Scan" || coll.transform.gameObject.tag == "Enemy" 
							|| coll.transform.gameObject.tag == "Creature")
						{
							deltaToObject = coll.transform.position - ray.origin;
							Vector3 dirToObject = deltaToObject.normalized;
							// ignore if dot of view direction & object is bad
							float dotCam = Vector3.Dot( ray.direction,dirToObject );
							// if the object is within 60 degrees of the view direction and visible
							if( dotCam > 0.5f && isVisible( coll.gameObject ) )
							{
								distSqrToObject = deltaToObject.sqrMagnitude;
								if( closestObject == null || distSqrToObject < closestDistSqr )
								{
									closestObject = coll.transform.gameObject;
									closestDistSqr = distSqrToObject;
								}
							}
						}
					}

					// if we found a valid hit this time
					if( closestObject != null )
					{
						setScanTarget( closestObject );
						objectFoundThisRaycast = true;
					}
				}

				// if nothing found, check nothing
				if( !objectFoundThisRaycast )
				{
					// Cleared before setScanTarget(null), so the next found object starts a fresh
					// scan.
					bIsCurrentlyScanning = false;
					setScanTarget( null );
				}
			}
		}

		// let target know we're scanning them
		if( checkTarget )
		{
			if( scanner.isScanning() )
			{
				if( !bIsCurrentlyScanning )
				{
					bIsCurrentlyScanning = true;
					checkTarget.GetComponent<scannableObject>().startScan();
				}
			} else
			{
				if( bIsCurrentlyScanning )
				{
					bIsCurrentlyScanning = false;
					checkTarget.GetComponent<scannableObject>().stopScan();
					// setScanTarget(null) also turns off the check and reports the target lost to
					// the scanner.
					setScanTarget(null); // just drop the target after end scanning
				}
			}
		}

	}

	public void updateUpgrade()
	{
		// Example: scannerRange 0 gives 8 + 1 = 9; scannerRange 2 gives 8 + 9 = 17.
		currentScanDist = baseScanDist + (1 + saveManager.GetInt("scannerRange") * 4);
	}

}
