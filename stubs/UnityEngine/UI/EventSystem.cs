// Engine stand-in: the event system's selection, event data and handler interfaces.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { }
	public interface IPointerExitHandler : IEventSystemHandler { }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; }
	}

	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class EventSystem : UIBehaviour
	{
		static EventSystem s_Current;
		public static EventSystem current
		{
			get
			{
				if (s_Current == null) s_Current = FindObjectOfType<EventSystem>();
				return s_Current;
			}
		}

		public GameObject firstSelectedGameObject;
		public GameObject currentSelectedGameObject { get; private set; }

		protected virtual void OnEnable() { if (s_Current == null) s_Current = this; }
		protected virtual void OnDisable() { if (s_Current == this) s_Current = null; }
		protected virtual void Start() { if (firstSelectedGameObject != null) SetSelectedGameObject(firstSelectedGameObject); }

		public void SetSelectedGameObject(GameObject selected)
		{
			if (selected == currentSelectedGameObject) return;
			var pointer = new BaseEventData(this);
			var old = currentSelectedGameObject;
			currentSelectedGameObject = selected;
			foreach (var h in Handlers<IDeselectHandler>(old)) h.OnDeselect(pointer);
			foreach (var h in Handlers<ISelectHandler>(selected)) h.OnSelect(pointer);
		}

		/// <summary>
		/// Always leaves the list empty here; Unity fills it with the UI objects under the pointer.
		/// </summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }

		internal static List<T> Handlers<T>(GameObject go) where T : class
		{
			var list = new List<T>();
			if (go == null || !go.activeInHierarchy) return list;
			foreach (var c in go.GetComponents<Component>())
				if (c is T t && (!(c is Behaviour b) || b.enabled)) list.Add(t);
			return list;
		}
	}
}
