/*
 * Shows the player's name, level and experience bar. The last exp values are cached so that
 * Initialize redraws only when nextExp or exp has changed, which means a change to the name or
 * level alone leaves the display as it was.
 */
using UnityEngine;
using Quavibex.Models;
using UnityEngine.UI;

namespace Quavibex
{
	public class PlayerLevelIndicator : MonoBehaviour
	{
		[SerializeField]
		private Text nameText;

		[SerializeField]
		private Text lvText;

		[SerializeField]
		private RectTransform lvBarImage;

		[SerializeField]
		private TooltipPlayerExp tooltipPyalerExp;

		private long _nextExp;
		private long _nowExp;
		private long _startExp;

		public long nextExp
		{
			get { return this._nextExp; }
			set { this._nextExp = value; }
		}

		public long nowExp
		{
			get { return this._nowExp; }
			set { this._nowExp = value; }
		}

		public long startExp
		{
			get { return this._startExp; }
			set { this._startExp = value; }
		}

		public void Initialize(UserStatus status)
		{
			if (nextExp != status.nextExp || nowExp != status.exp)
			{
				nameText.text = status.commonName;
				lvText.text = status.level.ToString();

				nextExp = status.nextExp;
				nowExp = status.exp;
				startExp = status.startExp;

				// Progress is measured from startExp and floored at zero. For example, startExp
				// 100, exp 150 and nextExp 200 give current 50 and max 100, so scale.x becomes 1 -
				// 50/100 = 0.5. When either value is zero, the bar is set to full scale 1.
				long current = this.nowExp - startExp < 0L ? 0L : this.nowExp - startExp;
				long max = this.nextExp - startExp < 0L ? 0L : nextExp - startExp;

				Vector3 scale = lvBarImage.localScale;

				// 念のためゼロ除算してしまったとき用
				if (current == 0L || max == 0L)
				{
					scale.x = 1.0f;
				}
				else
				{
					scale.x = 1f - (float)current / (float)max;
				}
				

				lvBarImage.localScale = scale;

				tooltipPyalerExp.Setup();
			}
		}
	}
}
