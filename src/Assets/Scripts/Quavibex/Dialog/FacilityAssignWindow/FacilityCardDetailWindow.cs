/*
 * Shows one Card's name, level, soul and combat stats in text fields, or hides itself when given
 * null. SetPosition places the window relative to its parent.
 */
using UnityEngine;
using UnityEngine.UI;

using Quavibex.Models;

namespace Quavibex
{
    /// <summary>
    /// 施設割りアサインウインドウでのカード詳細の情報を表示するクラス
    /// </summary>
    public class FacilityCardDetailWindow : MonoBehaviour
    {
        #region const

        #endregion const

        #region define

        [SerializeField]
        private Text nameText;

        [SerializeField]
        private Text soulText;

        [SerializeField]
        private Text levelText;

        [SerializeField]
        private Text hpText;

        [SerializeField]
        private Text atackText;

        [SerializeField]
        private Text matackText;

        [SerializeField]
        private Text defenseText;

        [SerializeField]
        private Text mdefenseText;

        [SerializeField]
        private Text criticalText;

        [SerializeField]
        private Text evasionText;

        //表示するカードの情報
        Card info;

        #endregion define

        /**
         * カード詳細を表示
         */
        public void Setup( Card info )
        {

            // info is stored before the null check so that setParam reads the same card.
            this.info = info;

            //詳細データがなければ非表示
            if( this.info == null )
            {
                gameObject.SetActive( false );

            }
            else
            {

                gameObject.SetActive( true );

                // setParam reads info without a null check, so it runs only on this non-null
                // branch.
                setParam();
            }
        }

        /// <summary>
        /// Writes each stat as text. For example, level 12 becomes "Lv.12", soul 3 of 5 becomes "魂
        /// 3/5", and a critical value of 15 becomes "15%". HP shows maxHp rather than a current
        /// value.
        /// </summary>
        private void setParam()
        {

            //名前
            nameText.text = info.cardName;

            //レベル
            levelText.text = string.Format( "Lv.{0}", info.level.ToString() );

            //魂
            soulText.text = string.Format( "魂 {0}/{1}", info.soul.ToString(), info.maxSoul.ToString() );

            //HP
            hpText.text = info.maxHp.ToString();

            //攻撃
            atackText.text = info.attack.ToString();

            //魔法攻撃
            matackText.text = info.mattack.ToString();

            //防御
            defenseText.text = info.defense.ToString();

            //魔法防御
            mdefenseText.text = info.mdefense.ToString();

            //会心
            criticalText.text = string.Format( "{0}%", info.critical.ToString() );

            //回避
            evasionText.text = string.Format( "{0}%", info.evasion.ToString() );
        }

        /// <summary>
        /// Sets localPosition, so the coordinates are relative to the parent transform.
        /// </summary>
        public void SetPosition( Vector3 vec3 )
        {
            transform.localPosition = vec3;
        }

    }
}
