using UnityEngine;
using UnityEngine.UI;

public class loadingScreen : MonoBehaviour 
{
	public GameObject loadingContent;
	public static loadingScreen screen;

	bool m_Loading = false;

	public bool IsLoading 
	{
		get { return m_Loading; }
	}

	// Use this for initialization
	void Start() 
	{
		// First instance started wins; later ones never replace the static screen.
		if (!screen) 
			screen = this;
	}

	/// <summary>
	/// Turns on loading screen.
	/// </summary>
	public void turnOnLoading()
	{
		loadingContent.SetActive(true);
		m_Loading = true;
	}

	/// <summary>
	/// Turns off loading screen.
	/// </summary>
	public void turnOffLoading() 
	{
		loadingContent.SetActive(false);
		m_Loading = false;
	}
}
