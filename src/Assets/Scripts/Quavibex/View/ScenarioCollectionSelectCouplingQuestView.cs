/*
 * Lists coupling quests from the context, with one icon per distinct quest_id, each initialized
 * with its record, the context's card and the full quest list. If the context marks isFinished,
 * the main theme restarts on load. The back button returns to ScenarioCollectionView with an empty
 * context.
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
  /// 朗読イベント選択ビュー
  /// </summary>
  public class ScenarioCollectionSelectCouplingQuestView : ViewBase
  {
    /// <summary>
    /// 朗読イベントアイコン
    /// </summary>
    [SerializeField]
    private CouplingQuestIcon couplingQuestIconPrefab;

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

    private Context context;

    /// <summary>
    /// コルーチン開始
    /// </summary>
    /// <param name="viewLoadEvent">メソッドに渡すコンテキスト</param>
    /// <returns>コルーチン</returns>
    public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
    {
      this.context = viewLoadEvent.GetContext<Context>();

      if (this.context.isFinished)
      {
        SingletonComponent<SoundService>.Instance.Play(BgmKeys.MainTheme, string.Empty);
      }

      // Keyed by quest_id, so a quest listed more than once gets a single icon.
      var couplingQuestIconList = new Dictionary<string, CouplingQuestIcon>();

      this.context.couplingQuests.ForEach((JsonObject i) =>
      {
        string couplingQuestId = i["quest_id"].ToString();
        if (couplingQuestIconList.ContainsKey(couplingQuestId))
          return;

        CouplingQuestIcon couplingQuestIcon = UnityEngine.Object.Instantiate(this.couplingQuestIconPrefab);
        this.scrollPager.SetChild(couplingQuestIcon.gameObject);
        couplingQuestIcon.transform.localScale = Vector3.one;
        // Placing each icon first shows the icons in the reverse of the list order.
        couplingQuestIcon.transform.SetAsFirstSibling();

        // 初期化
        couplingQuestIcon.Initialize(i, this.context.card, this.context.couplingQuests);

        // 検索対応のために保持しておく
        couplingQuestIconList.Add(couplingQuestId, couplingQuestIcon);
      });


      this.backButton.OnClickAsObservable().Subscribe(_ => SingletonComponent<ViewService>.Instance.ChangeView(new ScenarioCollectionView.Context()));
      yield break;
    }


    /// <summary>
    /// メソッドに引き渡すコンテキスト
    /// </summary>
    public class Context : ViewContext
    {
      /// <summary>
      /// ScenarioCollectionView does not set this field when it opens this view, so it can be null
      /// on that path.
      /// </summary>
      public JsonObject card;

      /// <summary>
      /// カップリング
      /// </summary>
      public List<JsonObject> couplingQuests;

      /// <summary>
      /// A new Context defaults this to false, which is how ScenarioCollectionView opens this view.
      /// </summary>
      public bool isFinished;

      public Context()
      {
      }
    }
  }
}
