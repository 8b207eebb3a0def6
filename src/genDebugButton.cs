using UnityEngine;
using UnityEngine.UI;
//simple? debug button that facilities loading a new planet for testing
public class genDebugButton : MonoBehaviour
{
	void Start ()
	{
        
			
	}
	
	void Update ()
	{
			
	}
	/// <summary>
	/// Public with no arguments so a Unity UI button's OnClick can call it; relies on
	/// debugGenerate.gen being set.
	/// </summary>
	public void loadNewPlanet(){
		debugGenerate.gen.reloadPlanet();	
	}
    
}
