/*
 * Lists the chapters of one main-story part. Loading first waits for the QuestTitles asset bundle,
 * then requests the part's titles by partId; the first title's part_name and the part's ordinal
 * label form the description. Chapter entries come from the quest ids in context.chapters, with
 * one icon per distinct chapter id, each given the quests of that chapter. The back button returns
 * to the main view with the parts list.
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
  /// 本編回想章選択ビュー
  /// </summary>
  public class ScenarioCollectionSelectChapterView : ViewBase
  {
    /// <summary>
    /// 説明欄
    /// </summary>
    [SerializeField]
    private Text description;

    /// <summary>
    /// 章アイコンプレハブ
    /// </summary>
    [SerializeField]
    private ChapterIcon chapterIconPrefab;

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
    /// Indexed by partId minus one, so partId must parse to a number from 1 to 15; for example "3"
    /// selects the third label.
    /// </summary>
    private string[] partNumText =
    {
      "第一部",
      "第二部",
      "第三部",
      "第四部",
      "第五部",
      "第六部",
      "第七部",
      "第八部",
      "第九部",
      "第十部",
      "第十一部",
      "第十二部",
      "第十三部",
      "第十四部",
      "第十五部",
    };

    /// <summary>
    /// コルーチン開始
    /// </summary>
    /// <param name="viewLoadEvent">メソッドに渡すコンテキスト</param>
    /// <returns>コルーチン</returns>
    public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
    {
      AssetBundleService aseetService = SingletonComponent<AssetBundleService>.Instance;
      // The unifier is disposed after the wait, and the bundle load finishes before any RPC is
      // made.
      using (var unifier = new CoroutineUnifier(SingletonComponent<AssetBundleService>.Instance))
      {
        unifier.Add(aseetService.LoadAssetBundleAsyncCoroutine("QuestTitles"));
        yield return unifier.Wait();
      }

      Context context = viewLoadEvent.GetContext<Context>();

      var chapterIdList = new List<string>();

      var rpc = SingletonComponent<RpcService>.Instance;
      var responce = rpc.ObtainResponse();
      yield return rpc.CallWait(Quavibex.Commands.ScenarioCollection.GetMainQuestTitle(context.partId), responce);
      if (responce.result.IsPrimitive)
      {
        SingletonComponent<ErrorService>.Instance.ShowError(-1, "一覧の取得に失敗しました");
        yield break;
      }
      var mainQuestInfoList = responce.result.collection;


      // Reads the first title record, so the RPC must return at least one entry for this part.
      this.description.text = string.Format("{0} 「{1}」\nもう一度見たい本編の章を選択してください", this.partNumText[int.Parse(context.partId) - 1], mainQuestInfoList[0]["part_name"]);
      context.chapters.ForEach((JsonObject i)=>
      {
        // Characters 4 and 5 of the quest id form the chapter key; for "12345678" this gives "56".
        var chapterId = i["quest_id"].ToString().Substring(4, 2);
        // chapterIdList removes duplicates, so several quests in one chapter produce a single
        // icon.
        if (chapterIdList.Contains(chapterId))
          return;

        ChapterIcon chapterIcon = UnityEngine.Object.Instantiate(chapterIconPrefab);
        this.scrollPager.SetChild(chapterIcon.gameObject);
        chapterIcon.transform.localScale = Vector3.one;
        // Each new icon is placed first, so the pager shows chapters in the reverse of their order
        // in the list.
        chapterIcon.transform.SetAsFirstSibling();

        // A title record whose part_id and chapter_id both match must exist for every chapter key
        // found in the quests.
        var chapterName = mainQuestInfoList.Find((JsonObject info) => info["part_id"].ToString() == context.partId && info["chapter_id"].ToString() == chapterId)["chapter_name"].ToString();
        // Collects all quests that share this chapter key; the icon receives them as its story
        // list.
        var chapterStoryList = context.chapters.FindAll((JsonObject chapter) => chapter["quest_id"].ToString().Substring(4, 2) == chapterId);
        chapterIcon.Initialize(context, chapterId, chapterName, chapterStoryList);

        chapterIdList.Add(chapterId);
      });


      this.backButton.OnClickAsObservable().Subscribe(_ => SingletonComponent<ViewService>.Instance.ChangeView(new ScenarioCollectionMainView.Context(context.parts)));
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

      public Context()
      {
      }

      public Context(List<JsonObject> parts, string partId, List<JsonObject> chapters)
      {
        this.parts     = parts;
        this.partId    = partId;
        this.chapters  = chapters;
      }
    }
  }
}
