/*
 * Confirms adding a bed to a pavilion room in exchange for magic. On load it wires the buttons,
 * then waits for a server request for the price of adding a bed before it shows the bed count
 * before and after and the magic balance. Confirming sends the add-bed request, and its result
 * replaces the room model, closes the popup and hands the new room to the caller. The buy button
 * opens the magic purchase view and redraws the balance when that view closes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    /// <summary>
    /// あずまや蒲団追加確認ポップ
    /// </summary>
    public class PavilionBedExpandPopUp : ViewBase
    {
        [SerializeField] private Text beforeBedCountText;
        [SerializeField] private Text afterBedCountText;
        [SerializeField] private Text needMagicText;
        [SerializeField] private Text beforeMagicText;
        [SerializeField] private Text afterMagicText;
        [SerializeField] private Button confirmButton;
        [SerializeField] private Button buyButton;
        [SerializeField] private Button closeButton;
        /// <summary>
        /// Magic cost taken from the price request; it stays 0 if that request returns no result.
        /// </summary>
        private int needMagic;
        private Models.FacilityPavilion.Room room;
        private Models.FacilityPavilion.Bed bed;

        public delegate void OnCloseEvent();
        public delegate void OnConfirmEvent(Models.FacilityPavilion.Room room);
        private enum eRequestType
        {
            GetNeedMagic,
            Expand
        }

        public class Context : ViewContext
        {
            public OnConfirmEvent onConfirmEvent;
            public OnCloseEvent onCloseEvent;
            public Models.FacilityPavilion.Room room;
            public Models.FacilityPavilion.Bed bed;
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

            this.confirmButton.OnClickAsObservable().Subscribe(_ => this.OnConfirmClick());
            this.buyButton.OnClickAsObservable().Subscribe(_ => this.OnBuyClick());
            this.closeButton.OnClickAsObservable().Subscribe(_ => this.OnCloseClick());

            // Setup must run after this wait, because it reads the needMagic value that the
            // request's result sets.
            yield return this.StartCoroutine(this.CallRequest(eRequestType.GetNeedMagic));

            this.Setup();
            yield break;
        }

        private void Setup()
        {
            this.beforeBedCountText.text = this.room.bedsCount.ToString();
            // The after count is one more than the current count, e.g. a room with 3 beds shows 3
            // and 4.
            this.afterBedCountText.text = (this.room.bedsCount + 1).ToString();

            Models.UserResource userResource = SingletonComponent<UserService>.Instance.resource;
            this.needMagicText.text = this.needMagic.ToString();
            // Shows the balance with the cost in red, e.g. 500 magic and a cost of 120 gives
            // "500(-120)" with the second number coloured.
            this.beforeMagicText.text = string.Format("{0}(<color=red>-{1}</color>)", userResource.magic.ToString(), this.needMagic.ToString());
            // Confirm is enabled only when the balance covers the cost, e.g. 500 against 120 shows
            // 380 in yellow, while 100 against 120 disables confirm and shows the shortage message
            // in red.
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

        /// <summary>
        /// Runs one server request, waits for it, and hands a non-null result to AnalysisJson; a
        /// null result leaves every field unchanged.
        /// </summary>
        private IEnumerator CallRequest(eRequestType requestType)
        {
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            RpcService.Response response = rpc.ObtainResponse();

            switch (requestType)
            {
                case eRequestType.GetNeedMagic:
                    yield return rpc.CallWait(Commands.Facility.GetMagicPrice(this.context.buildingId, Models.FacilityBuilding.Constants.PurchaseTypeAddBed), response);
                    break;
                case eRequestType.Expand:
                    yield return rpc.CallWait(Commands.Facility.AddBed(this.room.roomNumber, this.bed.bedNumber), response);
                    break;
            }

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
                    // A missing need_magic key reads as 0.
                    this.needMagic = (int)jsonObj.dictionary.GetValue("need_magic", 0L);
                    break;
                case eRequestType.Expand:
                    this.room = new Models.FacilityPavilion.Room(jsonObj.dictionary);
                    // The popup removes itself before it invokes the confirm callback with the
                    // room built from the response.
                    this.RemoveSelf();
                    if (this.context.onConfirmEvent != null)
                    {
                        this.context.onConfirmEvent(this.room);
                    }
                    break;
            }
        }

        /// <summary>
        /// 決定ボタンが押されたら
        /// </summary>
        private void OnConfirmClick()
        {
            this.StartCoroutine(this.CallRequest(eRequestType.Expand));
        }

        /// <summary>
        /// 購入ボタンが押されたら
        /// </summary>
        private void OnBuyClick()
        {
            MagicView.Context context = new MagicView.Context();
            // Redrawing on close picks up any magic bought, since Setup reads the current balance
            // again; the price is not fetched again.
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
