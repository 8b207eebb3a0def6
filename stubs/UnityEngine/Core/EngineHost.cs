// Engine stand-in: the frame driver. The host (start program, tests) builds objects in code and runs frames here;
// the engine's messages are sent in the engine's order: Awake/OnEnable on activation, Start before the first Update,
// FixedUpdate, Update, coroutines, LateUpdate, end-of-frame coroutines, destruction, scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
		static int holds;
		static float fixedClock;
		internal static bool inFrame;

		/// Everything the engine logged, in order.
		public static readonly List<(LogType type, string message)> log = new List<(LogType, string)>();
		/// Called when a scene is loaded, after the old scene's objects are gone: the host builds the new scene's objects here.
		public static Action<string> sceneBuilder;

		/// Forgets every object and resets the clock, input and scene: a fresh engine.
		public static void Reset()
		{
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear(); toDestroy.Clear(); log.Clear();
			holds = 0; fixedClock = 0; inFrame = false; sceneBuilder = null;
			Time.Reset(); Input.Reset();
			SceneManager.Reset();
		}

		/// While held, objects created or activated wait for their Awake/OnEnable until the hold ends,
		/// as a scene's objects are all built before any of them wakes.
		public static IDisposable Hold() { holds++; return new Release(); }
		sealed class Release : IDisposable
		{
			bool released;
			public void Dispose()
			{
				if (released) return;
				released = true;
				if (--holds == 0) foreach (GameObject go in objects.ToArray()) Wake(go);
			}
		}

		/// Runs one frame of the given length in seconds.
		public static void Step(float deltaTime = 1f / 60f)
		{
			inFrame = true;
			Time.BeginFrame(deltaTime);
			foreach (Component c in Live())
				if (!c.started && c.awoken && ((Behaviour)c).isActiveAndEnabled) { c.started = true; Messages.Call(c, "Start"); }
			while (fixedClock + Time.fixedDeltaTime <= Time.time)
			{
				fixedClock += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Broadcast("FixedUpdate");
				RunCoroutines(Coroutine.Phase.Fixed);
				Time.inFixedStep = false;
			}
			Broadcast("Update");
			RunCoroutines(Coroutine.Phase.Update);
			Broadcast("LateUpdate");
			RunCoroutines(Coroutine.Phase.EndOfFrame);
			ProcessDestroy();
			inFrame = false;
			SceneManager.ProcessLoad();
		}

		/// Runs the given number of frames.
		public static void Run(int frames, float deltaTime = 1f / 60f) { for (int i = 0; i < frames; i++) Step(deltaTime); }
		/// Runs frames until the given game time has passed.
		public static void RunSeconds(float seconds, float deltaTime = 1f / 60f) { for (float t = 0; t < seconds; t += deltaTime) Step(deltaTime); }

		static IEnumerable<MonoBehaviour> Live()
		{
			return objects.ToArray().Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray());
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in Live())
				if (b.started && !b.destroyed && b.isActiveAndEnabled) Messages.Call(b, message);
		}

		/// Sends a message to every active component, as the engine does for OnLevelWasLoaded and the application messages.
		public static void SendToAll(string message, object value = null)
		{
			foreach (MonoBehaviour b in Live()) if (!b.destroyed && b.awoken) Messages.Call(b, message, value);
		}

		static void RunCoroutines(Coroutine.Phase phase)
		{
			foreach (MonoBehaviour b in Live())
				foreach (Coroutine c in b.coroutines.ToArray())
					if (!b.destroyed && c.Ready(phase)) c.Step();
		}

		internal static void ComponentAdded(Component c)
		{
			if (holds == 0 && c.gameObject.activeInHierarchy) WakeComponent(c);
		}

		static void Wake(GameObject go)
		{
			if (go.destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) WakeComponent(c);
		}

		static void WakeComponent(Component c)
		{
			if (c.destroyed) return;
			if (!c.awoken) { c.awoken = true; Messages.Call(c, "Awake"); }
			if (c is Behaviour b && b.isActiveAndEnabled && !c.enableSent && !c.destroyed) { c.enableSent = true; Messages.Call(c, "OnEnable"); }
		}

		static void Disable(Component c)
		{
			if (!c.enableSent) return;
			c.enableSent = false;
			Messages.Call(c, "OnDisable");
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.gameObject == null || holds > 0) return;
			if (b.enabled) { if (b.gameObject.activeInHierarchy) WakeComponent(b); }
			else Disable(b);
		}

		internal static void ActivationChanged(GameObject go, bool before)
		{
			bool after = go.activeInHierarchy;
			if (before == after || holds > 0) return;
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			{
				GameObject g = t.gameObject;
				if (!after)
				{
					foreach (Component c in g.components.ToArray()) Disable(c);
					foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>()) mb.StopAllCoroutines();
				}
				else if (g.activeInHierarchy) Wake(g);
			}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			toDestroy.Add((obj, Time.time + t));
		}

		static void ProcessDestroy()
		{
			foreach (var entry in toDestroy.ToArray())
				if (entry.at <= Time.time) { toDestroy.Remove(entry); DestroyNow(entry.obj); }
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				go.transform.m_Parent?.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			Disable(c);
			if (c is MonoBehaviour mb) mb.StopAllCoroutines();
			if (c.awoken) Messages.Call(c, "OnDestroy");
			c.destroyed = true;
		}

		/// Destroys every object not kept with DontDestroyOnLoad, as a scene load does.
		internal static void UnloadScene()
		{
			foreach (GameObject root in GameObject.Roots()) if (!root.dontDestroy) DestroyNow(root);
			toDestroy.RemoveAll(e => !e.obj);
		}
	}
}
