/*
 * Gives a transform uniform scale, visibility, color and alpha that reach this object's renderers
 * and every DisplayObject beneath it. Each setter stores the value and calls an overridable hook
 * that updates the child SpriteRenderers (and, for visibility, also the MeshRenderers). It then
 * sets the same value on every nested DisplayObject.
 */
using System;
using UnityEngine;

namespace Quavibex.Battle
{
	public class DisplayObject : MonoBehaviour
	{
		private Color m_colorFilter;

		private float m_scale = 1f;

		private bool m_visible = true;

		private Color m_color = Color.white;

		public Vector3 Position
		{
			get
			{
				return base.transform.localPosition;
			}
			set
			{
				base.transform.localPosition = value;
			}
		}

		public float scale
		{
			get
			{
				return m_scale;
			}
			set
			{
				m_scale = value;
				Vector3 localScale = base.transform.localScale;
				// Only x and y change and z is kept, so scale 2 on (1,1,1) gives (2,2,1).
				base.transform.localScale = new Vector3(value, value, localScale.z);
			}
		}

		public bool visible
		{
			get
			{
				return m_visible;
			}
			set
			{
				m_visible = value;
				OnSetVisible(value);
				// GetComponentsInChildren also returns this object, so it is skipped; deeper
				// objects get the value more than once, because each child also recurses.
				Array.ForEach(GetComponentsInChildren<DisplayObject>(), delegate(DisplayObject i)
				{
					if (i != this)
					{
						i.visible = value;
					}
				});
			}
		}

		public Color color
		{
			get
			{
				return m_color;
			}
			set
			{
				m_color = value;
				OnSetColor(value);
				Array.ForEach(GetComponentsInChildren<DisplayObject>(), delegate(DisplayObject i)
				{
					if (i != this)
					{
						i.color = value;
					}
				});
			}
		}

		public float alpha
		{
			get
			{
				return color.a;
			}
			set
			{
				// Only the alpha of the stored color changes, and the getter reads it back through
				// color.
				m_color = new Color(m_color.r, m_color.g, m_color.b, value);
				OnSetAlpha(value);
				Array.ForEach(GetComponentsInChildren<DisplayObject>(), delegate(DisplayObject i)
				{
					if (i != this)
					{
						i.alpha = value;
					}
				});
			}
		}

		public void SetColorMatrix(float[] matrix)
		{
		}

		protected virtual void OnSetVisible(bool visible)
		{
			Array.ForEach(GetComponentsInChildren<SpriteRenderer>(), delegate(SpriteRenderer i)
			{
				i.enabled = visible;
			});
			Array.ForEach(GetComponentsInChildren<MeshRenderer>(), delegate(MeshRenderer i)
			{
				i.enabled = visible;
			});
		}

		protected virtual void OnSetAlpha(float alpha)
		{
			// While hidden, alpha is stored but not pushed to the sprite renderers; color works
			// the same way.
			if (visible)
			{
				Array.ForEach(GetComponentsInChildren<SpriteRenderer>(), delegate(SpriteRenderer i)
				{
					Color color = i.color;
					color.a = alpha;
					i.color = color;
				});
			}
		}

		protected virtual void OnSetColor(Color color)
		{
			if (visible)
			{
				Array.ForEach(GetComponentsInChildren<SpriteRenderer>(), delegate(SpriteRenderer i)
				{
					i.color = color;
				});
			}
		}
	}
}
