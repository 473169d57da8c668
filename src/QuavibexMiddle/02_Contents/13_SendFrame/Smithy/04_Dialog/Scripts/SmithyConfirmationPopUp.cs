/*
 * Confirms production of one recipe and drives the whole crafting sequence. On confirm, the
 * resource field checks stock. If there is enough, the Produce request is sent; on a result this
 * builds the new equipment, subtracts the used materials from the recipe and opens the animation
 * popup. Otherwise the magic-stone confirmation popup opens. When the animation reports back, the
 * completion popup opens with the same recipe, and once that popup is added the animation popup is
 * removed by name. Closing or retrying from the completion popup removes this popup and forwards
 * the recipe and equipment to the caller's onConfirmEvent or onRetryEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class SmithyConfirmationPopUp : ViewBase
	{
		public class Context : ViewContext
		{
			public OnRetryEvent onRetryEvent;
			public OnConfirmEvent onConfirmEvent;
			public OnCloseEvent onCloseEvent;
			public Models.Recipe recipe;

		}
		
		[SerializeField]
		private Button closeButton;
		[SerializeField]
		private Button confirmButton;
		[SerializeField]
		private Button buyButton;
		[SerializeField]
		private SmithyUseItemField useItemField;
		[SerializeField]
		private SmithyResourceField resourceField;

		private enum eRequestType
		{
			Produce,
		}

		public delegate void OnRetryEvent(Models.Recipe recipe, Models.Equipments equipment);
		public delegate void OnConfirmEvent(Models.Recipe recipe, Models.Equipments equipment);
		public delegate void OnCloseEvent();

		private Context context;
		private Models.Recipe recipe;
		private IDictionary<string, long> resourceObject;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			context = viewLoadEvent.GetContext<Context>();
			recipe = context.recipe;

			//ボタンイベント
			closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());
			confirmButton.OnClickAsObservable().Subscribe(_ => OnConfirmClick());
			buyButton.OnClickAsObservable().Subscribe(_ => OnBuyClick());

			Setup();
			yield break;
		}

		public void Setup()
		{
			SetField();
		}

		private void SetField()
		{
			resourceField.Setup(recipe);
			useItemField.Setup();
		}

		/// <summary>
		/// array holds the recipe id at index 0, cast to string, and the resource dictionary at
		/// index 1; the tutorial command uses only the id. If the response has no result, nothing
		/// further happens and no popup opens.
		/// </summary>
		private IEnumerator CallRequest(eRequestType requestType, ArrayList array = null)
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();

			switch (requestType)
			{
				case eRequestType.Produce:
					if (SingletonComponent<TutorialService>.Instance.already)
					{
						yield return rpc.CallWait(Commands.Tutorial.Produce((string)array[0]), response);
					}
					else
					{
						yield return rpc.CallWait(Commands.Facility.Produce((string)array[0], array[1]), response);
					}
					break;
			}

			if (response.result != null)
			{
				AnalysisJson(requestType, response.result);
			}
		}

		private void AnalysisJson(eRequestType requestType, JsonObject jsonObj)
		{
			switch (requestType)
			{
				case eRequestType.Produce:
					//装備の作成(作成する装備の情報を得る)
					var equipment = new Models.Equipments(jsonObj.dictionary);

					//制作に必要な物の消費
					for (var i = 0; i < recipe.needMaterials.Count; i++)
					{
						// Changes the shared recipe, so later stock checks, such as the completion
						// popup's retry button, see the consumption; e.g. owned 5 with quantity 2
						// becomes 3.
						recipe.needMaterials[i].owned -= recipe.needMaterials[i].quantity;
					}
					
					//アニメーションのポップアップ
					SmithyAnimationPopUp.Context context = new SmithyAnimationPopUp.Context();
					context.equipment = equipment;
					// When the animation finishes or is closed, OnCompAnimationCloseButton opens
					// the completion popup with the produced equipment.
					context.onCloseEvent += OnCompAnimationCloseButton;
					
					SingletonComponent<ViewService>.Instance.AddModalView(context);
					break;
			}
		}

		private void OnCloseClick()
		{
			RemoveSelf();

			if (context.onCloseEvent == null) return;

			context.onCloseEvent();
		}

		private void OnConfirmClick()
		{
			bool resource = resourceField.CheckResource();

			if (resource)
			{
				// A new dictionary is built on each confirm and carries all four resource costs
				// from the recipe.
				resourceObject = new Dictionary<string, long>();
				resourceObject.Add("resource_1", recipe.needResource1);
				resourceObject.Add("resource_2", recipe.needResource2);
				resourceObject.Add("resource_3", recipe.needResource3);
				resourceObject.Add("resource_4", recipe.needResource4);

				var parameter = new ArrayList();
				parameter.Add(recipe.recipeId);
				parameter.Add(resourceObject);

				StartCoroutine(CallRequest(eRequestType.Produce, parameter));
			}
			else
			{
				//魔法石の確認
				SmithyMagicConfirmationPopUp.Context context = new SmithyMagicConfirmationPopUp.Context();
				context.recipe = recipe;
				context.onCloseEvent += OnMagicSmithyCloseButton;
				context.onConfirmEvent += OnMagicSmithyContimationButton;

				SingletonComponent<ViewService>.Instance.AddModalView(context);
			}
			// Runs in both branches, and in the first one before the request completes, because
			// StartCoroutine returns at the coroutine's first yield.
			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
		}

		private void OnBuyClick()
		{
			MagicView.Context context = new MagicView.Context();
			context.onCloseEvent += OnClickBuyPopUpCloseButton;

			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}

		private void OnMagicSmithyCloseButton()
		{
		}

		private void OnMagicSmithyContimationButton(Models.Recipe recipe, Models.Equipments equipment)
		{
			// The recipe passed back by the magic-stone popup replaces the stored one before it is
			// forwarded.
			this.recipe = recipe;

			RemoveSelf();

			if (context.onConfirmEvent == null) return;

			context.onConfirmEvent(this.recipe, equipment);
		}

		private void OnCompAnimationCloseButton(Models.Equipments equipment)
		{
			//完成ポップアップ表示
			SmithyCompletionPopUp.Context context = new SmithyCompletionPopUp.Context();
			context.equipment = equipment;
			context.recipe = recipe;
			context.onCloseEvent += OnCompCloseButton;
			context.onConfirmEvent += OnCompRetryButton;
			context.completeLoadEvent += CompleteSmithyPopUp;

			SingletonComponent<ViewService>.Instance.AddModalView(context);
			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
		}

		private void OnCompCloseButton(Models.Equipments equipment)
		{
			// Closing the completion popup is reported as a confirm, which the list popup handles
			// by redrawing its product view.
			RemoveSelf();
			
			if (context.onConfirmEvent == null) return;

			context.onConfirmEvent(recipe, equipment);
		}

		private void OnCompRetryButton(Models.Equipments equipment)
		{
			RemoveSelf();
			
			if (context.onRetryEvent == null) return;

			context.onRetryEvent(recipe, equipment);
		}

		private void OnClickBuyPopUpCloseButton()
		{
			// Redraws the resource and item fields from current data after the purchase view
			// closes.
			SetField();
		}

		private void CompleteSmithyPopUp()
		{
			// Called from the completion popup's OnViewDidAdd, so the animation popup stays up
			// until its replacement has been added; the lookup uses the view's name string.
			SmithyAnimationPopUp smithyAnimation = SingletonComponent<ViewService>.Instance.GetView<SmithyAnimationPopUp>("SmithyAnimationPopUp");
			smithyAnimation.RemoveWindow();
		}
	}
}
