/*
 * Purchase modal for expanding card capacity with magic. It shows the cost, capacity before and
 * after adding updateCardCapacity, and magic before and after paying. The decision button is
 * enabled only when magic covers the cost. Decision sends the ExpandCardCapacity RPC, and a
 * non-null result opens FacilityExpandCompletionPopUp and updates info; closing that modal removes
 * this view and passes info to onDecisionEvent. Buy opens MagicView, and when it closes the
 * resource is re-read and Setup re-run, so balances and button state reflect any purchase; close
 * removes the view and calls onCloseEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LWF;
using UnityEngine;
using UnityEngine.UI;
using Quavibex;
using Quavibex.Models;
using Quavibex.Commands;
using UniRx;

namespace Quavibex
{
	public class StrategyUpPossessionCardPopUp : FacilityPurchasePopUpBase
	{
		[SerializeField] private Text needMagicText;
		[SerializeField] private Text beforeCapacityText;
		[SerializeField] private Text afterCapacityText;
		[SerializeField] private Text beforeHaveMagicText;
		[SerializeField] private Text afterHaveMagicText;
		[SerializeField] private UILWFPlayer arrow1Lwf;
		[SerializeField] private UILWFPlayer arrow2Lwf;
		
		Quavibex.Models.FacilityBuilding info;
		Quavibex.Models.UserResource userResource;
		Quavibex.Models.UserStatus userStatus;

		int updateCapacity;
		Context context;

		public class Context : ViewContext
		{
			public OnDecisionEvent onDecisionEvent;
			public OnCloseEvent onCloseEvent;
			public FacilityBuilding data;
		}
		// 決定ボタンを押した
		public delegate void OnDecisionEvent(Quavibex.Models.FacilityBuilding data);
		// 閉じるボタンを押した
		public delegate void OnCloseEvent();

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			updateCapacity = 0;
			context = viewLoadEvent.GetContext<Context>();
			info = context.data;
			userResource = SingletonComponent<UserService>.Instance.resource;
			userStatus = SingletonComponent<UserService>.Instance.status;

			decisionButton.OnClickAsObservable().Subscribe(_ => OnDecisionClick());
			buyButton.OnClickAsObservable().Subscribe(_ => OnBuyClick());
			closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());

			Setup();

			yield break;
		}

		void Setup()
		{
			arrow1Lwf.Load(OnLoadLwfArror1Player);
			arrow2Lwf.Load(OnLoadLwfArror2Player);

			// The increase is stored here so the completion modal gets the amount shown in this
			// popup.
			updateCapacity = info.strategyData.updateCardCapacity;
			needMagicText.text = info.strategyData.needMagicExpandCard.ToString();

			beforeCapacityText.text = userStatus.maxCardCount.ToString();
			// Unity rich text colours the gain: capacity 100 with an increase of 20 reads
			// "120(+20)".
			afterCapacityText.text = string.Format("{0}(<color=#6C47FFFF>+{1}</color>)",
			    (userStatus.maxCardCount + info.strategyData.updateCardCapacity).ToString(),
			    info.strategyData.updateCardCapacity.ToString());

			beforeHaveMagicText.text = string.Format( "{0}(<color=red>-{1}</color>)", userResource.magic.ToString(), info.strategyData.needMagicExpandCard.ToString() );
			{
				// For example, magic 50 against cost 30 enables decision and shows 20 remaining;
				// magic 10 disables it and shows a fixed shortage message in red.
				if (userResource.magic >= info.strategyData.needMagicExpandCard)
				{
					decisionButton.interactable = true;
					afterHaveMagicText.color = Color.yellow;
					afterHaveMagicText.text = (userResource.magic - info.strategyData.needMagicExpandCard).ToString();
				}
				else
				{
					decisionButton.interactable = false;
					afterHaveMagicText.color = Color.red;
					afterHaveMagicText.text = "不足しています";
				}
			}
		}

		// 拡張リクエスト
		IEnumerator CallRequest()
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();

			yield return rpc.CallWait( Quavibex.Commands.Facility.ExpandCardCapacity(info.strategyData.updateCardCapacity),response);

			// On a null result no modal opens and info is unchanged, so the popup stays open.
			if (response.result != null)
			{
				AnalysisJson(response.result);
			}
		}

		// JSON解析
		void AnalysisJson(JsonObject jsonObj)
		{
			// 完了モーダルを出す
			FacilityExpandCompletionPopUp.Context context = new FacilityExpandCompletionPopUp.Context();

			// The completion modal is added before info is updated from the response below.
			context.data = info;
			context.updateCapacity = updateCapacity;
			context.expandType = FacilityExpandCompletionPopUp.ExpandType.Card;
			context.onCloseEvent += OnClickCompleteCloseButton;

			SingletonComponent<ViewService>.Instance.AddModalView(context);

			info.UpdateStrategy(jsonObj.dictionary);
		}

		// 決定ボタンを押した時
		protected override void OnDecisionClick()
		{
			StartCoroutine(CallRequest());
		}

		protected override void OnBuyClick()
		{
			MagicView.Context context = new MagicView.Context();

			context.onCloseEvent += OnClickBuyPopUpCloseButton;
			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}

		// 閉じるボタンが押された時
		protected override void OnCloseClick()
		{
			RemoveSelf();

			if (context.onCloseEvent == null)
			{
				return;
			}

			context.onCloseEvent();
		}

		// 購入ポップアップを閉じた時
		protected override void OnClickBuyPopUpCloseButton()
		{
			// The resource is fetched again from UserService so the recomputed balance uses its
			// current value.
			userResource = SingletonComponent<UserService>.Instance.resource;
			// Setup runs in full again, which also reloads both arrow animations.
			Setup();
		}

		void OnClickCompleteCloseButton()
		{
			// The view is removed before onDecisionEvent runs, so the caller receives the updated
			// info after this popup is gone.
			RemoveSelf();

			if (context.onDecisionEvent == null)
			{
				return;
			}
			
			context.onDecisionEvent(info);
		}

		private void OnLoadLwfArror1Player(Movie movie)
		{

		}

		private void OnLoadLwfArror2Player(Movie movie)
		{

		}

	}
	
}
