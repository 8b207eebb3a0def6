// Engine stand-in: the base of every engine object, with instantiation, destruction and object search.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string m_Name = "";

		public string name
		{
			get { return this is Component c && c.gameObject != null ? c.gameObject.name : m_Name; }
			set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else m_Name = value ?? ""; }
		}
		/// <summary>
		/// This writes the short type name, as in "Player (GameObject)"; Unity writes the full name
		/// with its namespace, as in "Player (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!obj) return;
			EngineHost.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { if (obj) EngineHost.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			go.transform.root.gameObject.dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in EngineHost.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				// A search for Object itself gives only the GameObjects here; Unity's search by
				// Object also returns their components and other loaded objects.
				if (type.IsAssignableFrom(typeof(GameObject))) { found.Add(go); continue; }
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	/// Copies a GameObject tree as Instantiate does: serialized fields copied, references inside the tree pointing at the copies.
	static class Cloner
	{
		/// A copy kept under parent in its local place, or placed at position and rotation.
		public static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null) return CloneAsset(original);
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy;
			using (EngineHost.Hold())
			{
				copy = CopyTree(srcGo, map);
				copy.name = srcGo.name + "(Clone)";
				foreach (var pair in map.ToArray())
					if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
				Transform t = copy.transform;
				if (parent != null) t.SetParent(parent, false);
				if (position != null) { t.position = position.Value; t.rotation = rotation.Value; }
			}
			return (Object)map[original];
		}

		static Object CloneAsset(Object original)
		{
			var copy = (Object)Activator.CreateInstance(original.GetType());
			CopyAll(original, copy, original.GetType(), new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			go.SetActiveQuiet(src.activeSelf);
			map[src] = go;
			if (src.transform is RectTransform) go.AddComponent<RectTransform>();
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				map[c] = go.AddComponent(c.GetType());
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.SetParent(go.transform, false);
			}
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			if (src is Transform) { CopyAll(src, dst, src.GetType(), map, typeof(Transform)); return; }
			if (src is Behaviour sb) ((Behaviour)dst).enabledQuiet = sb.enabled;
			CopyAll(src, dst, src.GetType(), map, typeof(Behaviour), typeof(Component), typeof(MonoBehaviour));
		}

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }
		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		/// The instance fields the type itself declares, private ones included.
		static FieldInfo[] Fields(Type t) { return t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly); }

		/// A script field the engine's serializer keeps: public or [SerializeField], not [NonSerialized] or readonly.
		static bool Serialized(FieldInfo f) { return !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)); }

		/// A new script's serialized fields are never null, as the engine's serializer leaves them:
		/// strings empty, arrays and lists empty, serializable classes created.
		public static void InitSerialized(object target, int depth = 0)
		{
			for (Type t = target.GetType(); t != null && !IsEngineType(t) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in Fields(t))
				{
					if (!Serialized(f) || f.GetValue(target) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(target, "");
					else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
					else if (IsList(ft)) f.SetValue(target, Activator.CreateInstance(ft));
					else if (depth < 7 && ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						object value = Activator.CreateInstance(ft);
						InitSerialized(value, depth + 1);
						f.SetValue(target, value);
					}
				}
		}

		static void CopyAll(object src, object dst, Type type, Dictionary<object, object> map, params Type[] stopAt)
		{
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && !stopAt.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in Fields(t))
				{
					if (f.IsNotSerialized || f.IsInitOnly || !(IsEngineType(t) || Serialized(f))) continue;
					object value = CloneValue(f.GetValue(src), map, 0);
					if (value != Skip) f.SetValue(dst, value);
				}
		}

		static readonly object Skip = new object();

		static object Element(object item, Dictionary<object, object> map, int depth)
		{
			object value = CloneValue(item, map, depth + 1);
			return value == Skip ? item : value;
		}

		static object CloneValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || depth > 10) return v;
			if (v is Array arr)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) copy.SetValue(Element(arr.GetValue(i), map, depth), i);
				return copy;
			}
			if (IsList(t))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) list.Add(Element(item, map, depth));
				return list;
			}
			if (typeof(Delegate).IsAssignableFrom(t)) return Skip;
			if (t.IsDefined(typeof(SerializableAttribute), false) || IsEngineType(t))
			{
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in Fields(bt))
					{
						// Within a serializable class, every field except [NonSerialized] ones is
						// copied, private and readonly ones included; Unity copies only the fields
						// its serializer keeps, which are public or [SerializeField] ones.
						object value = f.IsNotSerialized ? Skip : CloneValue(f.GetValue(v), map, depth + 1);
						f.SetValue(copy, value == Skip ? null : value);
					}
				return copy;
			}
			return Skip;
		}
	}
}
