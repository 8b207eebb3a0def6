/*
 * Ties a scene prop to saved state held by propSaveSystem. If requireSetup is set, Start waits
 * until the system reports inited, for at most about 100 frames, then registers the object through
 * setupProp. setPropStatus stores a copy of the saved stats and applies them: scanned marks the
 * scannableObject, destroyed removes the object, and activated broadcasts propIdActivated.
 * propScanned, propDestroyed and propActivated record a change and send it back with updateProp,
 * but only once stats exist and have a nonzero id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class propId : MonoBehaviour 
{
	//REMEMBER - IF YOU SET AN OBJECT TO REQUIRE REGISTRATION THIS id FIELD WILL BE OVERWRITTEN!

	[System.Serializable]
	public class propStats : IUnitySerializable
	{
		public int id;
		public bool scanned;
		public bool destroyed;
		public bool activated;
		public bool opened;

		public propStats(){ }

		/// <summary>
		/// Deserialize reads the fields back in the same order, one int then four bools, so the two
		/// methods must change together.
		/// </summary>
		public void Serialize (UnitySerializer a_UnitySerializer) {
			a_UnitySerializer.Serialize(id);
			a_UnitySerializer.Serialize(scanned);
			a_UnitySerializer.Serialize(destroyed);
			a_UnitySerializer.Serialize(activated);
			a_UnitySerializer.Serialize(opened);
		}
		
		public void Deserialize (UnitySerializer a_UnitySerializer) {
			try
			{
				// If reading fails partway, the exception is logged, and fields read before the
				// failure keep their new values.
				id = a_UnitySerializer.DeserializeInt();
				scanned = a_UnitySerializer.DeserializeBool();
				destroyed = a_UnitySerializer.DeserializeBool();
				activated = a_UnitySerializer.DeserializeBool();
				opened = a_UnitySerializer.DeserializeBool();
			}
			catch( System.Exception _e )
			{
				Debug.LogError( "Exception deserializing propStats [" + _e + "]." );
			}
		}
	}

	public bool requireSetup;
	private propStats stats;

	public int id = -1;

	// Use this for initialization
	void Start () 
	{
		if(requireSetup)
		{
			StartCoroutine(delaySetup());
		}
	}

	IEnumerator delaySetup()
	{

		yield return new WaitForEndOfFrame();

		int _count = 0;

		// Setting _count to 100 and then incrementing it ends the loop at once; each waiting pass
		// yields one frame, so setupProp is called after at most about 100 frames even if inited
		// never becomes true.
		while(_count < 100)
		{

			if(propSaveSystem.sys.inited)
			{
				_count = 100;
			}

			else
			{
				yield return new WaitForEndOfFrame();
			}

			_count++;
		}

		propSaveSystem.sys.setupProp(this.gameObject);

	}

	public void setPropStatus(propStats st)
	{
		// A fresh instance is filled in, so later flag changes do not alter the caller's object.
		stats = new propStats();
		id = st.id;
		stats.id = st.id;
		stats.scanned = st.scanned;
		stats.destroyed = st.destroyed;
		stats.activated = st.activated;
		stats.opened = st.opened;

		checkStatus();
	}

	public void propScanned()
	{
		if(stats != null && stats.id != 0)
		{
			stats.scanned = true;
			propSaveSystem.sys.updateProp(stats);
		}
	}

	public void propDestroyed()
	{
		if(stats != null && stats.id != 0)
		{
			stats.destroyed = true;
			propSaveSystem.sys.updateProp(stats);
		}
	}

	public void propActivated()
	{
		if(stats != null && stats.id != 0)
		{
			stats.activated = true;
			propSaveSystem.sys.updateProp(stats);
		}
	}

	void checkStatus()
	{
		if(stats == null)
		{
			return;
		}
		if(stats.scanned == true)
		{
			setAsScanned();
		}

		if(stats.destroyed == true)
		{
			Destroy(gameObject);
		}

		if(stats.activated == true)
		{
			BroadcastMessage("propIdActivated", SendMessageOptions.DontRequireReceiver);
		}
	}

	void setAsScanned()
	{
        scannableObject _sO = GetComponent<scannableObject>();
        if (_sO) {
                _sO.setAsScanned ();
            } else {
            Debug.Log("No scannableObject script found on object that was scanned.", gameObject);
        }
	}
	
}
