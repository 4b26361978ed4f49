// Stand-in for UnityEngine.EventSystems: the pointer is over a UI object in the frame the host
// presses a button (Engine.Click), and that button becomes the selected object.
using UnityEngine;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }

	public class BaseEventData { }

	public class PointerEventData : BaseEventData { }

	public interface IEventSystemHandler { }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class EventSystem : UIBehaviour
	{
		internal static bool s_PointerOver;

		public static EventSystem current { get; set; }

		public GameObject currentSelectedGameObject { get; internal set; }

		void Awake()
		{
			current = this;
		}

		public bool IsPointerOverGameObject() => s_PointerOver;
	}
}
