/*
 * Sets the slider to exp divided by nextExp as floats; for example, exp 30 with nextExp 120 gives
 * 0.25.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex{
	public class GachaExpGuage : MonoBehaviour {

		#region UIパーツ

		[SerializeField]
		private Slider slider;

		#endregion


		/// <summary>
		/// 情報を設定
		/// </summary>
		/// <param name="exp">現在の経験値</param>
		/// <param name="nextExp">次のレベルまでの経験値</param>
		public void SetExpInfo(long exp, long nextExp){
			slider.value = (float)exp / (float)nextExp;
		}
	}
}
