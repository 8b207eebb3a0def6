/*
 * Spawns a copy of each configured prop at every one of its spawn nodes, parents the copies to
 * this object and hides the nodes. For each prop, a template clone is made once, set up and
 * deactivated. Every node's copy is then instantiated from that template and given the template's
 * scan data.
 */
using UnityEngine;
using System;

public class staticPropManager : MonoBehaviour
{
    [System.Serializable]
    public class staticProp
    {
        public GameObject prop;
        public Transform[] spawnNodes;
    }

    public staticProp[] staticProps;

	// Use this for initialization
	void Start ()
    {
	    for (int i=0; i<staticProps.Length; i++)
        {
            // Props with no nodes get no template.
            if ( staticProps[i].spawnNodes.Length > 0 )
            {
                // The template is placed far below the origin while setupClone and the scan setup
                // run on it.
                GameObject clone = Instantiate( staticProps[i].prop, new Vector3( 0, -1000, 0 ), Quaternion.Euler( 0, 0, 0 ) );
                // Copies the prefab's name onto the template, replacing the suffix Instantiate
                // adds.
                clone.name = staticProps[i].prop.name;
                clone.BroadcastMessage( "setupClone", SendMessageOptions.DontRequireReceiver );
                scannableObject cloneScan = clone.GetComponent<scannableObject>();
                if ( cloneScan )
                {
                    cloneScan.setupScanInfo( false );
                }
                // Copies of an inactive object start inactive, so each copy is parented before it
                // is switched on.
                clone.SetActive( false );

                for (int k=0; k<staticProps[i].spawnNodes.Length; k++)
                {
                    // Each node has its own try, so a failing node is logged with its prop and
                    // node indices and the remaining nodes still spawn.
                    try
                    {
                        // Only the node's yaw is kept; its pitch and roll are ignored.
                        GameObject propClone = Instantiate( clone, staticProps[i].spawnNodes[k].position, Quaternion.Euler( 0, staticProps[i].spawnNodes[k].eulerAngles.y, 0 ) );
                        scannableObject newScan = propClone.GetComponent<scannableObject>();
                        if ( newScan )
                        {
                            newScan.setScan( clone.GetComponent<scannableObject>().getScan() );
                        }
                        propClone.transform.parent = transform;
                        propClone.SetActive( true );
                        staticProps[i].spawnNodes[k].gameObject.SetActive( false );
                    }
                    catch ( Exception excep )
                    {
                        Debug.LogError( "Exception spawning a static prop on [" + this + "]. Static Prop [" + i + "], SpawnNode [" + k + "]. Exception:\n" + excep, this );
                    }
                }
            }
        }
	}
}
