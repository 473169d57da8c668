/*
 * The chapter selection screen for one part. setup sets the title from the part and creates one
 * FestivalChapterButton per chapter inside the scroll pager. It then pages to the chapter whose id
 * matches the optional chapterId, or to the first chapter. Chapter clicks and the return button
 * are forwarded to the owner through onClickEvent and onClickReturnEvent.
 */
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using System.Collections.Generic;

namespace Quavibex
{
    /// <summary>
    /// クエストのチャプター選択画面
    /// </summary>
    public class FestivalChapterWindow : MonoBehaviour
	{
        //-------------------------------------------------
        // EDITOR VALUE
        //-------------------------------------------------
        /// <summary>
        /// タイトルテキスト
        /// </summary>
        [SerializeField]
        private Text titleMainText;

        /// <summary>
        /// 戻るボタン
        /// </summary>
        [SerializeField]
        private Button returnButton;

        /// <summary>
        /// チャプターボタンのプレハブ
        /// </summary>
        [SerializeField]
        private FestivalChapterButton chaterButtonPrefab;

        /// <summary>
        /// スクロールページャー
        /// </summary>
        [SerializeField]
        private ScrollQuestPager scrollPager;

        //-------------------------------------------------
        // FIELD
        //-------------------------------------------------
        /// <summary>
        /// クリックイベント
        /// </summary>
        public event Action<QuestChapter> onClickEvent;

        /// <summary>
        /// 戻るイベント
        /// </summary>
        public event Action onClickReturnEvent;

        /// <summary>
        /// 章リスト
        /// </summary>
        private List<QuestChapter> chapterList;

        /// <summary>
        /// 部情報
        /// </summary>
        private QuestPart part;

        /// <summary>
        /// ボタン
        /// </summary>
        private GameObject m_baseButton;

        /// <summary>
        /// 選択章のインデックス
        /// </summary>
        private int selectChapterIndex;

        //-------------------------------------------------
        // MONOBEHAVIOR
        //-------------------------------------------------
        /// <summary>
        /// 初期化
        /// </summary>
        private void Awake()
        {
            // -1 until setup runs; setup resets it to 0.
            this.selectChapterIndex = -1;

            // The return button is subscribed once in Awake.
            returnButton.OnClickAsObservable().Subscribe(_ => OnClickReturnButton());
        }

        //-------------------------------------------------
        // METHOD
        //-------------------------------------------------
        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="part"></param>
        /// <param name="info"></param>
        /// <param name="chapterId"></param>
        public void setup(QuestPart part, List<QuestChapter> info, string chapterId = null)
        {
            this.part = part;
            this.chapterList = info;

            // Defaults to the first page when chapterId is null or matches no chapter.
            this.selectChapterIndex = 0;

            // If part is null, the title keeps its previous text.
            if (this.part != null)
            {
                this.titleMainText.text = this.part.partName;
            }

            // Buttons are appended to the pager; nothing in this method clears earlier ones.
            for (int i = 0; i < chapterList.Count; i++)
            {
                FestivalChapterButton button = Instantiate(this.chaterButtonPrefab);

                this.scrollPager.SetChild(button.gameObject);

                // The handler is attached before the button's setup, so the button never has a
                // null onClickEvent when clicked.
                button.onClickEvent += this.OnClickChapterButton;
                button.setup(this.chapterList[i], i);

                // 章の指定があれば章を合わせる
                if (chapterList[i].chapterId.ToString() == chapterId)
                {
                    // If several chapters match, the last one wins. Matching is on exact text, so
                    // "7" does not match "07".
                    this.selectChapterIndex = i;
                }
            }

            // Pages to the chosen chapter, index 0 when there was no match.
            this.scrollPager.SetIndex(this.selectChapterIndex);
        }

        //-------------------------------------------------
        // EVENT CALLBACK
        //-------------------------------------------------
        /// <summary>
        /// 章の選択
        /// </summary>
        /// <param name="section"></param>
        private void OnClickChapterButton(QuestChapter section)
        {
            // Forwards the chapter without a null check, so the owner must subscribe before any
            // click.
            this.onClickEvent(section);
        }

        /// <summary>
        /// 戻るボタンの処理
        /// </summary>
        private void OnClickReturnButton()
        {
            // Raised without a null check, so a return handler must be attached.
            this.onClickReturnEvent();
        }
    }
}
