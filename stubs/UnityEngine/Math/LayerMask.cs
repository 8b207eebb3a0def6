// Engine stand-in: LayerMask, a 32-bit layer mask, and the layer-name table.
namespace UnityEngine
{
	public struct LayerMask
	{
		int m_Mask;

		// The engine's built-in layers; a name not in the table takes the next free slot from 8 up.
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
			null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
			null, null, null, null, null, null, null, null };

		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int index = System.Array.IndexOf(s_Names, layerName);
			if (index >= 0) return index;
			for (int i = 8; i < s_Names.Length; i++)
				if (s_Names[i] == null) { s_Names[i] = layerName; return i; }
			return -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1) mask |= 1 << layer;
			}
			return mask;
		}
	}
}
