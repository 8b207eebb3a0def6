// Engine stand-in: GameObjects holding components, with activation and search by name and tag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool dontDestroy;
		bool m_Active = true;
		public string tag = "Untagged";
		/// <summary>
		/// Any number is kept here; Unity accepts only layers 0 to 31 and logs an error for others.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] componentTypes)
		{
			this.name = name;
			EngineHost.objects.Add(this);
			AddComponentInternal(typeof(Transform));
			foreach (Type t in componentTypes) AddComponent(t);
		}

		public Transform transform { get; internal set; }
		public GameObject gameObject { get { return this; } }
		[Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
		public bool active { get { return activeInHierarchy; } }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy { get { return m_Active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (value == m_Active) return;
			bool before = activeInHierarchy;
			m_Active = value;
			EngineHost.ActivationChanged(this, before);
		}
		internal void SetActiveQuiet(bool value) { m_Active = value; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = AddComponentInternal(type);
			EngineHost.ComponentAdded(c);
			return c;
		}
		Component AddComponentInternal(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			Cloner.InitSerialized(c);
			c.gameObject = this;
			if (c is Transform t)
			{
				if (transform != null)
				{
					Transform old = transform;
					t.CopyFrom(old);
					components[components.IndexOf(old)] = t;
					transform = t;
					old.destroyed = true;
					return t;
				}
				transform = t;
			}
			components.Add(c);
			return c;
		}

		/// <summary>
		/// A T that is neither a component nor an interface gives null here; Unity throws an
		/// ArgumentException.
		/// </summary>
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			found.AddRange(go.components.OfType<T>());
			foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, includeInactive, found);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Messages.Send(this, methodName, value, true) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (GameObject go in GetComponentsInChildren<Transform>().Select(t => t.gameObject).ToArray())
				received |= Messages.Send(go, methodName, parameter, true);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject root in Roots())
					if (root.name == parts[0] && root.activeInHierarchy)
					{
						Transform t = root.transform.Find(parts[1]);
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			return EngineHost.objects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
		}
		internal static IEnumerable<GameObject> Roots() { return EngineHost.objects.Where(g => !g.destroyed && g.transform.parent == null).ToArray(); }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
