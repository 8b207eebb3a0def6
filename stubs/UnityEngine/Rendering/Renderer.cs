// Engine stand-in: renderers, which keep their materials and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		readonly HashSet<Material> owned = new HashSet<Material>();

		public bool enabled { get; set; } = true;
		/// <summary>
		/// Here visible means enabled and active; Unity's isVisible is true only while some camera
		/// sees the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		public Material material
		{
			get { if (m_Materials.Length > 0) Own(0); return sharedMaterial; }
			set { sharedMaterial = value; if (value != null) owned.Add(value); }
		}

		public Material[] materials
		{
			get { for (int i = 0; i < m_Materials.Length; i++) Own(i); return sharedMaterials; }
			set { sharedMaterials = value; foreach (var m in m_Materials) if (m != null) owned.Add(m); }
		}

		void Own(int i)
		{
			var m = m_Materials[i];
			if (m == null || owned.Contains(m)) return;
			m_Materials[i] = new Material(m) { name = m.name + " (Instance)" };
			owned.Add(m_Materials[i]);
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
	}
}
