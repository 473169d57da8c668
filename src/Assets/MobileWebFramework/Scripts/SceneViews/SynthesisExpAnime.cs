/*
 * Animates an exp slider from exp / nextExp up to a target ratio. Play sets the start, target and
 * step and turns the animation on. Update then moves the slider by one tenth of the difference
 * each frame and calls onComplete once when the target is reached.
 */
using UnityEngine;

using Quavibex.Models;


namespace Quavibex
{
	public class SynthesisExpAnime : MonoBehaviour {

		[SerializeField]
		private UnityEngine.UI.Slider		slider;

		private OnComplete		m_onComplete;
		private float			m_fromNum = 0;
		private float			m_toNum = 0;
		private float			m_diff = 0;
		private bool			m_bOnAnime = false;

		private static class Constants {
			public const int DivisionNum	= 10;	// 合計時間（取りたい数値×１/10）
		}
		
		// コールバック用
		public delegate void OnComplete();

		void Update()
		{
			if (!m_bOnAnime)
				return;

			if (m_toNum <= m_fromNum)
			{
				m_bOnAnime = false;
				if( null != m_onComplete)
					m_onComplete();
			}
			else
			{
				// From 0.2 to 0.7 the difference is 0.5, so each frame adds 0.05 and the target is
				// reached in about ten frames. If toNum is not above the start, the first Update
				// finishes at once without moving the slider.
				m_fromNum = m_fromNum + (float)m_diff / Constants.DivisionNum;
				slider.value = m_fromNum;
			}
			
		}

		public void Play(long exp, long nextExp, float toNum, OnComplete onComplete = null)
		{
			m_onComplete = onComplete;	// 終わった時に何か行う物

			// A nextExp of zero or less starts the bar at 0 instead of dividing.
			if (nextExp <= 0)	// 最大レベルの場合ゼロ
				m_fromNum = 0;
			else
				m_fromNum = (float)exp / (float)nextExp;	// 始める際の経験値を取得する

			m_toNum = toNum;		// ゴールの数値を取る

			slider.value = m_fromNum;		// 始まりの数値を入れる
			
			m_diff = m_toNum - m_fromNum;	// 目標と今の値の差分を出す
			
			m_bOnAnime = true;

		}

	}
}
