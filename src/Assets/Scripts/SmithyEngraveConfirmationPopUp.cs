/*
 * Confirms a rune engraving. It shows what the engraving will cost, sends the set-rune request
 * when the player confirms, and hands the updated equipment back to whoever opened the popup.
 * OnViewDidLoad copies the equipment, runes and cost out of the Context, wires the three buttons
 * and fills the fields. OnConfirmClick packs the request parameters and starts CallRequest, whose
 * response goes through AnalysisJson. The popup removes itself before it calls either callback,
 * and the buy button opens a MagicView whose closing refreshes the cost display.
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
    public class SmithyEngraveConfirmationPopUp : ViewBase
    {
        /// <summary>
        /// Receives the Equipments rebuilt from the server response, not the instance that was
        /// passed in through the Context.
        /// </summary>
        public delegate void OnConfirmEvent(Equipments equipment);
        public delegate void OnCloseEvent();

        [SerializeField] private Button confirmButton;
        [SerializeField] private Button closeButton;

        [SerializeField] private Button buyButton;

        [SerializeField] private SmithyUseItemField useItemField;
        [SerializeField] private SmithyEngraveResourceField resourceField;

        private Equipments equipment;
        private List<ItemBox> setRunes;

        private Context context;
        private SmithyEngraveResourceField.NeedResource needResource;

        /// <summary>
        /// The opener fills this before AddModalView. OnViewDidLoad copies equipment, setRunes and
        /// needResource into fields, while the two callbacks are read from the context each time
        /// they fire.
        /// </summary>
        public class Context : ViewContext
        {
            public OnConfirmEvent onConfirmEvent;
            public OnCloseEvent onCloseEvent;

            public Equipments equipment;
            public List<ItemBox> setRunes;
            public SmithyEngraveResourceField.NeedResource needResource;
        }

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();
            needResource = context.needResource;
            setRunes = context.setRunes;
            equipment = context.equipment;

            this.closeButton.OnClickAsObservable().Subscribe(_ => { this.OnCloseClick(); });
            this.confirmButton.OnClickAsObservable().Subscribe(_ => { this.OnConfirmClick(); });
            this.buyButton.OnClickAsObservable().Subscribe(_ => { OnBuyClick(); });

            Setup();

            yield break;
        }

        public void Setup()
        {
            useItemField.Setup();
            SetField();
        }

        protected void SetField()
        {
            // Setup runs before SetField each time, so the cost display is rebuilt from
            // needResource whenever SetField is called again after the buy view closes.
            resourceField.Setup();
            resourceField.SetField(needResource);
        }

        enum eRequestType
        {
            SetRune,
        }

        private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
        {
            RpcService rpc = RpcService.Instance;
            RpcService.Response response = rpc.ObtainResponse();

            switch (type)
            {
                case eRequestType.SetRune:
                  // param must hold three entries in the order OnConfirmClick adds them: the
                  // equipment sequence id, the rune id, then the resource dictionary; the first
                  // two are sent as strings.
                  yield return rpc.CallWait(Facility.SetRune(param[0].ToString(), param[1].ToString(), param[2]), response);
                    break;
            }

            // A null result leaves the popup open and raises no callback, so the player can still
            // confirm again or close.
            if (response.result != null)
            {
                AnalysisJson(response.result, type);
            }
        }

        private void AnalysisJson(JsonObject jsonObj, eRequestType type)
        {
            switch (type)
            {
                case eRequestType.SetRune:
                    // The equipment field is replaced by the server's copy, so the caller receives
                    // the state after engraving.
                    equipment = new Equipments(jsonObj.dictionary);
                    RemoveSelf();
                    if (context.onConfirmEvent != null)
                    {
                        context.onConfirmEvent(equipment);
                    }
                    break;
            }
        }

        /// <summary>
        /// 確認ボタンが押された時
        /// </summary>
        private void OnConfirmClick()
        {
            // With no rune chosen the click does nothing; otherwise only the first entry of
            // setRunes is sent, even if the list holds more.
            if (setRunes.Count <= 0)
                return;

            string setRune = setRunes[0].itemId.ToString();

            // The request carries five named amounts, and money comes from needResource.quantity.
            Dictionary<string, int> resourceParams = new Dictionary<string, int>();
            resourceParams.Add("resource_1", needResource.resource1);
            resourceParams.Add("resource_2", needResource.resource2);
            resourceParams.Add("resource_3", needResource.resource3);
            resourceParams.Add("resource_4", needResource.resource4);
            resourceParams.Add("money", needResource.quantity);

            ArrayList param = new ArrayList();

            param.Add(equipment.equipmentSeqId);
            param.Add(setRune);
            param.Add(resourceParams);
            StartCoroutine(CallRequest(eRequestType.SetRune, param));
        }

        /// <summary>
        /// キャンセルボタンが押された時
        /// </summary>
        protected void OnCloseClick()
        {
            // Removing first and notifying second matches the confirm path, so both callbacks run
            // after the popup is gone.
            RemoveSelf();
            if (context.onCloseEvent != null)
            {
                context.onCloseEvent();
            }
        }

        private void OnBuyClick()
        {
            MagicView.Context addMagicListContext = new MagicView.Context();
            // The cost field is not touched when the buy view opens; it is redrawn only once that
            // view closes, so purchases made there show up in resourceField.
            addMagicListContext.onCloseEvent += OnClickBuyPopUpCloseButton;
            SingletonComponent<ViewService>.Instance.AddModalView(addMagicListContext);
        }

        private void OnClickBuyPopUpCloseButton()
        {
            SetField();
        }
    }
}
