/*
 * A DisplayObject that exposes its SpriteRenderer, looked up on first use and cached, along with a
 * write-only sprite setter and a blend mode string whose changes go to an overridable hook.
 */
using UnityEngine;

namespace Quavibex.Battle
{
	public class Sprite : DisplayObject
	{
		private SpriteRenderer m_spriteRenderer;

		private string m_blendMode = "normal";

		public string blendMode
		{
			get
			{
				return m_blendMode;
			}
			set
			{
				m_blendMode = value;
				OnSetBlendMode(value);
			}
		}

		public SpriteRenderer spriteRenderer
		{
			get
			{
				if (m_spriteRenderer == null)
				{
					m_spriteRenderer = GetComponent<SpriteRenderer>();
				}
				return m_spriteRenderer;
			}
		}

		public UnityEngine.Sprite sprite
		{
			set
			{
				spriteRenderer.sprite = value;
			}
		}

		protected virtual void OnSetBlendMode(string blendMode)
		{
		}
	}
}
