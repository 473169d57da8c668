/*
 * Event lobby that asks the server on load whether the magic-quantity campaign is complete, then
 * shows either the complete panel or the incomplete panel with the user's magicCampaignqQuantity
 * followed by 個. The reply is kept in isComplete, which both Initialized and OnCloseMagicView
 * read. The magic button opens a modal whose close callback queries the server again and refreshes
 * the same panels. The gacha and quest buttons replace the screen, and close removes this view.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LWF;
using UniRx;
using Quavibex.Commands;


namespace Quavibex
{	
	/// <summary>
	/// 22号/イベント ロビー
	/// </summary>
	public class Event16122101MainPageView : ViewBase {
		
		[SerializeField]
		private Button gachaButton;
		[SerializeField]
		private Button magicButton;
		[SerializeField]
		private Button questButton;
		[SerializeField]
		private Button closeButton;
		[SerializeField]
		private GameObject noComplete;
		[SerializeField]
		private GameObject complete;
		[SerializeField]
		private Text quantityText;

		/// <summary>
		/// Server flag cached for this view; GetValue falls back to false when is_complete is
		/// missing, so a missing key shows the incomplete panel.
		/// </summary>
		private bool isComplete;

		
		/// <summary>
		/// 初期化メソッド
		/// </summary>
		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent) 
		{			
			var rpc = SingletonComponent<RpcService>.Instance;
			var responce = rpc.ObtainResponse();
			// CallWait is yielded so the flag is known before Initialized sets which panel is
			// visible.
			yield return rpc.CallWait(Event16122101.IsCompleteMagicQuantity(), responce);
			isComplete = responce.result.dictionary.GetValue("is_complete", false);

			Initialized();

			yield break;
		}

		/// <summary>
		/// 初期化する
		/// </summary>
		private void Initialized()
		{
			noComplete.SetActive(!isComplete);
			complete.SetActive(isComplete);
			
			// The count is only written while incomplete, because its panel is hidden otherwise.
			if (!isComplete)
			{
				quantityText.text = SingletonComponent<UserService>.Instance.status.magicCampaignqQuantity.ToString() + "個";
			}
			
			gachaButton.OnClickAsObservable().Subscribe((_) => 
			{
				OnGachaButton();
			});
			
			magicButton.OnClickAsObservable().Subscribe((_) => 
			{
				OnMagicButton();
			});
			
			questButton.OnClickAsObservable().Subscribe((_) => 
			{
				OnQuestButton();
			});
			
			closeButton.OnClickAsObservable().Subscribe((_) => 
			{
				OnClickCloseButton();
			});
		}
		
		/// <summary>
		///マギア画面を閉じた時に呼ばれる。
		/// </summary>
		private void OnCloseMagicView()
		{
			// Once the flag is true it is never queried again here, so later closes of the magic
			// modal skip the server call.
			if (!isComplete)
			{
				var rpc = SingletonComponent<RpcService>.Instance;
				rpc.Call(Event16122101.IsCompleteMagicQuantity(), (result) =>
				    {
						isComplete = result.dictionary.GetValue("is_complete", false);
						noComplete.SetActive(!isComplete);
						complete.SetActive(isComplete);
						if (!isComplete)
						{
							quantityText.text = SingletonComponent<UserService>.Instance.status.magicCampaignqQuantity.ToString() + "個";
						}
					}
				);
			}
		}
		
		/// <summary>
		/// ガチャボタンを押したを押した時に呼ばれる。
		/// </summary>
		private void OnGachaButton()
		{
			SingletonComponent<ViewService>.Instance.ChangeView(new GachaView.Context());
		}
		
		/// <summary>
		/// マギアボタンを押したを押した時に呼ばれる。
		/// </summary>
		private void OnMagicButton()
		{
			var context = new MagicView.Context();
			// Handing over this callback lets the magic modal trigger the panel refresh when it
			// closes.
			context.onCloseEvent = OnCloseMagicView;

			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}
		
		/// <summary>
		/// クエストボタンを押したを押した時に呼ばれる
		/// </summary>
		private void OnQuestButton()
		{
			var memory = new QuestView.SelectMemory ();
			// Opens the quest screen preselected on part "20" with no quest id and the third menu
			// tab.
			memory.partId = "20";
			memory.questId = null;
			memory.selectIdType = 0;
			memory.tabId = MenuWindow.Constants.TabType3;
			
			var context = new QuestView.Context();
			context.memory = memory;
			SingletonComponent<ViewService>.Instance.ChangeView(context);
		}
		
		/// <summary>
		/// 戻るボタンを押したを押した時に呼ばれる。
		/// </summary>
		private void OnClickCloseButton()
		{
			RemoveSelf();
		}
	}
}
