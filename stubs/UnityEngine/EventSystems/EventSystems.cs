// Stand-in for UnityEngine.EventSystems: the pointer handler interfaces, the event data the
// game reads, UIBehaviour (the base of the UI components) and EventSystem (the current one).
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class BaseEventData
	{
		/// <summary>
		/// The event system is ignored and currentInputModule stays null, unlike Unity, where it is
		/// that event system's input module.
		/// </summary>
		public BaseEventData(EventSystem eventSystem) { currentInputModule = null; }
		public BaseInputModule currentInputModule { get; private set; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public int clickCount { get; set; }
		public bool eligibleForClick { get; set; }
		public bool dragging { get; set; }
		public InputButton button { get; set; }
		/// <summary>
		/// Always null in this stub, whereas Unity gives the camera of the press raycast.
		/// </summary>
		public Camera pressEventCamera { get { return null; } }
	}

	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public abstract class BaseInputModule : UIBehaviour { }
	public abstract class BaseRaycaster : UIBehaviour { }

	// Nothing selects objects (no code reads a selection), so only the current EventSystem is kept.
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		protected override void OnEnable() { if (current == null) current = this; }
		protected override void OnDisable() { if (current == this) current = null; }
	}
}
