/*
 * Shows one quest chapter as a clickable button. `setup` stores the chapter, loads its icon
 * sprite, and adds a status badge under `statusObject`. Clicks go to `onClickEvent` subscribers
 * with the stored chapter, so `setup` has to run before the first click. Pointer enter and exit
 * toggle `selectObject` as a hover highlight.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
public class ChapterButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Button                  button                              = null;
    [SerializeField]
    private GameObject              statusObject                        = null;
    [SerializeField]
    private BadgeLwf                statusPrefab                        = null;
    [SerializeField]
    private GameObject              selectObject                        = null;
    
    public event Action<QuestChapter> onClickEvent;

    /// <summary>
    /// Records whether the hover highlight is showing, so that repeated enter or exit events each
    /// change `selectObject` only once per transition.
    /// </summary>
    bool isOverButton;

    private static class Constants
    {
        public const int STATUS_TYPE_CLEAR = 0;
        public const int STATUS_TYPE_PLAYING = 1;
        public const int STATUS_TYPE_NEW = 2;
        public const int TYPE_NO_OPEN_QUEST = 1;
    }
    
    private QuestChapter          info;

    private void Start()
    {
        isOverButton = false;
        // Every button click goes through `OnClick`, which passes the chapter stored by `setup` to
        // `onClickEvent`.
        button.OnClickAsObservable().Subscribe(_ =>
            {
                OnClick();
            });
    }

    public void setup(QuestChapter info,int index)
    {
        this.info = info;
        // `chapterId` is a string that is parsed to an int for the icon path. A non-numeric id
        // throws `FormatException` here, before any badge is built.
        button.image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetChapterButtonIconPath(int.Parse(this.info.chapterId)), BundleCacheLevel.MIN);

        //アニメーション表示
        if (this.info.isNew)
        {
            statusObject.gameObject.SetActive(true);
            BadgeLwf badge = Instantiate<BadgeLwf>(statusPrefab);
            // Passing false keeps the badge's local layout, so it sits relative to `statusObject`
            // instead of keeping its world position.
            badge.transform.SetParent(statusObject.transform, false);
            badge.ChangeAnimation("new");
        }
        else
        {
            // Rank 0 (`STATUS_TYPE_CLEAR`) hides the status area, 1 shows "success" and 2 shows
            // "great". Any other rank leaves `statusObject` as it already was.
            switch (this.info.rank)
            {
                case Constants.STATUS_TYPE_CLEAR:
                    statusObject.gameObject.SetActive(false);
                    break;
                case 1:
                    statusObject.gameObject.SetActive(true);
                    BadgeLwf badgeType1 = Instantiate<BadgeLwf>(statusPrefab);
                    badgeType1.transform.SetParent(statusObject.transform, false);
                    badgeType1.ChangeAnimation("success");
                    break;
                case 2:
                    statusObject.gameObject.SetActive(true);
                    BadgeLwf badgeType2 = Instantiate<BadgeLwf>(statusPrefab);
                    badgeType2.transform.SetParent(statusObject.transform, false);
                    badgeType2.ChangeAnimation("great");
                    break;
                default:
                    break;
            }
        }
    }

    private void OnClick()
    {
        onClickEvent(info);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (isOverButton)
        {
            return;
        }
        // The early return above guarantees this only runs when the pointer was outside.
        selectObject.SetActive(true);
        isOverButton = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!isOverButton)
        {
            return;
        }
        // Mirrors `OnPointerEnter`: only hides the highlight when it was shown.
        selectObject.SetActive(false);
        isOverButton = false;
    }

}
}
