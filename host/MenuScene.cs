// The main menu scene, built in code as the engine would load it: the menu's screens, the loading screen,
// the persistent data parent with its scene objects manager, the intro cutscene with one shot, analytics, and
// the console sign-out handler (made once: it keeps itself across scene loads).
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the parts of the built menu scene so the host can drive the Play button and read what is
/// on screen.
/// </summary>
public class MenuScene
{
	public mainMenuUserUI menu;
	public loadingScreen loading;
	public persistentDataParent data;
	public cutsceneManager intro;
	public GameObject carried;
	public Button play;

	/// The scene the intro cutscene loads at its end.
	public const string FirstScene = "training";

	/// <summary>
	/// Builds the pieces in this order: the menu screens on one canvas, the loading screen, the
	/// intro cutscene, the persistent data and its manager, analytics, then the sign-out handler.
	/// </summary>
	public static MenuScene Build()
	{
		var scene = new MenuScene();
		using (EngineHost.Hold())
		{
			var canvas = new GameObject("MenuCanvas", typeof(RectTransform), typeof(Canvas));
			scene.menu = Child(canvas, "MainMenu").AddComponent<mainMenuUserUI>();
			GameObject m = scene.menu.gameObject;
			scene.menu.m_PressAnyKeyParent = Screen(m, "PressAnyKey", "Press any key");
			scene.menu.m_UserDetailsParent = Child(m, "UserDetails");
			scene.menu.m_UserAvatar = Child(scene.menu.m_UserDetailsParent, "Avatar").AddComponent<RawImage>();
			scene.menu.m_UserName = Child(scene.menu.m_UserDetailsParent, "UserName").AddComponent<Text>();
			scene.menu.m_PressToPlayParent = Screen(m, "PressToPlay", "Press to play");
			scene.play = Child(scene.menu.m_PressToPlayParent, "Play").AddComponent<Button>();
			scene.play.onClick.AddListener(scene.menu.StartGame);
			scene.menu.m_SwitchUserParent = Screen(m, "SwitchUser", "Action: switch user");
			// The signed-out screen hangs on the canvas rather than under the menu, and the menu
			// keeps its CanvasGroup, not the object.
			scene.menu.m_UserSignedOutParent = Screen(canvas, "UserSignedOut", "User signed out").AddComponent<CanvasGroup>();

			GameObject loadingObject = Child(canvas, "LoadingScreen");
			scene.loading = loadingObject.AddComponent<loadingScreen>();
			scene.loading.loadingContent = Screen(loadingObject, "Loading", "Loading...");
			scene.loading.loadingContent.SetActive(false);

			GameObject intro = new GameObject("IntroCutscene");
			// The intro is inactive while its cutsceneManager is added, so the component's Awake
			// waits until its shot list and end scene are set.
			intro.SetActive(false);
			GameObject shot = Child(intro, "IntroCamera");
			shot.AddComponent<Camera>();
			shot.SetActive(false);
			scene.intro = intro.AddComponent<cutsceneManager>();
			// One shot of three seconds with no fade.
			scene.intro.cameras = new[] { new cameraClass { camera = shot, screenTime = 3f, useFade = false, fadeSpeed = 1f } };
			scene.intro.automaticAnimation = true;
			scene.intro.loadSceneAtEnd = FirstScene;
			scene.menu.m_CutsceneManager = intro;

			var dataObject = new GameObject("PersistentData");
			scene.data = dataObject.AddComponent<persistentDataParent>();
			GameObject managerObject = Child(dataObject, "SceneObjects");
			// Made inactive before sceneObjectsManager is added, so its Awake only runs once the
			// carry list and scene lists below are filled.
			managerObject.SetActive(false);
			sceneObjectsManager manager = managerObject.AddComponent<sceneObjectsManager>();
			scene.data.sceneObjMgr = manager;
			scene.carried = Child(managerObject, "PlayerHUD");
			scene.carried.AddComponent<dontDestroy>();
			manager.carryObjects = new[] { scene.carried };
			manager.persistentObjects = new GameObject[0];
			manager.activeScenes = new[] { FirstScene };
			manager.inactiveScenes = new[] { "menu" };

			new GameObject("Analytics").AddComponent<GoogleAnalytics>();
			// The handler survives scene loads, so a rebuilt menu reuses the existing one instead
			// of adding a second.
			if (!Object.FindObjectOfType<userSignOutHandler>()) new GameObject("UserSignOutHandler").AddComponent<userSignOutHandler>();
		}
		return scene;
	}

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name, typeof(RectTransform));
		// Passing false keeps the new RectTransform's local values, laying it out relative to its
		// parent.
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static GameObject Screen(GameObject parent, string name, string text)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<Text>().text = text;
		return go;
	}

	/// What the menu shows now: the texts of the active screens.
	public string Showing()
	{
		// Returns empty when menu is null or destroyed.
		if (!menu) return "";
		var shown = new System.Collections.Generic.List<string>();
		// Only active Text objects are found, so hidden screens drop out; empty texts such as the
		// blank user name are skipped.
		foreach (Text t in Object.FindObjectsOfType<Text>()) if (t.text != "") shown.Add(t.text);
		return string.Join(" | ", shown);
	}
}
