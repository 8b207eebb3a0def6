/*
 * Holds an inspector-set herd limit, returned by getHerdAmount.
 */
using UnityEngine;

public class herdManager : MonoBehaviour
{
		public int herdLimit = 1;

		public int getHerdAmount ()
		{
				return herdLimit;
		}
}
