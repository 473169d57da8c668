/*
 * Renders one mission row: its name, a reward icon, a reward name and one of three status visuals.
 * Awake hides the progress image, the settled image and the achievement button. Setup then shows
 * the progress counts for unattained missions, the settled image for attained and confirmed ones,
 * or the clickable achievement button for attained but unconfirmed ones. The reward name comes
 * from the first nonzero reward field. A click on the achievement button disables it and passes
 * the mission to the handler set through SetEventClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Quavibex.Models;
namespace Quavibex
{

    /// <summary>
    /// ミッション1つ分のセット.
    /// </summary>
    public class MissionSecretFrame : MonoBehaviour
    {
        /// <summary> ミッション名テキスト. </summary>
        [SerializeField]
        private Text missionNameText = null;

        /// <summary> 進行度表示画像. </summary>
        [SerializeField]
        private Image degreeImage = null;

        /// <summary> 精算済み画像. </summary>
        [SerializeField]
        private Image settledImage = null;

        /// <summary> 達成画像. </summary>
        [SerializeField]
        private Button achievementButton = null;

        /// <summary> 現在の達成数テキスト. </summary>
        [SerializeField]
        private Text keepCountText = null;

        /// <summary> 目標達成数テキスト. </summary>
        [SerializeField]
        private Text needCountText = null;

        /// <summary> アイテムアイコン. </summary>
        [SerializeField]
        private MissionSecretItem itemIcon = null;

        /// <summary> アイテム名テキスト. </summary>
        [SerializeField]
        private Text itemNameText = null;

        /// <summary> スラッシュテキスト. </summary>
        [SerializeField]
        private Text slashText = null;

        /// <summary> ミッション. </summary>
        private Mission m_missionInfo = null;

        /// <summary> 数が0以上の受け取り報酬格納リスト. </summary>
        private long[] m_confirmNumList = null;

        /// <summary> 達成セットを選択したときに呼ばれる処理. </summary>
        private event Action<Mission> m_eventAchievementClick = null;

        /// <summary>
        /// 初期化動作.
        /// </summary>
        private void Awake()
        {
            // Starting with all three hidden lets Setup turn on only the one that matches the
            // mission's state.
            degreeImage.gameObject.SetActive(false);
            settledImage.gameObject.SetActive(false);
            achievementButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// セットアップ.
        /// </summary>
        /// <param name="missionInfo"> ミッション情報. </param>
        public void Setup(Mission missionInfo)
        {
            m_missionInfo = missionInfo;
            missionNameText.text = missionInfo.description;
            itemIcon.SetupInfo(m_missionInfo);
            // A mission not yet attained shows its progress as keepCount over needCount.
            if (true != m_missionInfo.attained)
            {
                degreeImage.gameObject.SetActive(true);
                keepCountText.text = m_missionInfo.keepCount.ToString();
                needCountText.text = m_missionInfo.needCount.ToString();
                // 14 is the default size. The same value is then applied to both counts and the
                // slash, so the three texts always match.
                int fontSize = 14;
                if(10000 <= m_missionInfo.keepCount && 10000 <= m_missionInfo.keepCount)
                {
                    fontSize = 12;
                }
                keepCountText.fontSize = fontSize;
                needCountText.fontSize = fontSize;
                
                slashText.fontSize = fontSize;
            }
            else
            {
                // Attained missions clear the count texts. Confirmed ones show only the settled
                // image, and unconfirmed ones get the clickable button.
                if (m_missionInfo.confirmed)
                {
                    settledImage.gameObject.SetActive(true);
                }
                else
                {
                    achievementButton.gameObject.SetActive(true);
                    // The click subscription is made only in this branch, so only attained,
                    // unconfirmed rows react to clicks.
                    achievementButton
                        .OnClickAsObservable()
                        .Subscribe(_ => {
                            OnClickAchievement();
                        });
                }
                keepCountText.text = string.Empty;
                needCountText.text = string.Empty;
            }

            // These checks follow the same order as the reward array in MissionPrizeView, and the
            // first nonzero field wins. For example, resource1=0 and money=300 shows the money
            // name. If every field is 0, the text keeps its prefab value.
            if(missionInfo.resource1 != 0) {
                itemNameText.text = "白餅";
            }
            else if (missionInfo.resource2 != 0)
            {
                itemNameText.text = "白餅融酒";
            }
            else if (missionInfo.resource3 != 0)
            {
                itemNameText.text = "天青石";
            }
            else if (missionInfo.resource4 != 0)
            {
                itemNameText.text = "犬張子";
            }
            else if (missionInfo.money != 0)
            {
                itemNameText.text = "界貨";
            }
            else if (missionInfo.magic != 0)
            {
                itemNameText.text = "御統珠";
            }
            else if (missionInfo.battleCoin != 0)
            {
                itemNameText.text = "戦貨";
            }
            else if (missionInfo.itemQuantity1 != 0)
            {
                // Item rewards use the names carried on the mission instead of fixed text.
                itemNameText.text = missionInfo.itemName1;
            }
            else if (missionInfo.itemQuantity2 != 0)
            {
                itemNameText.text = missionInfo.itemName2;
            }
        }
        /// <summary>
        /// 達成押下時のイベント処理を追加.
        /// </summary>
        /// <param name="eventClick">押下時イベント.</param>
        public void SetEventClick(Action<Mission> eventClick) {
            // Assignment replaces any earlier handler rather than adding to it.
            m_eventAchievementClick = eventClick;
        }


        /// <summary>
        /// 達成を押したときに呼ばれる.
        /// </summary>
        private void OnClickAchievement()
        {
            if (m_eventAchievementClick != null)
            {
                // Disabling the Button component before calling the handler stops repeat clicks on
                // the same row. With no handler set, the button stays enabled.
                achievementButton.enabled = false;
                m_eventAchievementClick(m_missionInfo);
            }
        }
    }
}
