/*
 * Shows a modal popup for upgrading a facility building to its next level by paying magic. On load
 * it builds a request payload from the next level's money cost and the resource amounts supplied
 * by the caller. It asks the server to estimate the magic needed for that payload and waits for
 * the answer before Setup fills the shortage and magic labels. Confirming sends the upgrade
 * request with the same payload and the estimated magic. A parsed response closes the popup and
 * hands the rebuilt building to onConfirmEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class FacilityBuildingLvUpMagicPopUp : ViewBase
    {
        public delegate void OnCloseEvent();
        public delegate void OnConfirmEvent(Quavibex.Models.FacilityBuilding data);

        [SerializeField]
        private Text shortageResource1Text;
        [SerializeField]
        private Text shortageResource2Text;
        [SerializeField]
        private Text shortageResource3Text;
        [SerializeField]
        private Text shortageResource4Text;
        [SerializeField]
        private Text needMagicText;
        [SerializeField]
        private Text beforeMagicText;
        [SerializeField]
        private Text afterMagicText;
        [SerializeField]
        private Button confirmButton;
        [SerializeField]
        private Button buyButton;
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private UILWFPlayer arrowLwf;

        /// <summary>
        /// Required amount per resource, in the order resource1, resource2 and so on. Entry i is
        /// shown in shortage label i, and there are four such labels.
        /// </summary>
        private List<long> resourceList;
        private Text[] shortageResourceTextList;

        private Quavibex.Models.FacilityBuilding info;
        private Quavibex.Models.UserResource userResource;
        /// <summary>
        /// Payload shared by the estimate and upgrade requests, so both describe the same costs.
        /// </summary>
        private IDictionary<string, long> resourceObject;
        private int needMagic;

        private enum eRequestType : int
        {
            GetNeedMqgic = 0,
            LvUp,
        }

        public class Context : ViewContext
        {
            public OnConfirmEvent onConfirmEvent;
            public OnCloseEvent onCloseEvent;

            public Quavibex.Models.FacilityBuilding data;
            public List<long> resourceList;
        }

        private Context context;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            shortageResourceTextList = new Text[]{ 
                shortageResource1Text,
                shortageResource2Text,
                shortageResource3Text,
                shortageResource4Text,
            };

            context = viewLoadEvent.GetContext<Context>();
            info = context.data;
            resourceList = context.resourceList;
            userResource = SingletonComponent<UserService>.Instance.resource;

            confirmButton.OnClickAsObservable()
                .Subscribe((_) =>
                {
                    OnConfirmClick();
                });

            closeButton.OnClickAsObservable()
                .Subscribe((_) =>
                {
                    OnCloseClick();
                });

            buyButton.OnClickAsObservable()
                .Subscribe((_) =>
                {
                    OnBuyClick();
                });


            // Keys are "money" followed by "resource_1", "resource_2" and so on, numbered from 1.
            // For example, a two-entry list adds resource_1 and resource_2.
            resourceObject = new Dictionary<string, long>();
            resourceObject.Add("money", info.next.needMoney);
            for (int i = 0; i < resourceList.Count; i++) {
                string keyName = "resource_" + (i + 1).ToString();
                resourceObject.Add(keyName, resourceList[i]);
            }

            // Setup needs needMagic, which is set only once this estimate response is parsed.
            yield return StartCoroutine(CallRequest(eRequestType.GetNeedMqgic));

            Setup();
        }

        void Setup()
        {
            arrowLwf.Load(OnLoadLwfArrorPlayer);

            if (info.next == null) {
                return;
            }

            for (int i = 0; i < resourceList.Count; i++) {
                // Reads the user's matching amount by reflection, from the property named resource
                // plus the 1-based index, and unboxes it as long.
                PropertyInfo property = userResource.GetType().GetProperty("resource" + (i + 1));
                long needResource = resourceList[i] - (long)property.GetValue(userResource, null);

                // Only a positive shortage is shown. For example, needing 300 while holding 120
                // shows 180, while holding 400 gives -100 and shows 0.
                shortageResourceTextList[i].text = (needResource > 0)? needResource.ToString(): "0";
            }


            bool bResult = true;
            needMagicText.text = needMagic.ToString();
            beforeMagicText.text = userResource.magic.ToString() + "(<color=red>-" + needMagic + "</color>)";
            // Confirm is enabled only when the held magic covers the estimate. For example, 500
            // held and 120 needed shows 380 in yellow, while a negative remainder shows the
            // shortage text in red.
            int nResult = userResource.magic - needMagic;
            if (nResult >= 0) {
                afterMagicText.color = Color.yellow;
                afterMagicText.text = nResult.ToString();

            } else {
                afterMagicText.color = Color.red;
                afterMagicText.text = "不足しています";

                bResult = false;
            }

            if (!bResult) {
                confirmButton.interactable = false;
            } else {
                confirmButton.interactable = true;
            }
        }

        bool SetResource(Text text, long haveResource, long needResource)
        {
            bool result = true;
            text.text = needResource.ToString();
            if (haveResource >= needResource) {

                text.color = Color.black;

            } else {
                text.color = Color.red;
                result = false;

            }

            return result;
        }

        IEnumerator CallRequest(eRequestType requestType)
        {
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            RpcService.Response response = rpc.ObtainResponse();

            switch (requestType) {
            case eRequestType.GetNeedMqgic:
                yield return rpc.CallWait(
                    Quavibex.Commands.Facility.EstimateMagic(resourceObject),
                    response);
                break;

            case eRequestType.LvUp:
                // Sends the target level together with the same payload and the magic amount the
                // estimate returned.
                yield return rpc.CallWait(
                    Quavibex.Commands.Facility.UpgradeBuildingMagic(
                        info.buildingId,
                        info.next.level,
                        resourceObject,
                        needMagic),
                    response);

                break;
            }

            // Without a result nothing is parsed, so needMagic keeps its previous value and, for
            // LvUp, the popup stays open.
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
            case eRequestType.LvUp:
                info = new Quavibex.Models.FacilityBuilding(jsonObj.dictionary);

                // The popup is removed before the confirm callback receives the rebuilt building.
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
            StartCoroutine(CallRequest(eRequestType.LvUp));
        }

        void OnCloseClick()
        {
            RemoveSelf();

            if (context.onCloseEvent != null) {
                context.onCloseEvent();
            }
        }

        void OnBuyClick()
        {
            MagicView.Context popUpcontext = new MagicView.Context();
            popUpcontext.onCloseEvent += new MagicView.OnCloseEvent(OnBuyCloseClick);

            SingletonComponent<ViewService>.Instance.AddModalView(popUpcontext);
        }

        void OnBuyCloseClick()
        {
            // Recomputes the labels and the confirm state after the purchase modal closes, using
            // the userResource captured at load.
            Setup();
        }

        // LWF　矢印
        void OnLoadLwfArrorPlayer(LWF.Movie movie)
        {

        }
    }
}
