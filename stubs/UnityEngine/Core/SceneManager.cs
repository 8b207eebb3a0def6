// Engine stand-in: scenes. Scenes are not written here: a load destroys the objects not kept with
// DontDestroyOnLoad, makes the named scene the active one, lets the host build it (EngineHost.sceneBuilder),
// and sends sceneLoaded and OnLevelWasLoaded.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		readonly string m_Name;
		internal Scene(string name) { m_Name = name; }
		public string name { get { return m_Name; } }
		public static bool operator ==(Scene a, Scene b) { return a.m_Name == b.m_Name; }
		public static bool operator !=(Scene a, Scene b) { return a.m_Name != b.m_Name; }
		public override bool Equals(object o) { return o is Scene s && s == this; }
		public override int GetHashCode() { return m_Name == null ? 0 : m_Name.GetHashCode(); }
	}

	public static class SceneManager
	{
		/// The scenes of the build, by index; the first is the one the game starts in.
		public static readonly List<string> buildScenes = new List<string>();
		static Scene s_Active = new Scene("");
		static string pending;
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		public static Scene GetActiveScene() { return s_Active; }
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { pending = sceneName; if (!EngineHost.inFrame) ProcessLoad(); }

		internal static void ProcessLoad()
		{
			if (pending == null) return;
			string name = pending;
			pending = null;
			EngineHost.UnloadScene();
			Scene old = s_Active;
			int index = buildScenes.IndexOf(name);
			s_Active = new Scene(name);
			using (EngineHost.Hold()) EngineHost.sceneBuilder?.Invoke(name);
			activeSceneChanged?.Invoke(old, s_Active);
			sceneLoaded?.Invoke(s_Active, LoadSceneMode.Single);
			EngineHost.SendToAll("OnLevelWasLoaded", index);
		}

		internal static void Reset()
		{
			s_Active = new Scene(""); pending = null; sceneLoaded = null; activeSceneChanged = null; buildScenes.Clear();
		}
	}
}
