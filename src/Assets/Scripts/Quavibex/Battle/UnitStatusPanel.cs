/*
 * Fills one unit's status panel from its model: the HP slider, the soul counter for units without
 * isLeft, the buff, debuff and state icons, and the card icon. Reset and SetVisible toggle only
 * the image and gauge objects.
 */
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex.Battle
{
    /// <summary>
    /// 立ち絵前面にあるステータスパネル
    /// </summary>
    public class UnitStatusPanel : MonoBehaviour
    {
        /// <summary>
        /// カスタム定数クラス
        /// </summary>
        public class Constants
        {
            /// <summary>魂表示のテキスト</summary>
            public const string SoulTextFormat = "魂 {0:D2}/{1:D2}";
        }

        /// <summary>
        /// パネル画像部品
        /// </summary>
        [SerializeField]
        Image image = null;
        /// <summary>ゲージのルート</summary>
        [SerializeField]
        GameObject gauge = null;
        /// <summary>HPゲージ</summary>
        [SerializeField]
        Slider slider = null;
        /// <summary>魂数値</summary>
        [SerializeField]
        Text soulText = null;
        /// <summary>グラフ状表示</summary>
        [SerializeField]
        StatesIndicator stateIndicator = null;


        /// <summary>
        /// パネルをリセット
        /// </summary>
        public void Reset()
        {
            // Unity also calls a MonoBehaviour method named Reset in the editor when the component
            // is added or reset.
            SetVisible(false);
        }

        /// <summary>
        /// 表示と状態の更新
        /// </summary>
        public void UpdateState(Unit model)
        {
            // Life is shown as a ratio, so 30 of 120 gives a slider value of 0.25.
            SetVisible(true);

            // 状態を反映
            slider.value = (float)model.nowLife / (float)model.maxLife;
            // Units with isLeft set hide the soul counter entirely.
            if(model.isLeft)
            {
                soulText.gameObject.SetActive(false);
            }
            else
            {
                soulText.gameObject.SetActive(true);
                // D2 pads each number to two digits, so 3 of 10 prints as 03/10.
                soulText.text = string.Format(Constants.SoulTextFormat,
                    model.nowSoul,
                    model.maxSoul);
            }

            // バフ・デバフ・状態異常をアイコンにして表示
            stateIndicator.ResetStates(model.buffs, model.debuffs, model.badStates);

            // カードアイコンの更新
            image.sprite = AssetBundleService.Instance.LoadAsset<UnityEngine.Sprite>(ImageHelper.GetCardIconSPath(model.cardId), BundleCacheLevel.MIN, false);
        }

        /// <summary>
        /// 表示・非表示の切り替え
        /// </summary>
        void SetVisible(bool visible)
        {
            image.gameObject.SetActive(visible);
            gauge.gameObject.SetActive(visible);
        }
    }
}
