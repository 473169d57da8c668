/*
 * Fills a scroll pager with one PartButton per quest part, chooses which part the pager opens on,
 * and passes each button's click outward through its own onClickEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex {
	public class PartWindow : MonoBehaviour {

		[SerializeField]
		private GameObject m_partButtonPrefab;

		[SerializeField]
		private ScrollQuestPager scrollPager;

		//--------------------
		
		private List<QuestPart> m_infoList;
		private GameObject m_baseButton;
		private int m_buttonPosition;
		private int selectPartIndex;
		
		// シナリオ部分選択時のイベント
		public event System.Action<QuestPart> onClickEvent;
		
		#region ライフサイクル

		// 初期化処理
		private void Start() {

		}
		#endregion
		


		////////////////////////////////////////////////////////////////////////////
		
		public void setup( List<QuestPart> infoList, string partId = null ) {
			
			m_infoList = infoList;
			// Defaults to 0, so a null or unmatched partId opens on the first part. With duplicate
			// ids the last match wins; for example, parts "1", "2", "3" with partId "2" give index
			// 1.
			selectPartIndex = 0;

			for(int n=0; n<m_infoList.Count; ++n) {
				var buttonObj = Instantiate ( m_partButtonPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				// The button is handed to the pager before setup fills in its icon and badge.
				scrollPager.SetChild(buttonObj);
				
				var button = buttonObj.GetComponent<PartButton>();
				button.onClickEvent += OnClickSectionButton;
				button.setup(m_infoList[n]);
				
				//--------
				
				if( m_infoList[n].partId == partId ) {
					selectPartIndex = n;

				}
			}

			scrollPager.SetIndex(selectPartIndex);
		}
		
		//------------------
		

		// 指定ボタンを押したイベント
		private void OnClickSectionButton( QuestPart info ) {
			// イベント
			onClickEvent(info);
		}
	}

}
