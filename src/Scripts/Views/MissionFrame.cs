/*
 * Builds one mission row: kind icon, description, a prize entry for each positive reward amount,
 * the progress or achievement state, and a type sprite. Rewards are packed into a nine-slot array
 * whose index picks the icon. Indexes 0 to 6 are the fixed resources, money, magic and battle
 * coin, passed to MissionPrizeSet.SetPrize by index; 7 and 8 are the two items, shown by their
 * icon ids. Unattained missions show keep/need counts, attained but unconfirmed ones show a button
 * that passes the Mission to the SetEventClick handler, and confirmed ones show the settled image.
 * Awake hides all three state objects, so Setup reveals at most one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Models;

#pragma warning disable 0649

namespace Quavibex
{
    public class MissionFrame : MonoBehaviour
    {
        /// <summary>ミッション種別アイコン</summary>
        [SerializeField]
        private MissionKindIcon missionIcon;

        /// <summary>ミッション名テキスト部</summary>
        [SerializeField]
        private Text missionNameText;

        /// <summary>報酬設定表示親オブジェクト</summary>
        [SerializeField]
        private GameObject prizeGrid;

        /// <summary>報酬設定表示オブジェクト</summary>
        [SerializeField]
        private GameObject prizeSetPrefab;

        /// <summary>達成度表示オブジェクト</summary>
        [SerializeField]
        private Image degreeImage;

        /// <summary>達成済表示オブジェクト</summary>
        [SerializeField]
        private Image settledImage;

        /// <summary>ミッション達成アイコン</summary>
        [SerializeField]
        private Button achievementButton;

        /// <summary>現状達成回数</summary>
        [SerializeField]
        private Text keepCountText;

        /// <summary>最終達成回数</summary>
        [SerializeField]
        private Text needCountText;

        /// <summary>区切り線オブジェクト</summary>
        [SerializeField]
        private Text slashText;

        /// <summary>ミッションタイプアイコン</summary>
        [SerializeField]
        private Image typeImage;

        /// <summary>デイリーアイコン</summary>
        [SerializeField]
        private Sprite spriteDaily;

        /// <summary>特別アイコン</summary>
        [SerializeField]
        private Sprite spriteSpecial;

        /// <summary>秘密アイコン</summary>
        [SerializeField]
        private Sprite spriteSecret;

        /// <summary>
        /// Kept so the click handler can pass this Mission on.
        /// </summary>
        private Mission m_missionInfo;

        /// <summary>
        /// The order must match the SetPrize switch in MissionPrizeSet and the index 7 and 8 checks
        /// below.
        /// </summary>
        private long[] m_confirmNumList;

        private event Action<Mission> m_eventAchievementClick;

        void Awake()
        {
            degreeImage.gameObject.SetActive(false);
            settledImage.gameObject.SetActive(false);
            achievementButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// アイコン取得処理
        /// </summary>
        /// <param name="missionInfo">ミッション情報</param>
        public void Setup(Mission missionInfo)
        {
            this.m_missionInfo = missionInfo;

            // ミッション種別ID取得
            this.missionIcon.Setup((int)this.m_missionInfo.categoryType);
            this.missionNameText.text = this.m_missionInfo.description;

            this.m_confirmNumList = new long[] {
                this.m_missionInfo.resource1,
                this.m_missionInfo.resource2,
                this.m_missionInfo.resource3,
                this.m_missionInfo.resource4,
                this.m_missionInfo.money,
                this.m_missionInfo.magic,
                this.m_missionInfo.battleCoin,
                this.m_missionInfo.itemQuantity1,
                this.m_missionInfo.itemQuantity2
            };

            for (int i = 0; i < this.m_confirmNumList.Length; i++)
            {
                // Only positive amounts get an entry; zero or negative ones are skipped, so money
                // 0 and magic 3 produce one entry, at index 5.
                if (0 < this.m_confirmNumList[i])
                {
                    var prizeObj = Instantiate(this.prizeSetPrefab);
                    // SetParent with false keeps the prefab's local position, rotation and scale
                    // under the grid instead of preserving its world transform.
                    prizeObj.transform.SetParent(this.prizeGrid.transform, false);

                    var prizeSet = prizeObj.GetComponent<MissionPrizeSet>();
                    if (7 == i)
                    {
                        // アイテム１
                        prizeSet.SetItemPrize(this.m_missionInfo.itemIconId1, this.m_confirmNumList[i]);
                    }
                    else if (8 == i)
                    {
                        // アイテム２
                        prizeSet.SetItemPrize(this.m_missionInfo.itemIconId2, this.m_confirmNumList[i]);
                    }
                    else
                    {
                        prizeSet.SetPrize(i, this.m_confirmNumList[i]);
                    }
                    // Prize text is set to white after the icon and amount are set.
                    prizeSet.SetTextColor(Color.white);
                }
            }

            if (!this.m_missionInfo.attained)
            {
                this.degreeImage.gameObject.SetActive(true);
                this.keepCountText.text = this.m_missionInfo.keepCount.ToString();
                this.needCountText.text = this.m_missionInfo.needCount.ToString();
                // 桁溢れ対応
                int fontSize = 14;
                if (10000 <= this.m_missionInfo.keepCount && 10000 <= this.m_missionInfo.keepCount)
                {
                    fontSize = 12;
                }
                // Size 14 by default and 12 in the large-count case; all three texts get the same
                // size.
                this.keepCountText.fontSize = fontSize;
                this.needCountText.fontSize = fontSize;
                this.slashText.fontSize = fontSize;
            }
            else
            {
                if (!this.m_missionInfo.confirmed)
                {
                    this.achievementButton.gameObject.SetActive(true);
                    // Subscribed only in the unconfirmed branch, so unattained and confirmed rows
                    // have no click path.
                    this.achievementButton.OnClickAsObservable().Subscribe(_ =>
                    {
                        this.OnClickAchievement();
                    });
                }
                else
                {
                    this.settledImage.gameObject.SetActive(true);
                }
                this.keepCountText.text = string.Empty;
                this.needCountText.text = string.Empty;
            }

            // Types other than 1, 2 or 3 leave the type image's sprite as it was.
            switch (this.m_missionInfo.missionType)
            {
                case 1:
                    // デイリー
                    this.typeImage.sprite = spriteDaily;
                    break;
                case 2:
                    // 特別
                    this.typeImage.sprite = spriteSpecial;
                    break;
                case 3:
                    // 秘密
                    this.typeImage.sprite = spriteSecret;
                    break;
            }
        }

        /// <summary>
        /// 達成確認ボタンをクリック不可にする。
        /// </summary>
        public void SetButtonNoEnabled()
        {
            // Disables only the Button component; its object stays visible.
            this.achievementButton.enabled = false;
        }

        /// <summary>
        /// クリックイベント渡し
        /// </summary>
        public void SetEventClick(Action<Mission> eventClick)
        {
            this.m_eventAchievementClick = eventClick;
        }

        /// <summary>
        /// クリック処理
        /// </summary>
        private void OnClickAchievement()
        {
            if (null != this.m_eventAchievementClick)
            {
                // Disabled before the handler runs so further taps on this row do nothing; with no
                // handler set, the button stays enabled and the tap is ignored.
                this.achievementButton.enabled = false;
                this.m_eventAchievementClick(this.m_missionInfo);
            }
        }
    }
}
