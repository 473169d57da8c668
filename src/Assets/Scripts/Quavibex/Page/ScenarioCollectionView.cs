/*
 * Builds the story recollection menu. On load it registers a sound effect, fetches all quest
 * records in one RPC, and splits the records by quest_id into four groups. Each group is bound to
 * one button that opens its own view with that group. A button whose group is empty is disabled
 * and greyed out but is still subscribed. The back button returns to CollectionView, a pending
 * recollection tutorial is started once loading ends, and OnViewDidAdd starts the main theme.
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
  using Quavibex.Models;

  /// <summary>
  /// 物語回想ビュー
  /// </summary>
  public class ScenarioCollectionView : ViewBase
  {
    /// <summary>
    /// 本編ボタン
    /// </summary>
    [SerializeField]
    private Button mainQuestButton;

    /// <summary>
    /// カードクエストボタン
    /// </summary>
    [SerializeField]
    private Button cardQuestButton;

    [SerializeField]
    private Button couplingQuestButton;

    /// <summary>
    /// お祭りページボタン
    /// </summary>
    [SerializeField]
    private Button festivalQuestButton;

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
      var soundService = SingletonComponent<SoundService>.Instance;
      // The same key is played by ScenarioCollectionTab.ChangeVisual.
      soundService.AddLoadSe(new[] { "_10670001" });

      // ●本編
      // 本編の物語回想一覧を取得
      var rpc = SingletonComponent<RpcService>.Instance;
      var responce = rpc.ObtainResponse();

      yield return rpc.CallWait(Quavibex.Commands.ScenarioCollection.GetQuestRecords(), responce);

      // On failure the error is shown and the coroutine stops before any button, including back,
      // is subscribed.
      if (responce.result.IsPrimitive)
      {
        SingletonComponent<ErrorService>.Instance.ShowError(-1, "一覧の取得に失敗しました");
        yield break;
      }

      var questRecords = responce.result.collection;

      // 物語回想一覧
      var parts = questRecords.FindAll(i => i["quest_id"].ToString().Substring(0, 1) == "1" && i["quest_id"].ToString().Length <= 8);
      // 物語回想ボタンアクティブ制御
      if (parts.Count == 0)
      {
        this.mainQuestButton.interactable = false;
        this.mainQuestButton.image.color = new Color(0.5f, 0.5f, 0.5f);
      }
      this.mainQuestButton.OnClickAsObservable().Subscribe(_ =>
      {
        var param = new ScenarioCollectionMainView.Context(parts);
        SingletonComponent<ViewService>.Instance.ChangeView(param);
      });


      // ●カード
      // 物語回想一覧
      var cardQuests = questRecords.FindAll(i => i["quest_id"].ToString().Substring(0, 1) == "4" && i["quest_id"].ToString().Length <= 8);
      //物語回想ボタンアクティブ制御
      if (cardQuests.Count == 0)
      {
        this.cardQuestButton.interactable = false;
        this.cardQuestButton.image.color = new Color(0.5f, 0.5f, 0.5f);
      }
      this.cardQuestButton.OnClickAsObservable().Subscribe(_ =>
      {
        SingletonComponent<ViewService>.Instance.ChangeView(new ScenarioCollectionCardQuestView.Context(cardQuests));
      });


      // ●カップリング
      var couplingQuests = questRecords.FindAll(i => 8 < i["quest_id"].ToString().Length);
      if (couplingQuests.Count == 0)
      {
        this.couplingQuestButton.interactable = false;
        this.couplingQuestButton.image.color = new Color(0.5f, 0.5f, 0.5f);
      }
      this.couplingQuestButton.OnClickAsObservable().Subscribe(_ =>
      {
        var param = new ScenarioCollectionSelectCouplingQuestView.Context();
        param.couplingQuests = couplingQuests;
        SingletonComponent<ViewService>.Instance.ChangeView(param);
      });


      // ●お祭り
      var festivalParts = questRecords.FindAll(i => i["quest_id"].ToString().Substring(0, 1) == "3" && i["quest_id"].ToString().Substring(0, 2) != "30" && i["quest_id"].ToString().Substring(0, 2) != "39");
      if (festivalParts.Count == 0)
      {
        this.festivalQuestButton.interactable = false;
        this.festivalQuestButton.image.color = new Color(0.5f, 0.5f, 0.5f);
      }
      this.festivalQuestButton.OnClickAsObservable().Subscribe(_ =>
      {
        SingletonComponent<ViewService>.Instance.ChangeView(new FestivalQuestView.Context(festivalParts));
      });


      // 戻る
      this.backButton.OnClickAsObservable().Subscribe(_ => SingletonComponent<ViewService>.Instance.ChangeView(new CollectionView.Context()));

      Initialization();
    }

    public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
    {
      SingletonComponent<SoundService>.Instance.Play(BgmKeys.MainTheme, string.Empty);
    }

    private void Initialization()
    {
      // Runs only when the tutorial service reports it has not already run; each of the user's
      // tutorial ids that equals the recollection tutorial id starts that tutorial.
      if(!SingletonComponent<TutorialService>.Instance.already)
      {
        SingletonComponent<UserService>.Instance.status.tutorialIds.ForEach(i =>
        {
          if (i.tutorialId == Quavibex.Tutorial.ModalTutorial.Constants.IdTutorialRecollection)
            SingletonComponent<TutorialService>.Instance.TutorialStart(i.tutorialId);
        });
      }
    }


    /// <summary>
    /// メソッドに引き渡すコンテキスト
    /// </summary>
    public class Context : ViewContext
    {
      /// <summary>
      /// The coupling view's back button creates this context with no fields set.
      /// </summary>
      public string scenarioId;
      public List<JsonObject> questRecords;
      
      public Context()
      {

      }
    }
  }
}
