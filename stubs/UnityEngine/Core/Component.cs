// Engine stand-in: components, behaviours and the engine's messages sent by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] GameObject m_GameObject;
		[NonSerialized] internal bool awoken, enableSent, started;

		public GameObject gameObject { get { return m_GameObject; } internal set { m_GameObject = value; } }
		public Transform transform { get { return m_GameObject.transform; } }
		/// <summary>
		/// Any string is accepted as a tag here; Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.BroadcastMessage(methodName, parameter, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, options); }
	}

	public class Behaviour : Component
	{
		[NonSerialized] bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (value == m_Enabled) return;
				m_Enabled = value;
				EngineHost.EnabledChanged(this);
			}
		}
		internal bool enabledQuiet { set { m_Enabled = value; } }
		public bool isActiveAndEnabled { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.ToArray()) if (c.Runs(routine)) c.Stop(); }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.Stop(); }
	}

	/// Calls a method by name on a GameObject's components, private ones included, as the engine does.
	static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Candidates(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
			return cache[(type, name)] = list.ToArray();
		}

		public static MethodInfo Find(Type type, string name, object value)
		{
			foreach (MethodInfo m in Candidates(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) return m;
				Type p = ps[0].ParameterType;
				if (value == null ? !p.IsValueType : p.IsInstanceOfType(value)) return m;
			}
			return null;
		}

		/// Sends to every component of the object; answers whether one received it.
		public static bool Send(GameObject go, string name, object value, bool includeDisabled)
		{
			if (go == null || go.destroyed || !go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed || (!includeDisabled && c is Behaviour b && !b.enabled)) continue;
				received |= Call(c, name, value);
			}
			return received;
		}

		public static bool Call(Component c, string name, object value = null)
		{
			MethodInfo m = Find(c.GetType(), name, value);
			if (m == null) return false;
			object result;
			try { result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
			if (result is IEnumerator routine && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
			return true;
		}
	}
}
