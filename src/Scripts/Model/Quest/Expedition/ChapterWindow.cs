/*
 * Builds the chapter list for one quest part. `setup` fills the title from the part and creates
 * one `ChapterButton` per chapter inside the scroll pager. It routes each button's click to this
 * window's `onClickEvent` and scrolls the pager to the chapter whose id matches `chapterId`. The
 * return button raises `onClickReturnEvent`.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
public class ChapterWindow : MonoBehaviour
{
    [SerializeField]
    private Text                            titleMainText                       = null;
    [SerializeField]
    private Text                            titleSubText                        = null;
    [SerializeField]
    private Button                          returnButton                        = null;
    [SerializeField]
    private ChapterButton                   chaterButtonPrefab                  = null;
    [SerializeField]
    private ScrollQuestPager                scrollPager                         = null;

    private List<QuestChapter>              chapterList;
    private QuestPart                       part;
    private GameObject m_baseButton;
    /// <summary>
    /// Index the pager scrolls to. It is -1 until `setup` runs, then defaults to 0.
    /// </summary>
    private int selectChapterIndex;

    public event Action<QuestChapter>       onClickEvent;
    public event Action                     onClickReturnEvent;

    void Awake()
    {
        selectChapterIndex = -1;
        returnButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickReturnButton();
            });
    }

    public void setup(QuestPart part, List<QuestChapter> info, string chapterId = null)
    {
        this.part = part;
        chapterList = info;
        // Falls back to the first chapter when `chapterId` is null or matches no chapter.
        selectChapterIndex = 0;

        // With a null part, the title texts keep their previous contents.
        if (this.part != null)
        {
            // `partId` is parsed to an int, converted by `QuestView.GetKanjiNumber`, and inserted
            // into the "第{0}部" title pattern.
            string kanji = QuestView.GetKanjiNumber(int.Parse(this.part.partId));
            titleMainText.text = string.Format("第{0}部",kanji);
            titleSubText.text = this.part.partName;
        }

        for (int k = 0; k < chapterList.Count; k++)
        {
            ChapterButton button = Instantiate(chaterButtonPrefab);
            // The button is placed in the pager before `setup` runs, so the pager order follows
            // the list order.
            scrollPager.SetChild(button.gameObject);

            // Subscribing before `setup` means every chapter button relays its clicks through
            // `OnClickChapterButton` to this window's listeners.
            button.onClickEvent += OnClickChapterButton;
            button.setup(chapterList[k],k);

            // Ids are compared as strings. If several chapters match, the last one wins, because
            // later matches overwrite `selectChapterIndex`.
            if(chapterList[k].chapterId.ToString() == chapterId)
            {
                selectChapterIndex = k;
            }
        }

        scrollPager.SetIndex(selectChapterIndex);
    }

    private void OnClickChapterButton(QuestChapter section)
    {
        onClickEvent(section);
    }

    private void OnClickReturnButton()
    {
        onClickReturnEvent();
    }
}
}
