// Stand-in for UnityEngine.UI's ScrollRect and Scrollbar. A drag moves the content (on the
// axes allowed) and leaves it gliding with its velocity until StopMovement; normalized
// positions are computed from the content's and the view's rects. onValueChanged fires in
// LateUpdate whenever the content has moved or either rect has changed size, as Unity does.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Unlike Unity's ScrollRect, this stub takes no scroll-wheel events and has no movement type,
	/// so nothing clamps the content or springs it back inside the view.
	/// </summary>
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
	{
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] RectTransform m_Content, m_Viewport;
		[SerializeField] bool m_Horizontal = true, m_Vertical = true, m_Inertia = true;
		[SerializeField] float m_DecelerationRate = 0.135f;
		[SerializeField] Scrollbar m_HorizontalScrollbar, m_VerticalScrollbar;
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		Vector2 m_Velocity, m_PointerStartLocal, m_ContentStartPosition, m_PrevPosition;
		Rect m_PrevContentBounds, m_PrevViewBounds;
		bool m_Dragging;

		// A ScrollRect on a stand-in object gets the Content child its saved prefab would have.
		public RectTransform content
		{
			get {
				if (m_Content == null && gameObject.IsStandIn) {
					var go = new GameObject("Content") { IsStandIn = true };
					go.transform.SetParent(transform, false);
					m_Content = (RectTransform)go.transform;
				}
				return m_Content;
			}
			set { m_Content = value; }
		}
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public Scrollbar verticalScrollbar
		{
			get { return m_VerticalScrollbar; }
			set { Listen(m_VerticalScrollbar, false, 1); m_VerticalScrollbar = value; Listen(value, IsActive(), 1); }
		}

		protected RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; } }

		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
		}
		public float horizontalNormalizedPosition { get { return GetNormalizedPosition(0); } set { SetNormalizedPosition(value, 0); } }
		public float verticalNormalizedPosition { get { return GetNormalizedPosition(1); } set { SetNormalizedPosition(value, 1); } }

		// 0 when the content's low edge is at the view's low edge, 1 when its high edge is at the view's.
		float GetNormalizedPosition(int axis)
		{
			if (content == null) return 0f;
			Rect c = ContentBounds(), v = viewRect.rect;
			float hidden = c.size[axis] - v.size[axis];
			if (hidden <= 0f) return v.min[axis] > c.min[axis] ? 1f : 0f;
			return (v.min[axis] - c.min[axis]) / hidden;
		}
		protected virtual void SetNormalizedPosition(float value, int axis)
		{
			if (content == null) return;
			Rect c = ContentBounds(), v = viewRect.rect;
			float hidden = c.size[axis] - v.size[axis];
			var p = m_Content.anchoredPosition;
			float target = p[axis] + (v.min[axis] - value * hidden) - c.min[axis];
			if (Mathf.Abs(p[axis] - target) <= 0.01f) return;
			p[axis] = target;
			m_Content.anchoredPosition = p;
			m_Velocity[axis] = 0f;
		}

		// The content's corners in the view's space.
		Rect ContentBounds()
		{
			var corners = new Vector3[4];
			m_Content.GetWorldCorners(corners);
			var view = viewRect;
			Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
			foreach (var corner in corners) {
				var p = view.InverseTransformPoint(corner);
				min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
				max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
			}
			return new Rect(min, max - min);
		}

		public virtual void StopMovement() { m_Velocity = Vector2.zero; }

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null) return;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocal);
			m_ContentStartPosition = m_Content.anchoredPosition;
			m_Dragging = true;
		}
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
			Vector2 local;
			if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out local)) return;
			// Unity's default elastic movement damps a drag past the view's edges; here the
			// content follows the pointer one to one.
			SetContentAnchoredPosition(m_ContentStartPosition + (local - m_PointerStartLocal));
		}
		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			m_Dragging = false;
		}

		protected virtual void SetContentAnchoredPosition(Vector2 position)
		{
			if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
			if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
			if (position != m_Content.anchoredPosition) m_Content.anchoredPosition = position;
		}

		protected virtual void LateUpdate()
		{
			if (m_Content == null) return;
			float dt = Time.unscaledDeltaTime;
			if (m_Dragging) {
				if (m_Inertia && dt > 0f) m_Velocity = Vector2.Lerp(m_Velocity, (m_Content.anchoredPosition - m_PrevPosition) / dt, dt * 10f);
			} else if (m_Velocity != Vector2.zero) {
				if (m_Inertia) {
					m_Velocity *= Mathf.Pow(m_DecelerationRate, dt);
					// Unity zeroes each axis once its own speed drops below 1; here both axes stop
					// together, and only when the whole velocity's length does.
					if (m_Velocity.magnitude < 1f) m_Velocity = Vector2.zero;
					SetContentAnchoredPosition(m_Content.anchoredPosition + m_Velocity * dt);
				} else {
					m_Velocity = Vector2.zero;
				}
			}
			Rect c = ContentBounds(), v = viewRect.rect;
			if (m_Content.anchoredPosition != m_PrevPosition || !SameRect(c, m_PrevContentBounds) || !SameRect(v, m_PrevViewBounds)) {
				m_PrevPosition = m_Content.anchoredPosition;
				m_PrevContentBounds = c;
				m_PrevViewBounds = v;
				UpdateScrollbar(m_HorizontalScrollbar, 0, c, v);
				UpdateScrollbar(m_VerticalScrollbar, 1, c, v);
				m_OnValueChanged.Invoke(normalizedPosition);
			}
		}
		static bool SameRect(Rect a, Rect b) { return a.position == b.position && a.size == b.size; }

		void UpdateScrollbar(Scrollbar bar, int axis, Rect c, Rect v)
		{
			if (bar == null) return;
			bar.size = c.size[axis] > 0f ? Mathf.Clamp01(v.size[axis] / c.size[axis]) : 1f;
			bar.value = GetNormalizedPosition(axis);
		}

		protected override void OnEnable()
		{
			Listen(m_HorizontalScrollbar, true, 0);
			Listen(m_VerticalScrollbar, true, 1);
		}
		protected override void OnDisable()
		{
			Listen(m_HorizontalScrollbar, false, 0);
			Listen(m_VerticalScrollbar, false, 1);
			m_Dragging = false;
			m_Velocity = Vector2.zero;
		}

		// Moving a scrollbar scrolls the content.
		void Listen(Scrollbar bar, bool on, int axis)
		{
			if (bar == null) return;
			UnityAction<float> call = axis == 0 ? SetHorizontalFromScrollbar : SetVerticalFromScrollbar;
			bar.onValueChanged.RemoveListener(call);
			if (on) bar.onValueChanged.AddListener(call);
		}
		void SetHorizontalFromScrollbar(float value) { SetNormalizedPosition(value, 0); }
		void SetVerticalFromScrollbar(float value) { SetNormalizedPosition(value, 1); }
	}

	/// <summary>
	/// Unity's Scrollbar also moves when its handle is dragged or its track clicked; this stub
	/// takes no such input, so its value changes only when code sets it.
	/// </summary>
	public class Scrollbar : Selectable
	{
		[Serializable] public class ScrollEvent : UnityEvent<float> { }

		[SerializeField] float m_Value, m_Size = 0.2f;
		[SerializeField] int m_NumberOfSteps;
		[SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

		public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
		// With steps, the value snaps to the nearest of numberOfSteps even places in 0..1.
		public float value
		{
			get { return m_NumberOfSteps > 1 ? Mathf.Round(m_Value * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1) : m_Value; }
			set { Set(value); }
		}
		public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		void Set(float input)
		{
			float before = value;
			m_Value = Mathf.Clamp01(input);
			if (before != value) m_OnValueChanged.Invoke(value);
		}
	}
}
