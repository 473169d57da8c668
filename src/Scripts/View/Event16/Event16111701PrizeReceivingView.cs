/*
 * A popup for one mission prize, filled from a JSON prize object in its Context. It picks an icon
 * texture with a fallback sprite and a notice chosen by prize category. Its button closes the
 * popup and then invokes the callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class Event16111701PrizeReceivingView : ViewBase
    {
        //----------------------------变数----------------------------
        /// <summary> 説明 </summary>
        [SerializeField]
        private Text description;
        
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

            // Unlike the fields below, the literal backslash-n is removed here, not turned into a
            // line break, so the description stays on one line.
            description.text = context.prize["description"].ToString().Replace(@"\n", string.Empty);
            prizeTitle.text = context.prize["prizes"]["title"].ToString().Replace(@"\n", "\n");
            prizeDescription.text = context.prize["prizes"]["description"].ToString().Replace(@"\n", "\n");

            // A non-empty "icon_id" is used as the texture key. Otherwise "prize_category" is
            // used.
            var iconId = !string.IsNullOrEmpty(context.prize["prizes"]["icon_id"])
                             ? context.prize["prizes"]["icon_id"]
                             : context.prize["prizes"]["prize_category"];
            prizeIcon.ChangeTexture(iconId.ToString());

            // If the key matched no texture, the sprite is loaded as an item icon from "icon_id"
            // instead.
            if (prizeIcon.Image.sprite == null)
            {
                prizeIcon.Image.sprite =
                    SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(
                        ImageHelper.GetItemIconPath((long)context.prize["prizes"]["icon_id"]),
                        BundleCacheLevel.MIN);
            }

            // Categories "1" to "4" each get their own notice. Any other value gets the item-list
            // notice.
            switch(context.prize["prizes"]["prize_category"].ToString()) {
                // 1:界貨
                case "1":
                    alert.text = "※受け取った報酬は界貨所持数に加算されます";    
                    break;
                // 2:戦貨
                case "2":
                    alert.text = "※受け取った報酬は戦貨所持数に加算されます";    
                    break;
                // 3:御統珠
                case "3":
                    alert.text = "※受け取った報酬は御統珠所持数に加算されます";    
                    break;
                // 4:卍材
                case "4":
                    alert.text = "※受け取った報酬は卍材所持数に加算されます";    
                    break;
                default:
                    alert.text = "※受け取った報酬は道具一覧に送られます";    
                    break;
            }

            // The callback is invoked without a null check, so the context must always supply one.
            // The mission page passes UpdatePanelMission.
            completeButton.OnClickAsObservable().Subscribe(_ =>
            {
                // 閉じる
                RemoveSelf();
                
                // PageをUPDATE
                context.callback();

            });
            
            yield break;
        }
        

        //----------------------------类----------------------------
        public class Context : ViewContext
        {
            /// <summary>
            /// The "prizes" entry for one mission, with a "description" and a nested "prizes"
            /// object.
            /// </summary>
            public JsonObject prize;
            public Action callback;
        }
    }
}
