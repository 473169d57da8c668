/*
 * Lists the smithy recipes, lets the player pick one and starts production through confirmation
 * popups. OnViewDidLoad wires the list and operation field events, waits for the all-recipes
 * request to fill the FacilitySmithy model, then calls SetField to build the list and show the
 * selected recipe. Confirming a recipe runs StartSmithy. It compares the user's four resources
 * with the recipe cost and opens either the normal confirmation popup or the magic-stone one, both
 * wired to the same three callbacks. A confirm callback redraws the operation and item fields, and
 * a retry callback starts the same recipe again.
 */
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class SmithyDevisePopUp : ViewBase
	{
		public class Context : ViewContext
		{
			public OnCloseEvent onCloseEvent;
			public Models.FacilitySmithy data;

		}

		private enum eRequestType
		{
			GetAllProducts,
		}

		[SerializeField]
		private Button closeButton;
		[SerializeField]
		private SmithyListField listField;
		[SerializeField]
		private SmithyOperationField operationField;
		[SerializeField]
		private SmithyUseItemField useItemField;

		public delegate void OnCloseEvent();

		private Models.FacilitySmithy facilitySmithy;
		private Context context;
		private Models.UserResource userResource;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			context = viewLoadEvent.GetContext<Context>();
			facilitySmithy = context.data;

			//ボタンイベント
			closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());
			listField.onClickProductEvent += onProductClick;
			listField.onNonProductEvent += onNonProductEvent;

			operationField.onClickBuyEvent += onBuyClick;
			operationField.onClickConfirmEvent += onConfirmClick;

			// The recipe request must finish before SetField, because the list is built from the
			// recipes stored in facilitySmithy.
			yield return StartCoroutine(CallRequest(eRequestType.GetAllProducts));

			SetField();

			yield break;
		}

		public void SetField()
		{
			listField.Setup(facilitySmithy);

			var product = listField.GetSelectProduct();
			operationField.Setup(product);

			useItemField.Setup();
		}

		/// <summary>
		/// Unlike SetField, this updates the existing list instead of setting it up again, then
		/// re-reads the selection.
		/// </summary>
		private void UpdateField()
		{
			listField.UpdateField(facilitySmithy);

			var product = listField.GetSelectProduct();
			operationField.Setup(product);

			useItemField.Setup();
		}

		private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();

			switch (type)
			{
				case eRequestType.GetAllProducts:
					// The tutorial flag selects the tutorial command set instead of the facility
					// one, the same split used for Produce in the confirmation popup.
					if (SingletonComponent<TutorialService>.Instance.already)
					{
						yield return rpc.CallWait(Commands.Tutorial.GetAllRecipes(), response);
					}
					else
					{
						yield return rpc.CallWait(Commands.Facility.GetAllRecipes(), response);
					}
					break;
			}

			if (response.result != null)
			{
				AnalysisJson(response.result, type);
			}
		}

		private void AnalysisJson(JsonObject jsonObj, eRequestType type)
		{
			switch (type)
			{
				case eRequestType.GetAllProducts:
					facilitySmithy.setRecipes(jsonObj.collection);
					break;
			}
		}

		private void onNonProductEvent()
		{
			operationField.SetHidden();
		}

		private IEnumerator UpdateProduct()
		{
			yield return StartCoroutine(CallRequest(eRequestType.GetAllProducts));
			UpdateField();
		}

		private void StartSmithy(Models.Recipe recipe)
		{
			userResource = SingletonComponent<UserService>.Instance.resource;
			var resource = true;
			// Each resource is checked separately, and any shortfall clears the flag; e.g.
			// resource1 of 100 against a cost of 120 gives -20, which sends the flow to the
			// magic-stone popup even if the others are enough.
			resource = (userResource.resource1 - recipe.needResource1 < 0) ? false : resource;
			resource = (userResource.resource2 - recipe.needResource2 < 0) ? false : resource;
			resource = (userResource.resource3 - recipe.needResource3 < 0) ? false : resource;
			resource = (userResource.resource4 - recipe.needResource4 < 0) ? false : resource;

			if (resource)
			{
				SmithyConfirmationPopUp.Context context = new SmithyConfirmationPopUp.Context();
				context.recipe = recipe;
				context.onCloseEvent += OnCheckCloseButton;
				context.onConfirmEvent += OnCheckConfirmButton;
				context.onRetryEvent += OnCheckRetryButton;

				SingletonComponent<ViewService>.Instance.AddModalView(context);
			}
			else
			{
				//魔法石の確認
				SmithyMagicConfirmationPopUp.Context context = new SmithyMagicConfirmationPopUp.Context();
				context.recipe = recipe;
				context.onCloseEvent += OnCheckCloseButton;
				context.onConfirmEvent += OnCheckConfirmButton;
				context.onRetryEvent += OnCheckRetryButton;

				SingletonComponent<ViewService>.Instance.AddModalView(context);
			}
		}

		private void OnCloseClick()
		{
			RemoveSelf();

			if (context.onCloseEvent == null) return;

			context.onCloseEvent();
		}
		
		private void onProductClick(Models.Recipe product, int index)
		{
			operationField.Setup(product);
		}

		private void onBuyClick() {
			// 購入画面を開く
			MagicView.Context context = new MagicView.Context();
			context.onCloseEvent += OnClickBuyPopUpCloseButton;

			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}
		
		private void onConfirmClick(Models.Recipe recipe)
		{
			StartSmithy(recipe);
			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
		}

		private void OnClickBuyPopUpCloseButton()
		{ }

		private void OnCheckCloseButton()
		{
		}

		/// <summary>
		/// Re-reads the selected product so the operation field shows stock after the finished
		/// production.
		/// </summary>
		private void OnCheckConfirmButton(Models.Recipe recipe, Models.Equipments equipment)
		{
			var product = listField.GetSelectProduct();
			operationField.Setup(product);
			useItemField.Setup();

			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
		}

		private void OnCheckRetryButton(Models.Recipe recipe, Models.Equipments equipment)
		{
			// Reopens the confirmation flow for the same recipe, checking resources again first.
			StartSmithy(recipe);
		}
	}
}
