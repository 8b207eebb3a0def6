// Engine stand-in: textures and sprites, which keep their sizes and hold no pixels.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		/// <summary>
		/// Gives the same four bytes whatever the texture, unlike Unity, which encodes its pixels.
		/// </summary>
		public byte[] EncodeToJPG() { return new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }

		public static RenderTexture active { get; set; }
	}

	public class Sprite : Object
	{
	}
}
