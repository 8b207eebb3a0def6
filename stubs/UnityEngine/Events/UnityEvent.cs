// Engine stand-in: serialisable events whose listeners are really invoked (runtime listeners are not copied by Instantiate).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		/// <summary>
		/// This holds runtime listeners only; unlike Unity, it stores and invokes no persistent
		/// calls set in the inspector.
		/// </summary>
		[NonSerialized] List<UnityAction> m_Calls;

		public void AddListener(UnityAction call) { (m_Calls ??= new List<UnityAction>()).Add(call); }
		public void Invoke() { if (m_Calls != null) foreach (UnityAction call in m_Calls.ToArray()) call(); }
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		[NonSerialized] List<UnityAction<T0>> m_Calls;

		public void AddListener(UnityAction<T0> call) { (m_Calls ??= new List<UnityAction<T0>>()).Add(call); }
		public void RemoveListener(UnityAction<T0> call) { m_Calls?.Remove(call); }
		public void Invoke(T0 arg0) { if (m_Calls != null) foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0); }
	}
}
