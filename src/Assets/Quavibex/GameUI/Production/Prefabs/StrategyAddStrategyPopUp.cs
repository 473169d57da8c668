/*
 * Modal listing unowned strategies beside the facility's strategy point balance. Its add button is
 * enabled only when a selected strategy is affordable. Add opens StrategyAddConfirmationPopUp for
 * the selection. When that flow succeeds, the returned full list is split by owned into
 * haveStrategies and addStrategies and the view is rebuilt. Close removes the view and passes the
 * building and all three lists, updated if an add happened, to onCloseEvent.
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
	public class StrategyAddStrategyPopUp : ViewBase
	{
		[SerializeField] private Button closeButton;
		[SerializeField] private Button addButton;
		[SerializeField] private Text strategyText;
		[SerializeField] private StrategyAddListField listField;

		Quavibex.Models.FacilityBuilding	facilityBuilding;
		List<Strategy> addStrategies;
		List<Strategy> haveStrategies;
		List<Strategy> strategies;
		Context context;

		public class Context : ViewContext
		{
			public OnCloseEvent onCloseEvent;
			public FacilityBuilding data;
			public List<Strategy> addStrategies;
			public List<Strategy> haveStrategies;
			public List<Strategy> strategies;
		}
		// 閉じるボタンを押した
		public delegate void OnCloseEvent(Quavibex.Models.FacilityBuilding building, List<Strategy> strategies, List<Strategy> haveStrategies, List<Strategy> addStrategies);

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			context = viewLoadEvent.GetContext<Context>();
			facilityBuilding = context.data;
			strategies = context.strategies;
			haveStrategies = context.haveStrategies;
			addStrategies = context.addStrategies;

			closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());
			addButton.OnClickAsObservable().Subscribe(_ => OnAddClick());

			Setup();

			yield break;
		}

		void Setup()
		{
			SetField();
			CheckButton();
		}

		void SetField()
		{
			// 戦術開発ポイント
			strategyText.text = facilityBuilding.strategyData.strategyPoint.ToString();

			// 戦術リスト
			listField.Setup(addStrategies);
			// Each selection click re-evaluates the add button through onStrategyClick.
			listField.onClickStrategyEvent += onStrategyClick;
		}

		// ボタン状態更新
		void CheckButton()
		{
			// The list field was set up with addStrategies, so this index points into that list.
			int index = listField.GetSelectIndex();

			if (index < 0)
			{
				// 選択されていない場合
				addButton.interactable = false;
			}
			else
			{
				int needPoint = 0;
				// An index past the list leaves needPoint at 0, which counts as affordable.
				if (addStrategies.Count > index)
				{
					needPoint = addStrategies[index].needPoint;
				}

				// 開発ポイント不足
				if (needPoint > facilityBuilding.strategyData.strategyPoint)
				{
					addButton.interactable = false;
					return;
				}

				addButton.interactable = true;
			}
		}

		void OnCloseClick()
		{
			RemoveSelf();

			if (context.onCloseEvent == null)
			{
				return;
			}
			
			context.onCloseEvent(facilityBuilding, strategies, haveStrategies, addStrategies);
		}

		// 戦術追加ボタンが押された時
		void OnAddClick()
		{
			int index = listField.GetSelectIndex();
			// An index at or beyond the list's count returns without opening the confirmation
			// modal.
			if (addStrategies.Count <= index)
			{
				return;
			}

			StrategyAddConfirmationPopUp.Context context = new StrategyAddConfirmationPopUp.Context();

			context.data = facilityBuilding;
			context.strategy = addStrategies[index];
			context.onAddEvent += OnPopConfirmationAddButton;
			context.onCloseEvent += OnPopConfirmationCloseButton;
			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}

		// 選択戦術ボタンが押された時
		void onStrategyClick()
		{
			CheckButton();
		}

		//=========================================
		// 戦術追加確認(追加)

		void OnPopConfirmationAddButton(Quavibex.Models.FacilityBuilding building, List<Quavibex.Models.Strategy> strategies)
		{
			facilityBuilding = building;
			this.strategies = strategies;
			// Fresh lists are built so the lists passed in earlier are not mutated; owned entries
			// go to haveStrategies and the rest to addStrategies.
			haveStrategies = new List<Strategy>();
			addStrategies = new List<Strategy>();
			this.strategies.ForEach((i) => { if (i.owned == true){haveStrategies.Add(i);}else{addStrategies.Add(i);} });
			// Setup re-runs the list field with the new addStrategies, which resets the selection
			// to -1 and so disables the add button.
			Setup();
		}

		//=========================================
		// 戦術追加確認(閉じる)

		void OnPopConfirmationCloseButton()
		{

		}

	}
	
}
