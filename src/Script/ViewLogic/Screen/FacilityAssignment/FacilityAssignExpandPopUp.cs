/*
 * Shows a modal popup that quotes the magic cost of adding one assignment slot to a facility
 * building and, on confirmation, performs the expansion. On load it captures the building and the
 * user's resources, wires its three buttons, and waits for the price request to finish before
 * Setup fills the labels. Confirming sends the expand request. When that request returns a result,
 * the popup removes itself and hands the rebuilt building to the caller's onConfirmEvent. Closing
 * the magic purchase modal re-reads the user's resources and reruns Setup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class FacilityAssignExpandPopUp : ViewBase
    {
        public delegate void OnCloseEvent();
        public delegate void OnConfirmEvent(Quavibex.Models.FacilityBuilding data);

        [SerializeField]
        private Text needMagicText;
        [SerializeField]
        private Text beforeCapacityText;
        [SerializeField]
        private Text afterCapacityText;
        [SerializeField]
        private Text beforeHaveMagicText;
        [SerializeField]
        private Text afterHaveMagicText;
        [SerializeField]
        private Button confirmButton;
        [SerializeField]
        private Button buyButton;
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private UILWFPlayer arrow1Lwf;
        [SerializeField]
        private UILWFPlayer arrow2Lwf;

        /// <summary>
        /// Magic price of one extra slot, as parsed from the price response. It stays 0 if that
        /// request yields no result.
        /// </summary>
        private int needMagic;
        private Quavibex.Models.FacilityBuilding info;
        private Quavibex.Models.UserResource userResource;

        private enum eRequestType : int
        {
            GetNeedMqgic = 0,
            Expand,
        }

        /// <summary>
        /// Filled in by the opener: data is the building to expand, and each callback runs after
        /// the popup has already removed itself.
        /// </summary>
        public class Context : ViewContext
        {
            public OnConfirmEvent onConfirmEvent;
            public OnCloseEvent onCloseEvent;

            public Quavibex.Models.FacilityBuilding data;
        }

        private Context context;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();
            info = context.data;
            userResource = SingletonComponent<UserService>.Instance.resource;

            confirmButton.OnClickAsObservable()
                .Subscribe((_) =>
                {
                    OnConfirmClick();
                });

            buyButton.OnClickAsObservable()
                .Subscribe((_) =>
                {
                    OnBuyClick();
                });

            closeButton.OnClickAsObservable()
                .Subscribe((_) =>
                {
                    OnCloseClick();
                });

            // Setup must wait for this request, because it reads needMagic, which is set only once
            // the price response is parsed.
            yield return StartCoroutine(CallRequest(eRequestType.GetNeedMqgic));

            Setup();
        }

        void Setup()
        {
            arrow1Lwf.Load(OnLoadLwfArror1Player);
            arrow2Lwf.Load(OnLoadLwfArror2Player);

            needMagicText.text = needMagic.ToString();
            beforeCapacityText.text = "英傑配属枠　" + info.current.assignCapacity.ToString();
            // The label shows one more than the current capacity, e.g. capacity 2 gives "3(+1)"
            // with the +1 in color.
            afterCapacityText.text = (info.current.assignCapacity + 1).ToString() + "(<color=#6C47FFFF>+" + 1 + "</color>)";
            beforeHaveMagicText.text = userResource.magic.ToString() + "(<color=red>-" + needMagic.ToString() + "</color>)";

            // Example: 500 magic and a price of 120 enable confirm and show 380 in yellow. 100
            // magic disables confirm and shows the shortage text in red.
            if (userResource.magic >= needMagic) {
                confirmButton.interactable = true;
                afterHaveMagicText.color = Color.yellow;
                afterHaveMagicText.text = (userResource.magic - needMagic).ToString();

            } else {
                confirmButton.interactable = false;
                afterHaveMagicText.color = Color.red;
                afterHaveMagicText.text = "不足しています";
            }
        }

        IEnumerator CallRequest(eRequestType requestType)
        {
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            RpcService.Response response = rpc.ObtainResponse();

            switch (requestType) {
                case eRequestType.GetNeedMqgic:
                    yield return rpc.CallWait(
                        Quavibex.Commands.Facility.GetMagicPrice(info.buildingId, 1),
                        response);

                    break;
                case eRequestType.Expand:
                    // The new capacity is sent as an absolute value, the current capacity plus
                    // one, not as an increment.
                    yield return rpc.CallWait(
                        Quavibex.Commands.Facility.ExpandAssign(info.buildingId, info.current.assignCapacity + 1),
                        response);
                    break;
            }

            // Without a result nothing is parsed, so the fields keep their previous values and,
            // for Expand, the popup stays open.
            if (response.result != null) {
                AnalysisJson(requestType, response.result);
            }
        }

        void AnalysisJson(eRequestType requestType, JsonObject jsonObj)
        {
            switch (requestType) {
                case eRequestType.GetNeedMqgic:
                    needMagic = (int)jsonObj.dictionary.GetValue("need_magic", 0L);

                    break;
                case eRequestType.Expand:
                    info = new Quavibex.Models.FacilityBuilding(jsonObj.dictionary);

                    // The server's building replaces info, and the popup is removed before the
                    // confirm callback receives that building.
                    RemoveSelf();

                    if (context.onConfirmEvent != null) {
                        context.onConfirmEvent(info);
                    }

                    break;
            }
        }

        void OnConfirmClick()
        {
            // 通信＆確認
            StartCoroutine(CallRequest(eRequestType.Expand));

        }

        void OnBuyClick()
        {
            MagicView.Context popUpcontext = new MagicView.Context();
            popUpcontext.onCloseEvent += new MagicView.OnCloseEvent(OnClickBuyPopUpCloseButton);

            SingletonComponent<ViewService>.Instance.AddModalView(popUpcontext);
        }

        void OnCloseClick()
        {
            RemoveSelf();

            if (context.onCloseEvent != null) {
                context.onCloseEvent();
            }
        }

        /// <summary>
        /// Runs when the magic purchase modal closes: the resource object is fetched again from the
        /// user service so Setup recomputes the labels and the confirm state against the current
        /// balance.
        /// </summary>
        void OnClickBuyPopUpCloseButton()
        {
            userResource = SingletonComponent<UserService>.Instance.resource;
            Setup();
        }

        // LWF　矢印１
        void OnLoadLwfArror1Player(LWF.Movie movie)
        {

        }

        // LWF　矢印２
        void OnLoadLwfArror2Player(LWF.Movie movie)
        {

        }

    }
}
