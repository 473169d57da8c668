/*
 * Lists the stories of one chapter, with one StoryIcon per entry in context.stories showing its
 * quest id and name. Before that, the description is set from the chapter's ordinal label and
 * name. The whole context is handed to each icon, so a selection carries the part and chapter
 * lists onward. The back button rebuilds the chapter view's context from the part id and lists
 * kept here.
 */
namespace Quavibex
{
  using System;
  using System.Collections;
  using System.Collections.Generic;

  using UnityEngine;
  using Text = UnityEngine.UI.Text;
  using Button = UnityEngine.UI.Button;

  using UniRx;

  /// <summary>
  /// 本編回想話選択ビュー
  /// </summary>
  public class ScenarioCollectionSelectStoryView : ViewBase
  {
    /// <summary>
    /// 説明欄
    /// </summary>
    [SerializeField]
    private Text description;

    /// <summary>
    /// 話アイコンプレハブ
    /// </summary>
    [SerializeField]
    private StoryIcon storyIconPrefab;

    /// <summary>
    /// スクロールページャー
    /// </summary>
    [SerializeField]
    private ScrollScenarioPager scrollPager;

    /// <summary>
    /// 戻るボタン
    /// </summary>
    [SerializeField]
    private Button backButton;

    /// <summary>
    /// Indexed by chapterId minus one; a chapterId of "05" parses to 5 and selects the fifth label,
    /// so the id must lie between 1 and 15.
    /// </summary>
    private string[] chapterNumText =
    {
      "一章",
      "二章",
      "三章",
      "四章",
      "五章",
      "六章",
      "七章",
      "八章",
      "九章",
      "十章",
      "十一章",
      "十二章",
      "十三章",
      "十四章",
      "十五章",
    };

    /// <summary>
    /// コルーチン開始
    /// </summary>
    /// <param name="viewLoadEvent">メソッドに渡すコンテキスト</param>
    /// <returns>コルーチン</returns>
    public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
    {
      Context context = viewLoadEvent.GetContext<Context>();

      // isFinished can only be set through the full constructor; when it is true, the main theme
      // restarts on load.
      if (context.isFinished)
      {
        SingletonComponent<SoundService>.Instance.Play(BgmKeys.MainTheme, string.Empty);
      }

      this.description.text = string.Format("{0} 「{1}」\nもう一度見たい本編の話を選択してください", this.chapterNumText[int.Parse(context.chapterId) - 1], context.chapterName);
      context.stories.ForEach((JsonObject i)=>
      {
        // Unlike the chapter view, stories are not deduplicated, so every entry gets an icon.
        StoryIcon storyIcon = UnityEngine.Object.Instantiate(storyIconPrefab);
        this.scrollPager.SetChild(storyIcon.gameObject);
        storyIcon.transform.localScale = Vector3.one;
        // Each icon is inserted first, so the last story in the list comes first in the pager.
        storyIcon.transform.SetAsFirstSibling();

        storyIcon.Initialize(context, i["quest_id"].ToString(), i["quest_name"].ToString());
      });


      this.backButton.OnClickAsObservable().Subscribe(
        _ => SingletonComponent<ViewService>.Instance.ChangeView(
          new ScenarioCollectionSelectChapterView.Context(context.parts, context.partId, context.chapters)));
      yield break;
    }


    /// <summary>
    /// メソッドに引き渡すコンテキスト
    /// </summary>
    public class Context : ViewContext
    {
      /// <summary>
      /// 部
      /// </summary>
      public readonly List<JsonObject> parts;

      /// <summary>
      /// 部id
      /// </summary>
      public readonly string partId;

      /// <summary>
      /// 章
      /// </summary>
      public readonly List<JsonObject> chapters;

      /// <summary>
      /// 章id
      /// </summary>
      public readonly string chapterId;

      /// <summary>
      /// 章名
      /// </summary>
      public readonly string chapterName;

      /// <summary>
      /// 話一覧
      /// </summary>
      public readonly List<JsonObject> stories;

      /// <summary>
      /// This field is readonly like the others, so it is fixed once the context is built.
      /// </summary>
      public readonly bool isFinished;

      public Context()
      {
      }

      public Context(List<JsonObject> parts, string partId, List<JsonObject> chapters, string chapterId, string chapterName, List<JsonObject> stories, bool isFinished)
      {
        this.parts      = parts;
        this.partId     = partId;
        this.chapters   = chapters;
        this.chapterId  = chapterId;
        this.chapterName= chapterName;
        this.stories    = stories;
        this.isFinished = isFinished;
      }
    }
  }
}
