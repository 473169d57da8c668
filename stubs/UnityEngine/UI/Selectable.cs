// Stand-in for UnityEngine.UI's selectables: Selectable, Button, Toggle, ToggleGroup and
// Slider. They hold their state and fire their events as Unity does: a click on an active,
// interactable Button calls onClick; isOn and value changes call onValueChanged.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct SpriteState
	{
		[SerializeField] Sprite m_HighlightedSprite, m_PressedSprite, m_DisabledSprite;
		public Sprite highlightedSprite { get { return m_HighlightedSprite; } set { m_HighlightedSprite = value; } }
		public Sprite pressedSprite { get { return m_PressedSprite; } set { m_PressedSprite = value; } }
		public Sprite disabledSprite { get { return m_DisabledSprite; } set { m_DisabledSprite = value; } }
	}

	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, disabledColor;
		public float colorMultiplier, fadeDuration;
		public static ColorBlock defaultColorBlock
		{
			get { return new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = new Color(0.78f, 0.78f, 0.78f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1f, fadeDuration = 0.1f }; }
		}
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;
		[SerializeField] Transition m_Transition = Transition.ColorTint;
		[SerializeField] SpriteState m_SpriteState;
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		bool m_Pressed, m_Inside;

		public bool interactable
		{
			get { return m_Interactable; }
			set { if (m_Interactable == value) return; m_Interactable = value; DoStateTransition(currentSelectionState, false); }
		}
		/// <summary>
		/// Unity's targetGraphic and image return only the assigned graphic, with image casting it
		/// to Image; this stub falls back to an Image on the object, though DoStateTransition uses
		/// only the assigned one.
		/// </summary>
		public Graphic targetGraphic { get { return m_TargetGraphic != null ? m_TargetGraphic : image; } set { m_TargetGraphic = value; } }
		public Image image { get { return m_TargetGraphic as Image ?? GetComponent<Image>(); } set { m_TargetGraphic = value; } }
		public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; } }

		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (var t = transform; t != null; t = t.parent) {
				foreach (var g in t.gameObject.GetComponents<CanvasGroup>()) {
					if (!g.enabled) continue;
					if (!g.interactable) return false;
					if (g.ignoreParentGroups) return true;
				}
			}
			return true;
		}

		protected SelectionState currentSelectionState
		{
			get {
				if (!IsInteractable()) return SelectionState.Disabled;
				if (m_Pressed) return SelectionState.Pressed;
				return m_Inside ? SelectionState.Highlighted : SelectionState.Normal;
			}
		}
		// Tints the target graphic (its CanvasRenderer, not its colour) or swaps the Image's
		// override sprite for the state; Animation transitions are not played.
		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			if (!gameObject.activeInHierarchy) return;
			Color tint; Sprite sprite;
			switch (state) {
				case SelectionState.Highlighted: tint = m_Colors.highlightedColor; sprite = m_SpriteState.highlightedSprite; break;
				case SelectionState.Pressed: tint = m_Colors.pressedColor; sprite = m_SpriteState.pressedSprite; break;
				case SelectionState.Disabled: tint = m_Colors.disabledColor; sprite = m_SpriteState.disabledSprite; break;
				default: tint = m_Colors.normalColor; sprite = null; break;
			}
			if (m_Transition == Transition.ColorTint && m_TargetGraphic != null)
				m_TargetGraphic.CrossFadeColor(tint * m_Colors.colorMultiplier, instant ? 0f : m_Colors.fadeDuration, true, true);
			else if (m_Transition == Transition.SpriteSwap && m_TargetGraphic is Image img)
				img.overrideSprite = sprite;
		}

		protected override void OnEnable() { DoStateTransition(currentSelectionState, true); }
		/// <summary>
		/// On disable Unity also resets a colour tint to white or clears the swapped sprite at
		/// once; here only the pointer flags are cleared, so the last tint or override sprite
		/// stays.
		/// </summary>
		protected override void OnDisable() { m_Pressed = m_Inside = false; }
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsInteractable()) return;
			m_Pressed = true;
			DoStateTransition(currentSelectionState, false);
		}
		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			m_Pressed = false;
			DoStateTransition(currentSelectionState, false);
		}
		public virtual void OnPointerEnter(PointerEventData eventData) { m_Inside = true; DoStateTransition(currentSelectionState, false); }
		public virtual void OnPointerExit(PointerEventData eventData) { m_Inside = false; DoStateTransition(currentSelectionState, false); }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
			if (!IsActive() || !IsInteractable()) return;
			m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleGroup m_Group;
		public Graphic graphic;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public ToggleGroup group
		{
			get { return m_Group; }
			set { m_Group?.UnregisterToggle(this); m_Group = value; if (value != null) { value.RegisterToggle(this); if (m_IsOn) value.NotifyToggleOn(this); } }
		}
		public bool isOn { get { return m_IsOn; } set { Set(value); } }

		/// <summary>
		/// Unity registers the toggle with its group on each enable and removes it on disable; here
		/// it joins once at Start and stays in the group while disabled.
		/// </summary>
		protected override void Start() { if (m_Group != null) m_Group.RegisterToggle(this); }

		void Set(bool value)
		{
			if (m_IsOn == value) return;
			m_IsOn = value;
			// Unity also skips this group logic when the ToggleGroup is not active and enabled;
			// here only the toggle's own state is checked.
			if (m_Group != null && IsActive()) {
				if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)) { m_IsOn = true; m_Group.NotifyToggleOn(this); }
			}
			if (graphic != null) graphic.canvasRenderer.SetAlpha(m_IsOn ? 1f : 0f);
			onValueChanged.Invoke(m_IsOn);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
			if (!IsActive() || !IsInteractable()) return;
			isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		readonly List<Toggle> m_Toggles = new List<Toggle>();
		public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

		public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
		public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }
		/// <summary>
		/// Unity throws when the toggle is not registered with this group; this stub does not
		/// check.
		/// </summary>
		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (var t in m_Toggles.ToArray()) if (t != toggle && t.isOn) t.isOn = false;
		}
		public bool AnyTogglesOn() { return m_Toggles.Any(t => t.isOn); }
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }

		[SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
		public float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value, true); } }
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		void Set(float input, bool sendCallback)
		{
			float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
			if (m_WholeNumbers) v = Mathf.Round(v);
			if (m_Value == v) return;
			m_Value = v;
			if (sendCallback) m_OnValueChanged.Invoke(v);
		}
	}
}
