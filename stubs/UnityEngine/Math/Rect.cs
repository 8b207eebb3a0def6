// Engine stand-in: Rect, a 2D rectangle given by position and size.
namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public Vector2 center
		{
			set { x = value.x - width * 0.5f; y = value.y - height * 0.5f; }
		}
	}
}
