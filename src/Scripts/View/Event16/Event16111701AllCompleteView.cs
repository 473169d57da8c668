/*
 * A final-prize view filled entirely from its Context. It shows the title, description and item
 * icon, plus a fixed notice. Its button closes the view and then runs the optional callback, which
 * lets a caller chain several of these views.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class Event16111701AllCompleteView : ViewBase
    {
        //----------------------------变数----------------------------
        /// <summary> 報酬名 </summary>
        [SerializeField]
        private Text prizeTitle;
     
        /// <summary> 報酬説明文 </summary>
        [SerializeField]
        private Text prizeDescription;
        
        /// <summary> 注意書き </summary>
        [SerializeField]
        private Text alert;

        /// <summary> 報酬アイコン </summary>
        [SerializeField]
        private SwitchableImage prizeIcon;
        
        /// <summary> ボタン </summary>
        [SerializeField]
        private Button completeButton;


        //----------------------------函式----------------------------
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            var context = viewLoadEvent.GetContext<Context>();
            
            // Callers pass literal backslash-n sequences, which become real line breaks here.
            prizeTitle.text = context.prizeTitle.Replace(@"\n", "\n");
            prizeDescription.text = context.prizeDescription.Replace(@"\n", "\n");
            // The icon sprite is loaded from the item icon path derived from iconId.
            prizeIcon.Image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(context.iconId), BundleCacheLevel.MIN);
            alert.text = "※受け取った報酬は道具一覧に送られます";    

            // The view removes itself before the callback runs, so a callback that opens another
            // view shows it with this one gone.
            completeButton.OnClickAsObservable().Subscribe(_ =>
            {
                // 閉じる
                RemoveSelf();
                
                // PageをUPDATE
                if (context.callback != null)
                {
                    context.callback();
                }
            });
            
            yield break;
        }


        //----------------------------类----------------------------
        public class Context : ViewContext
        {
            /// <summary>
            /// Display text and the item id for the icon. callback runs after closing.
            /// </summary>
            public string prizeTitle;
            public string prizeDescription;
            public long iconId;
            public Action callback;
        }
    }
}
