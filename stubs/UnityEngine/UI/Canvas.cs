// Engine stand-in: canvases, canvas groups, scaler, raycaster and rect-transform helpers.
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}

	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Vector3 world = new Vector3(screenPoint.x, screenPoint.y, 0f);
			if (cam != null)
			{
				Ray ray = cam.ScreenPointToRay(world);
				Vector3 n = rect.forward;
				float denom = Vector3.Dot(ray.direction, n);
				if (Mathf.Abs(denom) < 1e-6f) return false;
				float t = Vector3.Dot(rect.position - ray.origin, n) / denom;
				if (t < 0f) return false;
				world = ray.origin + ray.direction * t;
			}
			Vector3 local = rect.InverseTransformPoint(world);
			localPoint = new Vector2(local.x, local.y);
			return true;
		}
	}
}

namespace UnityEngine.UI
{
	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
		public float matchWidthOrHeight { get; set; }
	}

	public class GraphicRaycaster : UIBehaviour
	{
	}
}
