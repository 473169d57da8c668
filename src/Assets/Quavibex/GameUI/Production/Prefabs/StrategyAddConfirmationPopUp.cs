/*
 * Confirmation modal for spending strategy points on one strategy. It shows the strategy's name
 * and icon, and the facility's point balance before and after subtracting the strategy's
 * needPoint. The add button starts a coroutine that sends the AddStrategy RPC and waits for it. A
 * non-null result updates the building, rebuilds the strategy list from the response and opens a
 * completion modal. Closing that completion modal removes this view and hands the building and
 * rebuilt list to onAddEvent, while the close button removes the view and calls onCloseEvent
 * instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quavibex;
using Quavibex.Models;
using Quavibex.Commands;
using UniRx;

namespace Quavibex
{
	public class StrategyAddConfirmationPopUp : ViewBase
	{
		[SerializeField] private Text strategyNameText;
		[SerializeField] private Text beforePointText;
		[SerializeField] private Text afterPointText;
		[SerializeField] private StrategyAttributeIcon strategyIcon;
		[SerializeField] private Button addButton;
		[SerializeField] private Button closeButton;
		[SerializeField] private UILWFPlayer arrowLwf;
		
		Quavibex.Models.FacilityBuilding info;
		Quavibex.Models.Strategy strategy;
		List<Strategy> strategies;
		Context context;

		enum eRequestType
		{
			addStrategy,
		}

		public class Context : ViewContext
		{
			public OnAddEvent onAddEvent;
			public OnCloseEvent onCloseEvent;
			public FacilityBuilding data;
			public Quavibex.Models.Strategy strategy;
		}
		// 決定ボタンを押した
		public delegate void OnAddEvent(Quavibex.Models.FacilityBuilding building, List<Quavibex.Models.Strategy> strategies);
		// 閉じるボタンを押した
		public delegate void OnCloseEvent();

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			// Every later step reads these fields, so the context must be read before Setup runs.
			context = viewLoadEvent.GetContext<Context>();
			info = context.data;
			strategy = context.strategy;
			
			addButton.OnClickAsObservable().Subscribe(_ => OnAddClick());
			closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());

			Setup();

			yield break;
		}

		void Setup()
		{
			arrowLwf.Load(OnLoadLwfArrorPlayer);

			strategyNameText.text = strategy.strategyName;
			beforePointText.text = info.strategyData.strategyPoint.ToString();
			// No check is made here, so the result can go negative: 30 points with needPoint 50
			// shows "-20".
			afterPointText.text = (info.strategyData.strategyPoint - strategy.needPoint).ToString();
			strategyIcon.ChangeTexture(strategy.strategyCategory.ToString());
		}

		// 拡張リクエスト
		IEnumerator CallRequest(eRequestType type, ArrayList param = null)
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();

			switch( type )
			{
				// 戦術の拡張をおこなう
				case eRequestType.addStrategy:
					yield return rpc.CallWait( Quavibex.Commands.Facility.AddStrategy(strategy.strategyId),response);
					break;
			}

			// On a null result nothing is updated and no modal opens, so this popup stays open and
			// the add button can be pressed again.
			if (response.result != null) 
			{
				AnalysisJson (response.result, type);
			}
		}

		// JSON解析
		void AnalysisJson(JsonObject jsonObj, eRequestType type)
		{
			switch (type)
			{
				case eRequestType.addStrategy:
					info.UpdateStrategy(jsonObj.dictionary);

					var temp = jsonObj.dictionary.GetObject("strategies").collection;
					// A new list is made on each success and stays empty when the response has no
					// "strategies" collection.
					strategies = new List<Strategy>();
					if (temp != null)
					{
						// This local strategy shadows the field, so the field still holds the
						// chosen strategy passed to the completion modal below.
						temp.ForEach((i) => {	Strategy strategy = new Strategy((JsonDictionary)i);
													strategies.Add(strategy);
												});
					}

					// 完了モーダルを出す
					StrategyAddCompletionPopUp.Context context = new StrategyAddCompletionPopUp.Context();

					context.data = this.strategy;
					// Closing the completion modal is the only path that reaches onAddEvent.
					context.onCloseEvent += OnPopCloseButton;
					SingletonComponent<ViewService>.Instance.AddModalView(context);
					break;
			}

		}

		// 拡張をクリックCallback
		void OnAddClick()
		{
			StartCoroutine(CallRequest(eRequestType.addStrategy));
		}

		// 閉じるボタンが押された時
		void OnCloseClick()
		{
			RemoveSelf();

			if (context.onCloseEvent == null)
			{
				return;
			}

			context.onCloseEvent();
		}

		// 完了ポップアップを閉じたときのコールバック
		void OnPopCloseButton()
		{
			RemoveSelf();

			if (context.onAddEvent == null)
			{
				return;
			}
			// strategies is set in AnalysisJson before the completion modal opens, so the rebuilt
			// list is what the caller receives.
			context.onAddEvent(info, strategies);
		}

		private void OnLoadLwfArrorPlayer(LWF.Movie movie)
		{

		}

	}
	
}
