/*
 * Shows the confirmation popup for raising a pavilion bed by one level. On load it asks the server
 * for the magic price, then fills the before and after level and magic texts from the bed and the
 * player's current magic. Confirm sends the upgrade request, rebuilds the room from the answer,
 * removes the popup and hands the new room and bed to the caller's onConfirmEvent. Close removes
 * the popup and calls onCloseEvent. The buy button opens the magic shop as a modal and redraws the
 * texts when it closes, so a purchase can turn the confirm button on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    /// <summary>
    /// あずまや蒲団レベルアップ確認ポップ
    /// </summary>
    public class PavilionBedLvUpPopUp : ViewBase
    {
        [SerializeField] private Text beforeLvText;
        [SerializeField] private Text afterLvText;
        [SerializeField] private Text needMagicText;
        [SerializeField] private Text beforeMagicText;
        [SerializeField] private Text afterMagicText;
        [SerializeField] private Button confirmButton;
        [SerializeField] private Button buyButton;
        [SerializeField] private Button closeButton;
        /// <summary>
        /// Price of the next level, set only from a GetNeedMagic answer; it stays 0 until one
        /// arrives.
        /// </summary>
        private int needMagic;
        /// <summary>
        /// These start as the context's room and bed; after a successful upgrade both are replaced
        /// by the copy the server returns.
        /// </summary>
        private Models.FacilityPavilion.Room room;
        private Models.FacilityPavilion.Bed bed;

        public delegate void OnCloseEvent();
        public delegate void OnConfirmEvent(Models.FacilityPavilion.Room room, Models.FacilityPavilion.Bed bed, int bedIndex);
        /// <summary>
        /// Chooses which RPC CallRequest sends and how AnalysisJson reads its answer.
        /// </summary>
        private enum eRequestType
        {
            GetNeedMagic,
            LvUp
        }

        public class Context : ViewContext
        {
            public OnConfirmEvent onConfirmEvent;
            public OnCloseEvent onCloseEvent;
            public Models.FacilityPavilion.Room room;
            public Models.FacilityPavilion.Bed bed;
            /// <summary>
            /// Index of the bed inside room.beds, used to pick the upgraded bed out of the room the
            /// server sends back.
            /// </summary>
            public int bedIndex;
            /// <summary>
            /// Only sent with the price request.
            /// </summary>
            public string buildingId;
        }
        private Context context;

        /// <summary>
        /// 生成時呼び出し
        /// </summary>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.context = viewLoadEvent.GetContext<Context>();
            this.room = this.context.room;
            this.bed = this.context.bed;

            // The buttons are wired before the price arrives, but the texts are filled only after
            // that request finishes.
            this.confirmButton.OnClickAsObservable().Subscribe(_ => this.OnConfirmClick());
            this.buyButton.OnClickAsObservable().Subscribe(_ => this.OnBuyClick());
            this.closeButton.OnClickAsObservable().Subscribe(_ => this.OnCloseClick());

            yield return this.StartCoroutine(this.CallRequest(eRequestType.GetNeedMagic));

            this.Setup();
            yield break;
        }

        private void Setup()
        {
            this.beforeLvText.text = string.Format("{0} Lv.{1}", this.GetBedName(this.bed.bedLevel), this.bed.bedLevel.ToString());
            // Always shows the next level; for a level GetBedName has no name for, the name part
            // is empty.
            this.afterLvText.text = string.Format("{0} Lv.{1}(<color=#7354D2FF>+{2}</color>)", this.GetBedName(this.bed.bedLevel + 1), (this.bed.bedLevel + 1).ToString(), "1");

            // The player's resource is read again on every Setup call, so a redraw after buying
            // shows the new amount.
            Models.UserResource userResource = SingletonComponent<UserService>.Instance.resource;
            this.needMagicText.text = this.needMagic.ToString();
            this.beforeMagicText.text = string.Format("{0}(<color=red>-{1}</color>)", userResource.magic.ToString(), this.needMagic.ToString());
            // Example: with 500 magic and a price of 300, the remainder reads 200 in yellow and
            // confirm is enabled; with 200 magic it reads 不足しています in red and confirm is disabled.
            if (userResource.magic >= this.needMagic)
            {
                this.confirmButton.interactable = true;
                this.afterMagicText.color = Color.yellow;
                this.afterMagicText.text = (userResource.magic - this.needMagic).ToString();
            }
            else
            {
                this.confirmButton.interactable = false;
                this.afterMagicText.color = Color.red;
                this.afterMagicText.text = "不足しています";
            }
        }

        private string GetBedName(int bedLevel)
        {
            switch (bedLevel)
            {
                case Models.FacilityBuilding.Constants.BedLevelNormal:
                    return "蒲団";
                case Models.FacilityBuilding.Constants.BedLevelSilver:
                    return "銀蒲団";
                case Models.FacilityBuilding.Constants.BedLevelGold:
                    return "金蒲団";
                // Levels other than the three constants give an empty name rather than an error.
                default:
                    return string.Empty;
            }
        }

        private IEnumerator CallRequest(eRequestType requestType)
        {
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            // The same response object is passed to CallWait and read afterwards, which is how the
            // answer reaches this method.
            RpcService.Response response = rpc.ObtainResponse();

            switch (requestType)
            {
                case eRequestType.GetNeedMagic:
                    // 銀蒲団へは銀、金蒲団へは金の価格
                    int purchaseType = this.bed.bedLevel <= Models.FacilityBuilding.Constants.BedLevelNormal ? Models.FacilityBuilding.Constants.PurchaseTypeBedSilver : Models.FacilityBuilding.Constants.PurchaseTypeBedGold;
                    yield return rpc.CallWait(Commands.Facility.GetMagicPrice(this.context.buildingId, purchaseType), response);
                    break;
                case eRequestType.LvUp:
                    yield return rpc.CallWait(Commands.Facility.UpgradeBed(this.room.roomNumber, this.bed.bedNumber, this.bed.bedLevel + 1), response);
                    break;
            }

            // With no result nothing is parsed, so the price keeps its earlier value and a failed
            // upgrade leaves the popup open.
            if (response.result != null)
            {
                this.AnalysisJson(requestType, response.result);
            }
        }

        private void AnalysisJson(eRequestType requestType, JsonObject jsonObj)
        {
            switch (requestType)
            {
                case eRequestType.GetNeedMagic:
                    // The JSON number is read as a long, defaulting to 0 when missing, then
                    // narrowed to int.
                    this.needMagic = (int)jsonObj.dictionary.GetValue("need_magic", 0L);
                    break;
                case eRequestType.LvUp:
                    // The handler receives the freshly parsed room and bed, not the ones the popup
                    // was opened with; the popup is removed before the handler runs.
                    this.room = new Models.FacilityPavilion.Room(jsonObj.dictionary);
                    this.bed = this.room.beds[this.context.bedIndex];
                    this.RemoveSelf();
                    if (this.context.onConfirmEvent != null)
                    {
                        this.context.onConfirmEvent(this.room, this.bed, this.context.bedIndex);
                    }
                    break;
            }
        }

        /// <summary>
        /// 決定ボタンが押されたら
        /// </summary>
        private void OnConfirmClick()
        {
            this.StartCoroutine(this.CallRequest(eRequestType.LvUp));
        }

        /// <summary>
        /// 購入ボタンが押されたら
        /// </summary>
        private void OnBuyClick()
        {
            MagicView.Context context = new MagicView.Context();
            // Setup runs again when the shop closes and rereads the player's magic, so buying
            // enough enables confirm without reopening this popup.
            context.onCloseEvent += this.OnBuyCloseClick;
            SingletonComponent<ViewService>.Instance.AddModalView(context);
        }

        private void OnBuyCloseClick()
        {
            this.Setup();
        }

        /// <summary>
        /// 閉じるボタンが押されたら
        /// </summary>
        private void OnCloseClick()
        {
            this.RemoveSelf();
            if (this.context.onCloseEvent != null)
            {
                this.context.onCloseEvent();
            }
        }
    }
}
