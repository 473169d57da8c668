/*
 * Sets two sliders to the ratio exp / nextExp: the normal bar and a preview bar for added exp. For
 * example, 300 / 1200 gives 0.25.
 */
using UnityEngine;

using Quavibex.Models;

namespace Quavibex
{
	public class SynthesisExpGauge : MonoBehaviour {

		[SerializeField]
		private UnityEngine.UI.Slider		slider;			//表示バー
		[SerializeField]
		private UnityEngine.UI.Slider		simulateSlider;	//加算した時に一瞬白く出るやつ

		public void SetExpInfo( long exp, long nextExp)
		{
			slider.value = (float)exp / (float)nextExp;
		}

		public void SetSimulateExpInfo( long exp, long nextExp)
		{
			simulateSlider.value = (float)exp / (float)nextExp;
		}
	}
}
