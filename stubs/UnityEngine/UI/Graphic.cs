// Engine stand-in: UI graphics (image, raw image, text), which keep their values and draw nothing.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
	}

	public class Text : Graphic
	{
		string m_Text = "";
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public TextGenerator cachedTextGenerator { get { return new TextGenerator(m_Text); } }
	}

	public struct UILineInfo
	{
		public int startCharIdx;
	}

	public class TextGenerator
	{
		public TextGenerator(string text)
		{
			// Lines break only at newline characters here; Unity's generator also counts lines
			// made by word wrap.
			lines = new List<UILineInfo> { new UILineInfo() };
			for (int i = 0; i < text.Length; i++)
				if (text[i] == '\n') lines.Add(new UILineInfo { startCharIdx = i + 1 });
		}
		public IList<UILineInfo> lines { get; }
		public int lineCount { get { return lines.Count; } }
	}
}
