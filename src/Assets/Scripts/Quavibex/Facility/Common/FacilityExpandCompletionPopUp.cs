/*
 * Shows the result of a facility capacity expansion for either cards or decks. OnViewDidLoad reads
 * the Context, wires the close button and runs Setup. Setup picks the title sprite and label by
 * ExpandType and works out the before value from the user's current maximum. A close click removes
 * the view and then calls the optional onCloseEvent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Collections.Generic;

namespace Quavibex
{
    /// <summary>
    /// 施設拡張完了確認画面
    /// </summary>
    public class FacilityExpandCompletionPopUp : ViewBase
    {
        /// <summary>
        /// 拡張画面タイプ
        /// </summary>
        public enum ExpandType
        {
            Deck,
            Card,
        }

        [SerializeField]
        private Image titleImage;
        [SerializeField]
        private Text expandTitleText;
        [SerializeField]
        private Text beforeCapacityText;
        [SerializeField]
        private Text afterCapacityText;
        [SerializeField]
        private Sprite deckTitleImage;
        [SerializeField]
        private Sprite cardTitleImage;


        [SerializeField]
        private UILWFPlayer arrowLwf;
        [SerializeField]
        private Button closeButton;

        /// <summary>
        /// Copied from the context at load; Setup switches on it.
        /// </summary>
        private ExpandType             expandType;          //部隊画面か英傑選択画面
        private Context                context;             //mvcコンテキスト


        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();
            expandType = context.expandType;

            closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());

            Setup();

            yield break;
        }

        //セットアップ
        void Setup()
        {
            arrowLwf.Load(OnLoadLwfArrorPlayer);

            //ビューデータ取得
            Quavibex.Models.UserStatus status = SingletonComponent<UserService>.Instance.status;

            // A value outside Card and Deck leaves the texts as authored in the scene.
            switch ( expandType )
            {
                //カード拡張
                case ExpandType.Card:
                    titleImage.sprite = cardTitleImage;
                    // SetNativeSize resizes the image to each title sprite's own pixel size, so
                    // the two titles may differ in size.
                    titleImage.SetNativeSize();
                    expandTitleText.text = "英傑枠";
                    // UserStatus is expected to hold the already expanded maximum, so the previous
                    // value is recovered by subtracting updateCapacity; example: a maxCardCount of
                    // 120 and an updateCapacity of 10 give "110" before and "120(+10)" after, with
                    // the increase in rich-text colour.
                    beforeCapacityText.text = (status.maxCardCount - context.updateCapacity).ToString();
                    afterCapacityText.text = string.Format("{0}(<color=#6C47FFFF>+{1}</color>)",status.maxCardCount.ToString() , context.updateCapacity.ToString());
                    break;

                //デッキ拡張
                case ExpandType.Deck:
                    titleImage.sprite = deckTitleImage;
                    titleImage.SetNativeSize();
                    expandTitleText.text = "部隊枠";
                    beforeCapacityText.text = (status.deckMax - context.updateCapacity).ToString();
                    afterCapacityText.text = string.Format("{0}(<color=#6C47FFFF>+{1}</color>)" , status.deckMax.ToString() , context.updateCapacity.ToString());
                    break;
            }
        }

        //×ボタン押下
        void OnCloseClick()
        {
            RemoveSelf();

            if ( context.onCloseEvent == null )
                return;
            context.onCloseEvent();
        }

        /// <summary>
        /// 矢印のLWFプレイヤー
        /// </summary>
        /// <param name="movie"></param>
        void OnLoadLwfArrorPlayer( LWF.Movie movie )
        {
        }

        public delegate void OnCloseEvent();

        /// コンテキスト
        public class Context : ViewContext
        {
            //閉じるイベント
            public OnCloseEvent onCloseEvent=null;
            //施設情報
            public Quavibex.Models.FacilityBuilding data = null;
            //拡張画面
            public ExpandType expandType;
            //拡張数
            public int updateCapacity;
        }
    }
}
