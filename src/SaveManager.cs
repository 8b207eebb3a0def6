/*
 * Wraps LocalPlayerPrefs in a static key-value save API for floats, ints, strings, byte arrays and
 * IUnitySerializable objects, and copies the prefs to per-user storage. Every read, write, delete
 * and save first calls Initialise, which subscribes once to
 * LocalPlayerPrefs.OnLocalPlayerPrefsSaved. From then on, each prefs save serializes the whole
 * prefs set to bytes and hands it to StorageManager for the last valid primary user. Reads, writes
 * and HasKey log an error, without stopping, when debugMode is on and no console primary user
 * exists yet; DeleteKey, DeleteAll and Save skip that check. Objects are stored as bytes through
 * UnitySerializer, and the BinaryFormatter helpers sit behind Obsolete attributes.
 */
using JALVIBEX.UnityUtils;
using JALVIBEX.ConsoleManagers.Storage;
using JALVIBEX.ConsoleManagers.User;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public static class saveManager
{

    private static System.Action m_OnLoadUserStatsComplete;
    private static System.Action<bool> m_OnResetInventoryComplete;

    /// <summary>
    /// True unless sceneObjectsManager.m_DidLoadFromGameSceneInEditor is set, so the not-ready
    /// checks below run in every other case and are silenced only when that flag is true.
    /// </summary>
    public static bool debugMode
    {
        get
        {
            if (sceneObjectsManager.m_DidLoadFromGameSceneInEditor)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// The singleton is null-checked before PrimaryUser is read, so a missing manager reports false
    /// rather than throwing.
    /// </summary>
    private static bool Debug_HasValidUser()
    {
        if (MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance != null && MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Guards Initialise so the save handler is attached only once; without it each accessor call
    /// would add another subscription, and a single prefs save would be uploaded several times.
    /// </summary>
    static bool m_IsInitialised = false;
    private static void Initialise()
    {
        if (!m_IsInitialised)
        {
            m_IsInitialised = true;
            LocalPlayerPrefs.OnLocalPlayerPrefsSaved += HandleLocalPlayerPrefsSaved;
        }
    }

    /// <summary>
    /// Runs after LocalPlayerPrefs saves. It serializes the full prefs set, not just changed keys,
    /// and sends it to storage for LastValidPrimaryUser. Nothing is sent when the StorageManager
    /// singleton is absent.
    /// </summary>
    private static void HandleLocalPlayerPrefsSaved()
    {
        if (MonoBehaviourSingletonPersistent<StorageManager>.Instance != null)
        {
            MonoBehaviourSingletonPersistent<StorageManager>.Instance.SaveStorageForUser(MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.LastValidPrimaryUser, LocalPlayerPrefs.SerializePlayerPrefsToBytes(), OnStorageSaved);
        }
    }

    /// <summary>
    /// The storage result is received and ignored, so a failed upload leaves no trace here.
    /// </summary>
    private static void OnStorageSaved(bool a_Success)
    {
    }

    //----- SetFloat ------

    public static void SetFloat(string a_Key, float a_Value)
    {
        // The check only logs; the write still goes ahead even when no user is present.
        if ( debugMode && !Debug_HasValidUser() )
        {
            UnityEngine.Debug.LogError( "saveManager.SetFloat(" + a_Key + ", " + a_Value + ") called before save data was ready." );
        }

        // Called on every access so the storage copying is attached however the class is first
        // used.
        Initialise();

        LocalPlayerPrefs.SetFloat(a_Key, a_Value);
    }

    //----- SetInt ------

    public static void SetInt(string a_Key, int a_Value)
    {
        if ( debugMode && !Debug_HasValidUser() )
        {
            UnityEngine.Debug.LogError( "saveManager.SetInt(" + a_Key + ") called before save data was ready." );
        }

        Initialise();

        LocalPlayerPrefs.SetInt(a_Key, a_Value);
    }

    //----- SetString ------

    public static void SetString(string a_Key, string a_Value)
    {
        if ( debugMode && !Debug_HasValidUser() )
        {
            UnityEngine.Debug.LogError( "saveManager.SetString(" + a_Key + ") called before save data was ready." );
        }

        Initialise();

        LocalPlayerPrefs.SetString(a_Key, a_Value);
    }

    //----- SetBytes ------

    public static void SetBytes(string a_Key, byte[] a_Bytes)
    {
        if (debugMode && !Debug_HasValidUser())
        {
            UnityEngine.Debug.LogError("saveManager.SetBytes(" + a_Key + ") called before save data was ready.");
        }

        Initialise();

        LocalPlayerPrefs.SetBytes(a_Key, a_Bytes);
    }

    //----- SetBinaryObject ------ [OLD METHOD OF SAVING OBJECTS, CAN CAUSE ISSUES ON PS4]
    [System.Obsolete("This has been replaced with SetUnitySerializableObject, and cannot be used as it will cause issues on PS4!", true)]
    public static void SetBinaryObject( string a_Key, object a_Object )
    {
	    // The Obsolete attribute is given true, so any call to this method is a compile error;
	    // SetUnitySerializableObject is the usable path.
	    if ( a_Object == null )
	    {
		    return;
	    }

        byte[] bytes = ConvertObjectToBytes( a_Object );

        SetBytes(a_Key, bytes );
    }

    //----- SetUnitySerializableObject ------ [NEW METHOD OF SAVING AS BYTE ARRAY, AVOIDS ISSUES ON PS4]
    public static void SetUnitySerializableObject( string a_Key, IUnitySerializable a_Object )
    {
	    // A null object writes nothing, so any value already stored under the key stays as it was.
	    if ( a_Object == null )
	    {
		    return;
	    }

        // The object writes its own fields into the serializer. Its ByteArray is then stored like
        // any other byte value, so the key can also be read back through GetBytes.
        UnitySerializer serializer = new UnitySerializer();

        a_Object.Serialize( serializer );

        SetBytes(a_Key, serializer.ByteArray );
    }

    //----- ConvertObjectToBytes ------ [OLD METHOD OF SAVING OBJECTS, CAN CAUSE ISSUES ON PS4]
    [System.Obsolete("This has been replaced with SetUnitySerializableObject, and cannot be used as it will cause issues on PS4!", true)]
    public static byte[] ConvertObjectToBytes( object a_Object )
    {
	    if ( a_Object == null )
	    {
		    return null;
	    }

        byte[] bytes = null;

	    // Any serialization failure is logged and null is returned instead of throwing.
	    try
	    {
		    BinaryFormatter bf = new BinaryFormatter();
		    MemoryStream ms = new MemoryStream();
		    bf.Serialize( ms, a_Object );
		    bytes = ms.ToArray();
            ms.Dispose();
        }
	    catch ( System.Exception exception )
	    {
		    UnityEngine.Debug.LogError( "Exception thrown during ConvertObjectToBytes. " + exception );
	    }

	    return bytes;
    }

    //----- GetFloat ------

    public static float GetFloat(string a_Key)
    {
        if ( debugMode && !Debug_HasValidUser() )
        {
            UnityEngine.Debug.LogError( "saveManager.GetFloat(" + a_Key + ") called before save data was ready." );
        }

        Initialise();

        return LocalPlayerPrefs.GetFloat(a_Key);
    }

    //----- GetInt ------

    public static int GetInt(string a_Key)
    {
        if ( debugMode && !Debug_HasValidUser() )
        {
            UnityEngine.Debug.LogError( "saveManager.GetInt(" + a_Key + ") called before save data was ready." );
        }

        Initialise();

        return LocalPlayerPrefs.GetInt(a_Key);
    }

    //----- GetString ------

    public static string GetString(string a_Key)
    {
        if ( debugMode && !Debug_HasValidUser() )
        {
            UnityEngine.Debug.LogError( "saveManager.GetString(" + a_Key + ") called before save data was ready." );
        }

        Initialise();

        return LocalPlayerPrefs.GetString(a_Key);
    }

    //----- GetBytes ------

    public static byte[] GetBytes(string a_Key)
    {
        if ( debugMode && !Debug_HasValidUser() )
        {
            UnityEngine.Debug.LogError( "saveManager.GetBytes(" + a_Key + ") called before save data was ready." );
        }

        Initialise();

        return LocalPlayerPrefs.GetBytes(a_Key);
    }

    //----- GetBinaryObject ------ [OLD METHOD OF SAVING OBJECTS, CAN CAUSE ISSUES ON PS4]
    [System.Obsolete("This has been replaced with GetUnitySerializableObject, and cannot be used as it will cause issues on PS4!")]
    public static object GetBinaryObject( string a_Key )
    {
        // Unlike the two setters, this getter and ConvertBytesToObject carry Obsolete without
        // true, so calls to them compile with only a warning.
        byte[] bytes = GetBytes( a_Key );
	    if ( bytes == null )
	    {
		    return null;
	    }

        return ConvertBytesToObject( bytes );
    }

    //----- GetUnitySerializableObject ------ [NEW METHOD OF SAVING AS BYTE ARRAY, AVOIDS ISSUES ON PS4]
    public static T GetUnitySerializableObject<T>( string a_Key ) where T : class, IUnitySerializable, new()
    {
        byte[] bytes = GetBytes( a_Key );
	    // A missing key returns null, which is why T is constrained to class. The new() constraint
	    // lets a fresh instance be created for Deserialize to fill.
	    if ( bytes == null )
	    {
		    return null;
	    }

        // Reading starts at offset 0, matching the whole ByteArray that SetUnitySerializableObject
        // stored.
        UnitySerializer serializer = new UnitySerializer( bytes, 0 );

        T obj = new T();
        obj.Deserialize( serializer );

        return obj;
    }

    //----- ConvertBytesToObject ------ [OLD METHOD OF SAVING OBJECTS, CAN CAUSE ISSUES ON PS4]
    [System.Obsolete("This has been replaced with GetUnitySerializableObject, and cannot be used as it will cause issues on PS4!")]
    public static object ConvertBytesToObject( byte[] a_Bytes )
    {
	    if ( a_Bytes == null )
	    {
		    return null;
	    }

        object obj = null;

	    try
	    {
		    BinaryFormatter formatter = new BinaryFormatter();
		    // The stream is opened read-only over the given array; any deserialization error is
		    // logged and null is returned.
		    MemoryStream memStream = new MemoryStream( a_Bytes, false );
		    obj = formatter.Deserialize( memStream );
            memStream.Dispose();
        }
	    catch ( System.Exception exception )
	    {
		    UnityEngine.Debug.LogError( "Exception thrown when trying to GetBinaryObject. " + exception );
	    }

	    return obj;
    }

    //----- HasKey ------

    public static bool HasKey(string a_Key)
    {
        if ( debugMode && !Debug_HasValidUser() )
        {
            UnityEngine.Debug.LogError( "saveManager.HasKey(" + a_Key + ") called before save data was ready." );
        }

        Initialise();

        return LocalPlayerPrefs.HasKey(a_Key);
    }

    //----- DeleteKey ------

    public static void DeleteKey(string a_Key)
    {
        // Unlike the getters and setters, deleting and saving run without the user-ready check.
        Initialise();

        LocalPlayerPrefs.DeleteKey(a_Key);
    }

    //----- DeleteAll ------

    public static void DeleteAll()
    {
        Initialise();

        LocalPlayerPrefs.DeleteAll();
    }

    //----- Save ------

    public static void Save()
    {
        // Initialise runs before the save so that the handler is subscribed in time to copy this
        // save to storage, if LocalPlayerPrefs.Save raises OnLocalPlayerPrefsSaved.
        Initialise();

        LocalPlayerPrefs.Save();
    }

}
