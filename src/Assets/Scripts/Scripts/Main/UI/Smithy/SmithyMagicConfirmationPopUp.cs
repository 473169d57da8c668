/*
 * A confirmation popup for producing a recipe by spending magic in place of missing resources. On
 * load it reads its Context, subscribes its buttons, and asks the server through EstimateMagic
 * what the recipe's four resource amounts cost. Setup then shows each shortage, the magic before
 * and after, and enables confirm only when the user holds enough. Confirm sends ProduceMagic; the
 * result becomes an Equipments shown in SmithyAnimationPopUp, and closing that opens
 * SmithyCompletionPopUp. That popup's buttons remove this view and pass the recipe and item to the
 * Context's onConfirmEvent or onRetryEvent. The buy button opens MagicView and redraws on close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
    public class SmithyMagicConfirmationPopUp : ViewBase {
        /// <summary>
        /// The two server calls this popup makes: the magic estimate on load, and the production on
        /// confirm.
        /// </summary>
        private enum eRequestType {
            GetNeedMqgic,
            Produce
        }

        [SerializeField] private Text                           shortageResource1Text;
        [SerializeField] private Text                           shortageResource2Text;
        [SerializeField] private Text                           shortageResource3Text;
        [SerializeField] private Text                           shortageResource4Text;
        [SerializeField] private Text                           needMagicText;
        [SerializeField] private Text                           beforeMagicText;
        [SerializeField] private Text                           afterMagicText;
        [SerializeField] private Button                         confirmButton;
        [SerializeField] private Button                         buyButton;
        [SerializeField] private Button                         closeButton;
        [SerializeField] private SmithyUseItemField             useItemField;
        [SerializeField] private UILWFPlayer                    arrowLwf;
        private UserResource                                    userResource;
        /// <summary>
        /// Maps the request keys resource_1 to resource_4 to the recipe's needed amounts. It is
        /// sent with both requests.
        /// </summary>
        private IDictionary<string, long>                       resourceObject;
        /// <summary>
        /// Stays 0 when the estimate response has no result, because CallRequest then skips
        /// AnalysisJson.
        /// </summary>
        private int                                             needMagic;
        private Recipe                                          recipe;

        private Context context;
        
        public class Context : ViewContext {
            public OnRetryEvent         onRetryEvent;
            public OnConfirmEvent       onConfirmEvent;
            public OnCloseEvent         onCloseEvent;
            public Recipe               recipe;
        }
        
        public delegate void OnRetryEvent(Recipe recipe,Equipments equipment);
        public delegate void OnConfirmEvent(Recipe recipe,Equipments equipment);
        public delegate void OnCloseEvent();
        
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent){
            context = viewLoadEvent.GetContext<Context>();
            this.recipe         = context.recipe;
            userResource        = SingletonComponent<UserService>.Instance.resource;
            confirmButton.OnClickAsObservable().Subscribe(_ => OnConfirmClick());
            closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());
            buyButton.OnClickAsObservable().Subscribe(_ => OnBuyClick());
            resourceObject = new Dictionary<string, long>();
            this.resourceObject.Add("resource_1",recipe.needResource1);
            this.resourceObject.Add("resource_2",recipe.needResource2);
            this.resourceObject.Add("resource_3",recipe.needResource3);
            this.resourceObject.Add("resource_4",recipe.needResource4);
            // Setup runs only after the estimate coroutine finishes, so needMagic is known before
            // it is displayed.
            yield return StartCoroutine(CallRequest(eRequestType.GetNeedMqgic));
            Setup();
        }
        /// <summary>
        /// 初期化
        /// </summary>
        private void Setup(){
            arrowLwf.Load(OnLoadLwfArrorPlayer);

            useItemField.Setup();
            this.SetResource(shortageResource1Text,recipe.needResource1,userResource.resource1);
            this.SetResource(shortageResource2Text,recipe.needResource2,userResource.resource2);
            this.SetResource(shortageResource3Text,recipe.needResource3,userResource.resource3);
            this.SetResource(shortageResource4Text,recipe.needResource4,userResource.resource4);
            this.needMagicText.text     = needMagic.ToString();
            // For example, with 120 magic held and 30 needed, the before text is "120(-30)" with
            // -30 in red, and the after text is a yellow "90". With 20 held, confirm is disabled
            // and a red shortage message is shown.
            this.beforeMagicText.text   = string.Format("{0}(<color=red>-{1}</color>)",userResource.magic.ToString(),this.needMagic.ToString());
            if(userResource.magic >= needMagic){
                confirmButton.interactable  = true;
                this.afterMagicText.color   = Color.yellow;
                this.afterMagicText.text    = (userResource.magic - needMagic).ToString();
            }else{
                confirmButton.interactable  = false;
                this.afterMagicText.color   = Color.red;
                this.afterMagicText.text        = "不足しています";
            }
        }
        /// <summary>
        /// 不足してあるかどうかを表示
        /// </summary>
        private void SetResource(Text text,long needResource,long haveResource){
            // Shows only the missing amount. Need 50 with 80 held gives "0"; need 50 with 20 held
            // gives "30".
            long result         = needResource - haveResource;
            text.text   = (result < 0) ?"0":result.ToString();

        }
        /// <summary>
        /// リクエスト呼び出し
        /// </summary>
        private IEnumerator CallRequest(eRequestType requestType,ArrayList array = null) {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();
            switch (requestType) {
                case eRequestType.GetNeedMqgic:
                    yield return rpc.CallWait(Commands.Facility.EstimateMagic(this.resourceObject),response);
                    break;
                case eRequestType.Produce:
                    
                    yield return rpc.CallWait(Commands.Facility.ProduceMagic((string)array[0],array[1],needMagic),response);
                    
                    break;
            }
            // When the result is null, nothing is parsed. For Produce this means no animation
            // popup opens.
            if (response.result != null) AnalysisJson(requestType,response.result);
        }
        /// <summary>
        /// レスポンス解析
        /// </summary>
        private void AnalysisJson(eRequestType requestType,JsonObject jsonObj) {
            switch (requestType) {
                case eRequestType.GetNeedMqgic:
                    // A missing need_magic key reads as 0, which Setup treats as affordable.
                    this.needMagic      = (int)jsonObj.dictionary.GetValue("need_magic",0L);
                
                    break;
                case eRequestType.Produce:
                    Equipments equipment    = new Equipments(jsonObj.dictionary);
                    // The recipe's owned counts drop by each material's quantity here, so the
                    // recipe later passed to onConfirmEvent or onRetryEvent carries the reduced
                    // counts.
                    for(int i = 0, size = recipe.needMaterials.Count ; i < size ; i++){
                        recipe.needMaterials[i].owned  -= recipe.needMaterials[i].quantity;
                    }
                    var animationContext                    = new SmithyAnimationPopUp.Context();
                    animationContext.equipment              = equipment;
                    animationContext.onCloseEvent           += OnCompAnimationCloseButton;
                    SingletonComponent<ViewService>.Instance.AddModalView(animationContext);


                    break;
            }
        }





        #region Event

        /// <summary>
        /// 決定
        /// </summary>
        private void OnConfirmClick()
        {
            // The map is rebuilt from the recipe on each confirm before it is sent.
            this.resourceObject = new Dictionary<string, long>();
            this.resourceObject.Add("resource_1",recipe.needResource1);
            this.resourceObject.Add("resource_2",recipe.needResource2);
            this.resourceObject.Add("resource_3",recipe.needResource3);
            this.resourceObject.Add("resource_4",recipe.needResource4);
            ArrayList array     = new ArrayList();
            array.Add(recipe.recipeId);
            array.Add(this.resourceObject);
            StartCoroutine(CallRequest(eRequestType.Produce,array));
        }

        /// <summary>
        /// 閉じるボタンクリック
        /// </summary>
        private void OnCloseClick()
        {
            // The view is removed before the Context's close callback runs.
            RemoveSelf();
            if(this.context.onCloseEvent == null){
                return;
            }
            this.context.onCloseEvent();
        }

        /// <summary>
        /// 購入クリック
        /// </summary>
        private void OnBuyClick()
        {
            MagicView.Context context   = new MagicView.Context();
            context.onCloseEvent        += OnBuyCloseClick;
            SingletonComponent<ViewService>.Instance.AddModalView(context);
        }

        /// <summary>
        /// 魔石購入クローズ
        /// </summary>
        private void OnBuyCloseClick()
        {
            // Redraws the panel from the current userResource and the same needMagic. No new
            // estimate is requested.
            Setup();
        }

        #endregion Event

        #region 製作演出
        /// <summary>
        /// 演出のクローズ終わり
        /// </summary>
        private void OnCompAnimationCloseButton(Equipments equipment){
            // Runs when the animation popup closes. It opens the completion popup for the same
            // recipe and the new item.
            var context                         = new SmithyCompletionPopUp.Context();
            context.equipment                   = equipment;
            context.recipe                      = this.recipe;
            context.onCloseEvent                += OnCompCloseButton;
            context.onConfirmEvent              += OnCompRetryButton;
            // When the completion popup finishes loading, CompleteSmithyPopUp removes the
            // animation popup.
            context.completeLoadEvent           += CompleteSmithyPopUp;
            SingletonComponent<ViewService>.Instance.AddModalView(context);

        }

        /// <summary>
        /// The completion popup's onConfirmEvent leads here and on to the Context's onRetryEvent.
        /// </summary>
        private void OnCompRetryButton(Equipments equipment){
            RemoveSelf();
            if(this.context.onRetryEvent == null){
                return;
            }
            this.context.onRetryEvent(recipe,equipment);
        }
        /// <summary>
        /// The completion popup's onCloseEvent leads here and on to the Context's onConfirmEvent.
        /// </summary>
        private void OnCompCloseButton(Equipments equipment){
            RemoveSelf();
            if(this.context.onConfirmEvent == null){
                return;
            }
            this.context.onConfirmEvent(recipe,equipment);
        }

        #endregion 製作演出
        private void OnLoadLwfArrorPlayer(LWF.Movie movie){

        }

        /// <summary>
        /// 続けて鍛冶屋をするとき、最初は演出を終了することで、Animation再生を終了する
        /// </summary>
        private void CompleteSmithyPopUp(){
            // Finds the animation popup through ViewService by the name "SmithyAnimationPopUp".
            SingletonComponent<ViewService>.Instance.GetView<SmithyAnimationPopUp>("SmithyAnimationPopUp").RemoveWindow();
        }
    }
}
