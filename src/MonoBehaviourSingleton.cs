using UnityEngine;

/// <summary>
/// Base of the game's single-instance managers. Awake records the instance; Instance falls back
/// to searching the scene when Awake has not run yet.
/// </summary>
public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour {

	protected static T m_Instance;

	public static T Instance {
		get {
			if (m_Instance == null) {
				m_Instance = FindObjectOfType<T> ();
			}
			return m_Instance;
		}
	}

	protected virtual void Awake () {
		m_Instance = this as T;
	}
}
