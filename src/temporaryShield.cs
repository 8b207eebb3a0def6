/*
 * Animates a shield whose pieces swing between closed and open local poses while a shield
 * transform scales up or down. setShieldState picks the direction and restarts a one-second
 * transition, and Update eases toward the target until that second has passed. The object destroys
 * itself on any active scene change.
 */
using UnityEngine;
using UnityEngine.UI;

public class temporaryShield : MonoBehaviour
{
	[System.Serializable]
	public class shieldPiece
	{
		public Transform piece;
		public Vector3 closedPos;
		public Vector3 openPos;
		public Vector3 closedRot;
		public Vector3 openRot;
	}

	public shieldPiece[] shieldPieces;
	public Transform shield;
	public AudioClip startSound;

	private bool open;
	private float goTime;
	private AudioSource audioSrc;

	void OnEnable()
	{
		UnityEngine.SceneManagement.SceneManager.activeSceneChanged += OnLevelFinishedLoading;
	}
	
	void OnDisable()
	{		
		UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= OnLevelFinishedLoading;
	}
	
	
	void OnLevelFinishedLoading(UnityEngine.SceneManagement.Scene oldScene, UnityEngine.SceneManagement.Scene newScene)
	{
		Destroy(gameObject);
	}

	void Start ()
	{
		audioSrc = GetComponent<AudioSource>();
	}
	
	
	void Update ()
	{
		// goTime counts the seconds since the last setShieldState. It starts at 0 with open false,
		// so a new shield eases toward closed during its first second.
		goTime += Time.deltaTime;		
		if(open)
		{
			if(goTime <= 1)
			{
				for(int i=0;i<shieldPieces.Length;i++)
				{
					// Lerping from the current pose with a growing t gives an easing that closes
					// in on the target faster as goTime nears 1.
					shieldPieces[i].piece.localPosition = Vector3.Lerp(shieldPieces[i].piece.localPosition,shieldPieces[i].openPos,goTime);
					shieldPieces[i].piece.localRotation = Quaternion.Lerp(shieldPieces[i].piece.localRotation,Quaternion.Euler(shieldPieces[i].openRot),goTime);
				}
				shield.transform.localScale = Vector3.Lerp(shield.transform.localScale,new Vector3(0.28f,0.23f,0.2f),goTime);
			}
		}
		else
		{
			if(goTime <= 1)
			{
				for(int i=0;i<shieldPieces.Length;i++)
				{
					shieldPieces[i].piece.localPosition = Vector3.Lerp(shieldPieces[i].piece.localPosition,shieldPieces[i].closedPos,goTime);
					shieldPieces[i].piece.localRotation = Quaternion.Lerp(shieldPieces[i].piece.localRotation,Quaternion.Euler(shieldPieces[i].closedRot),goTime);
				}
				shield.transform.localScale = Vector3.Lerp(shield.transform.localScale,Vector3.zero,goTime);
			}
		}
	}

	public void setShieldState(bool state)
	{
		open = state;
		goTime = 0;

		if(state)
		{
			// Opening plays startSound once and starts the source's own clip; closing stops it.
			audioSrc.PlayOneShot(startSound);
			audioSrc.Play();
		}
		else
		{
			audioSrc.Stop();
		}
	}

	public void callEvent()
	{
		setShieldState(true);
	}
	
}
