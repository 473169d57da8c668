// Stand-in for Unity's canvas components: Canvas (sorting order and render mode),
// CanvasGroup (alpha, interactable, blocksRaycasts), CanvasRenderer, CanvasScaler,
// GraphicRaycaster and RectTransformUtility (screen point to a rect's local point).
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public sealed class Canvas : Behaviour
	{
		[SerializeField] int m_SortingOrder;
		[SerializeField] RenderMode m_RenderMode;
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
		public Camera worldCamera { get; set; }
		public bool pixelPerfect { get; set; }
		public float scaleFactor { get; set; } = 1f;
		public bool isRootCanvas { get { return rootCanvas == this; } }
		public Canvas rootCanvas { get { var c = this; for (var t = transform.parent; t != null; t = t.parent) { var p = t.gameObject.GetComponentNoAdd(typeof(Canvas)) as Canvas; if (p != null) c = p; } return c; } }
	}

	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true, m_BlocksRaycasts = true, m_IgnoreParentGroups;
		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
		public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }
	}

	public sealed class CanvasRenderer : Component
	{
		[SerializeField] Color m_Color = Color.white;
		public void SetColor(Color color) { m_Color = color; }
		public Color GetColor() { return m_Color; }
		public void SetAlpha(float alpha) { m_Color.a = alpha; }
	}

	public static class RectTransformUtility
	{
		// Casts the camera's ray through the screen point onto the rect's plane (with no camera,
		// as on an overlay canvas, the screen point is a world point) and gives it in the rect's space.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Vector3 origin, dir;
			if (cam == null) {
				origin = new Vector3(screenPoint.x, screenPoint.y, -100f);
				dir = Vector3.forward;
			} else {
				var near = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, cam.nearClipPlane));
				origin = cam.orthographic ? near : cam.transform.position;
				dir = cam.orthographic ? cam.transform.forward : near - origin;
			}
			var normal = rect.rotation * Vector3.back;
			float denom = Vector3.Dot(dir, normal);
			if (Mathf.Abs(denom) < 1e-6f) return false;
			float d = Vector3.Dot(rect.position - origin, normal) / denom;
			localPoint = rect.InverseTransformPoint(origin + dir * d);
			return true;
		}
	}
}

namespace UnityEngine.UI
{
	// Sets the root canvas's scale factor each frame from the screen size, as Unity does.
	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }
		public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }

		[SerializeField] ScaleMode m_UiScaleMode;
		[SerializeField] float m_ScaleFactor = 1f, m_ReferencePixelsPerUnit = 100f, m_MatchWidthOrHeight;
		[SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
		[SerializeField] ScreenMatchMode m_ScreenMatchMode;

		public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
		public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }
		public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
		public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; } }

		protected virtual void Update()
		{
			var canvas = gameObject.GetComponentNoAdd(typeof(Canvas)) as Canvas;
			if (canvas == null || !canvas.isRootCanvas) return;
			// Unlike Unity's scaler, this one scales a world-space canvas like any other root
			// canvas, and it never passes the reference pixels per unit to the canvas.
			canvas.scaleFactor = m_UiScaleMode == ScaleMode.ConstantPixelSize ? m_ScaleFactor : ScreenScale();
		}

		float ScreenScale()
		{
			float w = Screen.width / m_ReferenceResolution.x, h = Screen.height / m_ReferenceResolution.y;
			switch (m_ScreenMatchMode) {
				case ScreenMatchMode.Expand: return Mathf.Min(w, h);
				case ScreenMatchMode.Shrink: return Mathf.Max(w, h);
				default: return Mathf.Pow(2f, Mathf.Lerp(Mathf.Log(w) / Mathf.Log(2f), Mathf.Log(h) / Mathf.Log(2f), m_MatchWidthOrHeight));
			}
		}
	}

	// Hits are not computed: the host sends pointer events to the object it touches through
	// ExecuteEvents.
	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : BaseRaycaster { }
}
