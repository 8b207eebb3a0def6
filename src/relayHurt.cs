using UnityEngine;

public class relayHurt : MonoBehaviour
{
		public GameObject target;

		// Use this for initialization
		void Start ()
		{
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

		/// <summary>
		/// Forwards any hit unchanged, so several colliders can share one damage receiver.
		/// </summary>
		public void gotHit (float amount)
		{
				target.SendMessage ("gotHit", amount, SendMessageOptions.DontRequireReceiver);
		}
}
