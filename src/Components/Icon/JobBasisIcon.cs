/*
 * Composite job icon made of two base images, whose alpha blend shows the holy versus dark
 * balance, a frame, and a character icon handled by JobBasisCharIcon. A gray-scale material can be
 * applied to all four images.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class JobBasisIcon : MonoBehaviour
	{
		[SerializeField]
		private Image BaseHoly;

		[SerializeField]
		private Image BaseDark;

		[SerializeField]
		private Image Frame;

		[SerializeField]
		private JobBasisCharIcon charIcon;

		[SerializeField]
		private Material grayScaleMaterial;

		private void Awake()
		{
			BaseHoly.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
			BaseDark.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
		}

		public void SetHolyNum(long holy, long maxHoly)
		{
			// Alpha starts at 0.5 and moves with the ratio: for example, holy 30 of 60 gives 0.75
			// for holy and 0.25 for dark. A zero max keeps both at 0.5.
			float rate = maxHoly != 0 ? 0.5f + (float)holy / (float)maxHoly * 0.5f : 0.5f;
			BaseHoly.color = new Color(1.0f, 1.0f, 1.0f, rate);
			BaseDark.color = new Color(1.0f, 1.0f, 1.0f, 1.0f - rate);
		}

		public void SetDarkNum(long dark, long maxDark)
		{
			float rate = maxDark != 0 ? 0.5f + (float)dark / (float)maxDark * 0.5f : 0.5f;
			BaseDark.color = new Color(1.0f, 1.0f, 1.0f, rate);
			BaseHoly.color = new Color(1.0f, 1.0f, 1.0f, 1.0f - rate);
		}

		public void ChangeTexture(string key)
		{
			charIcon.ChangeTexture(key);
		}

		public void SetGrayScale(bool isGray)
		{
			if (isGray)
			{
				BaseHoly.material = grayScaleMaterial;
				BaseDark.material = grayScaleMaterial;
				Frame.material = grayScaleMaterial;
				charIcon.Image.material = grayScaleMaterial;
			}
			else
			{
				// Setting null restores each Graphic's default material.
				BaseHoly.material = null;
				BaseDark.material = null;
				Frame.material = null;
				charIcon.Image.material = null;
			}
		}
	}
}
