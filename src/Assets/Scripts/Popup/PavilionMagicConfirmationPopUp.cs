/*
 * Asks the user to confirm spending magic on a soul recovery for a room. On load it copies the
 * room, cards, recovery and resource list from the context, builds a resource_N dictionary and
 * waits for the server to estimate the magic needed. Only then does Setup fill in the resource
 * shortfalls and the magic before and after, and it enables confirm only when the user has enough.
 * Confirm sends the recovery request with the estimated cost; its reply becomes a Room that is
 * passed to onConfirmEvent after the view removes itself. The buy button opens a MagicView modal,
 * and closing that modal re-runs Setup to redraw the values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LWF;
using UniRx;
using System.Reflection;

namespace Quavibex
{
    public class PavilionMagicConfirmationPopUp : ViewBase
    {
        [SerializeField] private Text shortageResource1Text;
        [SerializeField] private Text shortageResource2Text;
        [SerializeField] private Text shortageResource3Text;
        [SerializeField] private Text shortageResource4Text;
        [SerializeField] private Text needMagicText;
        [SerializeField] private Text beforeMagicText;
        [SerializeField] private Text afterMagicText;
        [SerializeField] private Button confirmButton;
        [SerializeField] private Button buyButton;
        [SerializeField] private Button closeButton;
        [SerializeField] private UILWFPlayer arrowLwf;
        /// <summary>
        /// The four slots are indexed in step with resourceList, so the list must have no more than
        /// four entries.
        /// </summary>
        private Text[] shortageResourceTextList;
        private Models.UserResource userResource;
        private List<long> resourceList;
        /// <summary>
        /// The keys run resource_1 to resource_N in list order. The dictionary is the body of the
        /// estimate request and is also passed in the recovery request.
        /// </summary>
        private IDictionary<string, long> resourceObject;
        /// <summary>
        /// Filled from need_magic in the estimate reply. It stays 0 if that reply has no result.
        /// </summary>
        private int needMagic;
        private Models.FacilityPavilion.Room room;
        private List<Models.Card> cards;
        private Models.FacilityPavilion.Recovery recovery;

        public delegate void OnCloseEvent();
        public delegate void OnConfirmEvent(Models.FacilityPavilion.Room room);
        /// <summary>
        /// Selects which command CallRequest sends and how AnalysisJson reads the reply.
        /// </summary>
        private enum eRequestType
        {
            GetNeedMqgic,
            Recovery
        }
        
        public class Context : ViewContext
        {
            public OnConfirmEvent onConfirmEvent;
            public OnCloseEvent onCloseEvent;
            public Models.FacilityPavilion data;
            public Models.FacilityPavilion.Room room;
            public List<Models.Card> cards;
            public Models.FacilityPavilion.Recovery recovery;
            public List<long> resourceList;
        }
        private Context context;
        #region Life Cycle Methods

        /// <summary>
        /// 生成時呼び出し
        /// </summary>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.shortageResourceTextList = new Text[]{this.shortageResource1Text, this.shortageResource2Text, this.shortageResource3Text, this.shortageResource4Text};
            this.context = viewLoadEvent.GetContext<Context>();
            this.room = context.room;
            this.cards = context.cards;
            this.resourceList = this.context.resourceList;
            this.recovery = context.recovery;
            this.userResource = SingletonComponent<UserService>.Instance.resource;
            this.confirmButton.OnClickAsObservable().Subscribe(_ => this.OnConfirmClick());
            this.closeButton.OnClickAsObservable().Subscribe(_ => this.OnCloseClick());
            this.buyButton.OnClickAsObservable().Subscribe(_ => this.OnBuyClick());
            
            this.resourceObject = new Dictionary<string, long>();

            // For example, the list [30, 0, 5] gives {resource_1: 30, resource_2: 0, resource_3:
            // 5}. The keys come from the index, so they never collide.
            for (int i = 0; i < this.resourceList.Count; i++)
            {
                string keyName = "resource_" + (i + 1).ToString();
                this.resourceObject.Add(keyName, this.resourceList[i]);                
            }

            // Setup waits for the estimate so that needMagic holds the server value before
            // anything is displayed.
            yield return this.StartCoroutine(this.CallRequest(eRequestType.GetNeedMqgic));

            this.Setup();
            
            yield break;
                        
        }
        #endregion
        #region Private Methods
        
        private void Setup()
        {
            this.arrowLwf.Load(this.OnLoadLwfArrorPlayer);
            // Without recovery data, only the arrow animation is loaded and every text keeps its
            // prefab value.
            if(this.recovery == null){
                return;
            }
            for (int i = 0; i < this.resourceList.Count; i++)
            {
                // Reads the user's owned amount through properties named resource1 to resourceN by
                // reflection. A missing property makes propInfo null, and the long cast needs the
                // property to hold a long.
                PropertyInfo propInfo = this.userResource.GetType().GetProperty("resource" + (i + 1).ToString());
                // The shortfall is the needed amount minus the owned amount, shown as 0 when it is
                // not positive. For example, needing 30 while owning 12 shows "18", and owning 40
                // shows "0".
                var value = this.resourceList[i] - (long)propInfo.GetValue(this.userResource, null);
                this.shortageResourceTextList[i].text = (value > 0) ? value.ToString() : "0";
            }
            this.needMagicText.text = this.needMagic.ToString();
            this.beforeMagicText.text = string.Format("{0}(<color=red>-{1}</color>)", this.userResource.magic.ToString(), needMagic.ToString());
            // For example, magic 50 with a need of 20 enables confirm and shows 30 in yellow.
            // Magic 10 disables confirm and shows the shortage message in red.
            if(this.userResource.magic >= this.needMagic)
            {
                this.confirmButton.interactable = true;
                this.afterMagicText.color = Color.yellow;
                this.afterMagicText.text = (this.userResource.magic - this.needMagic).ToString();
            }else{
                this.confirmButton.interactable = false;
                this.afterMagicText.color = Color.red;
                this.afterMagicText.text = "不足しています";
            }
        }

        /// <summary>
        /// Shows the needed amount, coloured black when the owned amount covers it and red
        /// otherwise. It returns whether the owned amount is enough.
        /// </summary>
        private bool SetResource(Text text, long haveResource, long needResource)
        {
            bool result = true;
            text.text = needResource.ToString();

            if(haveResource >= needResource)
            {
                text.color = Color.black;
            }
            else
            {
                text.color = Color.red;
                result = false;
            }
            return result;
        }


        /// <summary>
        /// 通信しすぎ注意
        /// </summary>
        private IEnumerator CallRequest(eRequestType requestType, ArrayList array = null)
        {
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            // The empty response is filled in by CallWait and then read once the yield finishes.
            RpcService.Response response = rpc.ObtainResponse();

            switch (requestType)
            {
                case eRequestType.GetNeedMqgic:
                    yield return rpc.CallWait(Commands.Facility.EstimateMagic(this.resourceObject), response);
                    break;
                case eRequestType.Recovery:
                    // The array layout must match OnConfirmClick: the room number as an int, two
                    // card sequence ids as strings, and the resource dictionary. The cost sent is
                    // the needMagic that was estimated earlier.
                    yield return rpc.CallWait(Commands.Facility.StartSoulRecoveryMagic((int)array[0], array[1].ToString(), array[2].ToString(), array[3], this.needMagic), response);
                    break;
            }

            // A null result changes nothing. needMagic keeps its previous value, and after a
            // recovery request the popup stays open.
            if (response.result != null)
            {
                this.AnalysisJson(requestType, response.result);
            }

            

        }

        private void AnalysisJson(eRequestType requestType, JsonObject jsonObj)
        {
            switch (requestType)
            {
                case eRequestType.GetNeedMqgic:
                    // A missing key defaults to 0, and the long is narrowed to int.
                    this.needMagic = (int)jsonObj.dictionary.GetValue("need_magic", 0L);
                    break;
                case eRequestType.Recovery:
                    
                    // The updated room is built from the reply before the view is removed, so the
                    // callback receives the server's state.
                    Models.FacilityPavilion.Room room = new Models.FacilityPavilion.Room(jsonObj.dictionary);
                    this.RemoveSelf();
                    if(this.context.onConfirmEvent != null){
                        this.context.onConfirmEvent(room);
                    }
                    break;

            }
        }
        /// <summary>
        /// 決定ボタンが押されたら
        /// </summary>
        private void OnConfirmClick()
        {
            ArrayList arrayList = new ArrayList();
            arrayList.Add(this.room.roomNumber);
            // An empty card slot sends 0. The cards list must have at least two elements.
            arrayList.Add(this.cards[0] != null ? this.cards[0].cardSeqId : 0L);
            arrayList.Add(this.cards[1] != null ? this.cards[1].cardSeqId : 0L);
            arrayList.Add(this.resourceObject);
            this.StartCoroutine(this.CallRequest(eRequestType.Recovery, arrayList));

        }
        /// <summary>
        /// 閉じるボタンが押されたら
        /// </summary>
        private void OnCloseClick()
        {
            this.RemoveSelf();
            if(this.context.onCloseEvent == null){
                return;
            }
            this.context.onCloseEvent();
        }
        /// <summary>
        /// 花精霊ブボタンが押されたら
        /// </summary>
        private void OnBuyClick()
        {
            // Opens the purchase modal on top. Its close callback re-runs Setup so the magic and
            // shortage values are read again from userResource.
            MagicView.Context context = new MagicView.Context();
            context.onCloseEvent += this.OnBuyCloseClick;
            SingletonComponent<ViewService>.Instance.AddModalView(context);
        }
        
        private void OnBuyCloseClick()
        {
            this.Setup();
        }
        #endregion
        #region Call Back & UI Event
        /// <summary>
        /// LWF読み込み完了コールバック
        /// </summary>
        /// <param name="movie">Movie.</param>
        private void OnLoadLwfArrorPlayer(LWF.Movie movie)
        {
        }
        #endregion
    }
}
