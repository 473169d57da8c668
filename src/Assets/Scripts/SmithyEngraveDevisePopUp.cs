/*
 * Hosts the rune-engraving screen: a list of equipment and an operation panel for the chosen
 * piece. OnViewDidLoad wires the list's selection and empty-list events and the panel's buy and
 * confirm events, then waits for the list to load from the FacilitySmithy in the context. A
 * confirm click opens one of two confirmation popups. When that popup reports success, the
 * returned equipment is pushed into the list, the panel and the item field, and a completion popup
 * is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

using Quavibex.Models;
using Quavibex.Commands;
using ItemBox = Quavibex.Models.ItemBox;

namespace Quavibex
{
    public class SmithyEngraveDevisePopUp : ViewBase
    {
        public delegate void OnCloseEvent();

        [SerializeField] private Button closeButton;

        [SerializeField] private SmithyEngraveListField listField;
        [SerializeField] private SmithyEngraveOperationField operationField;

        [SerializeField] private SmithyUseItemField useItemField;

        /// <summary>
        /// Taken from Context.data in OnViewDidLoad; the list field loads from it, and AnalysisJson
        /// stores fetched recipes into it.
        /// </summary>
        private FacilitySmithy facilitySmithy;
        private Context context;
        private UserResource userResource;

        public class Context : ViewContext
        {
            public OnCloseEvent onCloseEvent;
            public FacilitySmithy data;
        }

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();
            facilitySmithy = context.data;

            closeButton.OnClickAsObservable().Subscribe(_ => { OnCloseClick(); });

            // The handlers are attached before SetField runs, because while it builds its buttons
            // during Setup the list raises onClickEquipmentEvent, or onNonProductEvent when
            // nothing matches.
            listField.onClickEquipmentEvent += onEquipmentClick;
            listField.onNonProductEvent += onNonProductEvent;

            operationField.onClickBuyEvent += onBuyClick;
            operationField.onClickConfirmEvent += onConfirmClick;

            // The view load does not finish until the list's request coroutine has completed and
            // the list is drawn.
            yield return SetField();
        }

        public IEnumerator SetField()
        {
            useItemField.Setup();
            yield return listField.Setup(facilitySmithy);
        }

        /// <summary>
        /// Called with the server's equipment after a confirmed engraving. The list replaces its
        /// selected entry and cached copy, and the operation panel is rebuilt for the new rune
        /// state.
        /// </summary>
        private void UpdateField(Equipments equipment)
        {
            listField.UpdateSelectEquipment(equipment);
            operationField.Setup(equipment);
            useItemField.Setup();
        }

        enum eRequestType
        {
            GetAllProducts,
        }

        private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
        {
            RpcService rpc = RpcService.Instance;
            RpcService.Response response = rpc.ObtainResponse();

            switch (type)
            {
                case eRequestType.GetAllProducts:
                    yield return rpc.CallWait(Facility.GetAllRecipes(), response);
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
                    // The response collection is handed to the FacilitySmithy object that the list
                    // field was also given.
                    facilitySmithy.setRecipes(jsonObj.collection);
                    break;
            }
        }

        private void onNonProductEvent()
        {
            // Raised by the list when the current filters leave no equipment, so the panel is
            // hidden instead of showing an earlier selection.
            operationField.SetHidden();
        }

        private void OnCloseClick()
        {
            RemoveSelf();
            if (context.onCloseEvent != null)
            {
                context.onCloseEvent();
            }
        }

        private void onEquipmentClick(Equipments equipment, int index)
        {
            // Only the panel is rebuilt here; the list field has already moved its own selection
            // highlight before raising the event.
            operationField.Setup(equipment);
        }

        private void onBuyClick()
        {
            MagicView.Context addMagicListContext = new MagicView.Context();
            addMagicListContext.onCloseEvent += OnClickBuyPopUpCloseButton;
            SingletonComponent<ViewService>.Instance.AddModalView(addMagicListContext);
        }

        private void onConfirmClick(Equipments equipment, List<ItemBox> runes, SmithyEngraveResourceField.NeedResource needResource, bool isResource)
        {
            // isResource chooses between the resource-cost confirmation and the magic-cost
            // confirmation. Both receive identical data and report back through the same two
            // handlers.
            if (isResource)
            {
                SmithyEngraveConfirmationPopUp.Context addMagicListContext = new SmithyEngraveConfirmationPopUp.Context();
                addMagicListContext.onCloseEvent += OnCheckCloseButton;
                addMagicListContext.onConfirmEvent += OnCheckConfirmButton;

                addMagicListContext.equipment = equipment;
                addMagicListContext.needResource = needResource;
                addMagicListContext.setRunes = runes;
                SingletonComponent<ViewService>.Instance.AddModalView(addMagicListContext);
            }
            else
            {
                SmithyEngraveMagicConfirmationPopUp.Context addMagicListContext = new SmithyEngraveMagicConfirmationPopUp.Context();
                addMagicListContext.onCloseEvent += OnCheckCloseButton;
                addMagicListContext.onConfirmEvent += OnCheckConfirmButton;

                addMagicListContext.equipment = equipment;
                addMagicListContext.needResource = needResource;
                addMagicListContext.setRunes = runes;
                SingletonComponent<ViewService>.Instance.AddModalView(addMagicListContext);
            }
        }
        private void OnClickBuyPopUpCloseButton()
        {

        }

        private void OnCheckCloseButton()
        {

        }

        private void OnCheckConfirmButton(Equipments equipment)
        {
            // The list and panel are updated before the completion popup opens, so they already
            // show the engraved equipment behind it.
            UpdateField(equipment);
            SmithyEngraveCompletionPopUp.Context addMagicListContext = new SmithyEngraveCompletionPopUp.Context();
            addMagicListContext.equipment = equipment;
            addMagicListContext.onCloseEvent += OnCompCloseButton;
            SingletonComponent<ViewService>.Instance.AddModalView(addMagicListContext);
        }

        private void OnCompCloseButton()
        {

        }
    }
}
