// Engine stand-in: animators keep their parameters and playing state, and animate nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public float speed { get; set; } = 1f;
		public bool logWarnings { get; set; } = true;

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out var v) && v; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		/// <summary>
		/// Unlike Unity's Animator, Play and StopPlayback change nothing here, so no state is
		/// entered.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
		public void StopPlayback() { }
	}
}
