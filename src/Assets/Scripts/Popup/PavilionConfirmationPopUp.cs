/*
 * Confirms starting a soul recovery in a pavilion room paid with materials. It receives the room,
 * cards, recovery and material amounts through the same context type as the magic payment popup,
 * and it shows up to four amounts and the needed time. On confirm it sends the start request,
 * choosing the tutorial or facility command by the tutorial service's flag. The response is built
 * into a new room that is passed to the caller after the popup closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    /// <summary>
    /// あずまや休息開始確認ポップ(素材で開始)
    /// </summary>
    public class PavilionConfirmationPopUp : ViewBase
    {
        [SerializeField] private Text needResource1Text;
        [SerializeField] private Text needResource2Text;
        [SerializeField] private Text needResource3Text;
        [SerializeField] private Text needResource4Text;
        [SerializeField] private Text needTimeText;
        [SerializeField] private Button confirmButton;
        [SerializeField] private Button closeButton;
        private Text[] needResourceTextList;
        private List<long> resourceList;
        private Models.FacilityPavilion.Room room;
        private List<Models.Card> cards;
        private Models.FacilityPavilion.Recovery recovery;

        // 素材で払う確認も、魔力で払う確認と同じものを受け取る
        public class Context : PavilionMagicConfirmationPopUp.Context
        {
        }
        private Context context;

        /// <summary>
        /// 生成時呼び出し
        /// </summary>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // The four text fields in slot order; amounts are matched to them by index.
            this.needResourceTextList = new Text[] { this.needResource1Text, this.needResource2Text, this.needResource3Text, this.needResource4Text };
            this.context = viewLoadEvent.GetContext<Context>();
            this.room = this.context.room;
            this.cards = this.context.cards;
            this.recovery = this.context.recovery;
            this.resourceList = this.context.resourceList;

            this.confirmButton.OnClickAsObservable().Subscribe(_ => this.OnConfirmClick());
            this.closeButton.OnClickAsObservable().Subscribe(_ => this.OnCloseClick());

            this.Setup();
            yield break;
        }

        private void Setup()
        {
            for (int i = 0; i < this.needResourceTextList.Length; i++)
            {
                // Slots without an amount show 0, e.g. two amounts fill slots 1 and 2 and leave
                // slots 3 and 4 at 0.
                this.needResourceTextList[i].text = this.resourceList.Count > i ? this.resourceList[i].ToString() : "0";
            }

            int needTime = this.recovery != null ? this.recovery.needTime : 0;
            // Formats seconds as hours:minutes:seconds with two digits each, e.g. 3725 gives
            // 01:02:05; a null recovery shows 00:00:00.
            this.needTimeText.text = string.Format("{0}:{1}:{2}", (needTime / 3600).ToString("00"), (needTime / 60 % 60).ToString("00"), (needTime % 60).ToString("00"));
        }

        private string GetCardSeqId(int index)
        {
            // A missing or null card is sent as "0", so both card slots are filled in the request.
            return (this.cards.Count > index && this.cards[index] != null) ? this.cards[index].cardSeqId.ToString() : "0";
        }

        /// <summary>
        /// 決定ボタンが押されたら
        /// </summary>
        private void OnConfirmClick()
        {
            IDictionary<string, long> resource = new Dictionary<string, long>();
            for (int i = 0; i < this.resourceList.Count; i++)
            {
                // Keys are numbered from 1, e.g. amounts [10, 20] become resource_1=10 and
                // resource_2=20.
                resource.Add("resource_" + (i + 1).ToString(), this.resourceList[i]);
            }

            RpcService rpc = SingletonComponent<RpcService>.Instance;
            // The tutorial command is sent when the already flag is true.
            if (SingletonComponent<TutorialService>.Instance.already)
            {
                rpc.Call(Commands.Tutorial.StartSoulRecovery(this.room.roomNumber, this.GetCardSeqId(0), this.GetCardSeqId(1), resource), this.AnalysisJson);
            }
            else
            {
                rpc.Call(Commands.Facility.StartSoulRecovery(this.room.roomNumber, this.GetCardSeqId(0), this.GetCardSeqId(1), resource), this.AnalysisJson);
            }
        }

        private void AnalysisJson(JsonObject jsonObj)
        {
            Models.FacilityPavilion.Room room = new Models.FacilityPavilion.Room(jsonObj.dictionary);
            this.RemoveSelf();
            if (this.context.onConfirmEvent != null)
            {
                this.context.onConfirmEvent(room);
            }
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
