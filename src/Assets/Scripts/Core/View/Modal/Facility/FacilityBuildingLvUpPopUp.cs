/*
 * Shows the resources, money and material items needed to raise a facility building to its next
 * level, and lets the player confirm or close. OnViewDidLoad takes the building and the needed
 * resource amounts from the view context, wires both buttons and runs Setup. Setup colours each
 * requirement against the user's holdings and sets isResource and the confirm button. On confirm
 * with enough resources, the upgrade request is sent and its reply replaces the building, closes
 * the popup and goes to onConfirmEvent. Otherwise FacilityBuildingLvUpMagicPopUp opens, and the
 * building it confirms is passed on the same way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex {
    public class FacilityBuildingLvUpPopUp : ViewBase {
        public delegate void OnConfirmEvent(Models.FacilityBuilding data);
        public delegate void OnCloseEvent();

        /// <summary>
        /// Filled by the opener. resourceList holds the four needed resource amounts in slot order,
        /// and any slot past its end counts as needing zero.
        /// </summary>
        public class Context : ViewContext {
            public OnConfirmEvent onConfirmEvent = null;
            public OnCloseEvent onCloseEvent = null;
            public Models.FacilityBuilding data = null;
            public List<long> resourceList = null;
        }

        [SerializeField]
        private Text needResource1Text = null;
        [SerializeField]
        private Text needResource2Text = null;
        [SerializeField]
        private Text needResource3Text = null;
        [SerializeField]
        private Text needResource4Text = null;
        [SerializeField]
        private Text needMoneyText = null;

        [SerializeField]
        private Text itemNeedResource1Text = null;
        [SerializeField]
        private Text itemNeedResource2Text = null;
        [SerializeField]
        private Text itemNeedResource3Text = null;
        [SerializeField]
        private Text itemNeedResource4Text = null;
        [SerializeField]
        private Text itemNeedMoneyText = null;

        [SerializeField]
        private FacilityNeedItemData needItem = null;

        [SerializeField]
        private Button confirmButton = null;
        [SerializeField]
        private Button closeButton = null;

        [SerializeField]
        private GameObject needItemFrame = null;
        [SerializeField]
        private GameObject noItemFrame = null;

        private List<long> resourceList = null;

        /// <summary>
        /// Holds either the plain labels or the item-frame labels, picked in Setup; index i pairs
        /// with have_resource[i] and resourceList[i].
        /// </summary>
        private Text[] needResourceTextList = null;
        /// <summary>
        /// Stays true only while each of the four resources is covered; OnConfirmClick uses it to
        /// choose between sending the upgrade and opening the material popup.
        /// </summary>
        private bool isResource = false;

        private Models.FacilityBuilding info = null;
        private Models.UserResource userResource = null;
        private Context context = null;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent) {
            isResource = true;
            context = viewLoadEvent.GetContext<Context>();
            info = context.data;
            resourceList = context.resourceList;

            confirmButton.OnClickAsObservable().Subscribe(_ => OnConfirmClick());
            closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());
            Setup();
            yield break;
        }

        private void Setup() {
            // Without a next level nothing is filled in, isResource stays true and the confirm
            // button keeps its current interactable state.
            if ( info.next == null ) {
                return;
            }

            //リソース
            userResource = SingletonComponent<UserService>.Instance.resource;

            isResource = true;

            // The order resource1 to resource4 must match resourceList and the label arrays.
            long[] have_resource = {
                userResource.resource1, userResource.resource2,
                userResource.resource3, userResource.resource4
            };

            bool isNeed = true;
            Text resultText = null;

            //素材建築物必要数表示
            if ( int.Parse(info.next.needMaterialId ) <= 0) {
                needResourceTextList = new Text[] { needResource1Text, needResource2Text, needResource3Text, needResource4Text };
                resultText = needMoneyText;
                noItemFrame.SetActive(true);
                needItemFrame.SetActive(false);
            }
            else {
                needResourceTextList = new Text[] { itemNeedResource1Text, itemNeedResource2Text, itemNeedResource3Text, itemNeedResource4Text };
                resultText = itemNeedMoneyText;
                noItemFrame.SetActive(false);
                needItemFrame.SetActive(true);
            }

            for (int i = 0; i < needResourceTextList.Length; i++) {
                // SetResource runs for every slot so each label gets its text and colour, while
                // the ternary keeps isResource false once any slot falls short. Example:
                // resourceList {100, 50} with holdings {80, 60, 0, 0} turns slot 0 red and clears
                // isResource, slot 1 is white, and slots 2 and 3 need 0 and are white.
                isResource = SetResource(needResourceTextList[i], have_resource[i], resourceList.Count > i ? resourceList[i] : 0) ? isResource : false;
            }
            isNeed = SetResource(resultText, userResource.money, info.next.needMoney) ? isNeed : false;

            needItem.Setup(info.next);
            // The item check runs only when the money is enough. Missing resources do not disable
            // the button; they only send the confirm click to the material popup instead.
            if ( isNeed ) {
                //リソースが足りているか
                isNeed = needItem.CheckResource();
            }
            
            //完全判定
            if ( !isNeed ) {
                confirmButton.interactable = false;
            }else{
                confirmButton.interactable = true;
            }
        }

        /// <summary>
        /// Equal holdings count as enough, so have 50 and need 50 gives white text and true.
        /// </summary>
        private bool SetResource(Text text, long haveResource, long needResource) {
            bool ret = true;
            text.text = needResource.ToString();
            if (haveResource >= needResource) {
                text.color = Color.white;
            }
            else {
                text.color = Color.red;
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// 守護建築物レベルアップリクエスト
        /// </summary>
        /// <returns></returns>
        private IEnumerator CallRequest() {
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            RpcService.Response response = rpc.ObtainResponse();

            // Asks for the building's next level. On a null result the popup stays open and no
            // callback fires.
            yield return rpc.CallWait(Commands.Facility.UpgradeBuilding(info.buildingId, info.next.level), response);

            if (response.result != null) {
                AnalysisJson(response.result);
            }
            yield break;
        }

        //汎用解析
        private void AnalysisJson(JsonObject jsonObj) {

            // The reply replaces info before the callback so the listener gets the upgraded
            // building, and the popup is removed before the listener is told.
            info = new Models.FacilityBuilding(jsonObj.dictionary);

            RemoveSelf();

            if (context.onConfirmEvent == null) {
                return;
            }

            context.onConfirmEvent(info);
        }


        private void OnConfirmClick() {
            if ( isResource ) {
                //建造開始へ
                StartCoroutine(CallRequest());
            } 
            else {
                //強化素材選択へ
                FacilityBuildingLvUpMagicPopUp.Context context = new FacilityBuildingLvUpMagicPopUp.Context();
                // The second popup gets the same building and resource list. Its confirm comes
                // back through OnLvPopConfirmClick.
                context.data = info;
                context.resourceList = resourceList;
                context.onCloseEvent += OnLvPopCloseClick;
                context.onConfirmEvent += OnLvPopConfirmClick;
                SingletonComponent<ViewService>.Instance.AddModalView(context);
            }
        }

       private void OnCloseClick() {
            RemoveSelf();

            if (context.onCloseEvent == null) {
                return;
            }

            context.onCloseEvent();
        }

        /// <summary>
        /// Takes the building confirmed in the material popup, closes this popup and hands that
        /// building to this popup's own opener.
        /// </summary>
        private void OnLvPopConfirmClick(Models.FacilityBuilding info) {
            this.info = info;
            RemoveSelf();
            if (context.onConfirmEvent == null) {
                return;
            }
            context.onConfirmEvent(this.info);
        }

        private void OnLvPopCloseClick() {
               
        }

    }
}
