/*
 * Runs the card collection screen. On load it fetches class 1 of the card book and, if that
 * succeeds, wires the screen's buttons and shows the Generation1 tab. Eight fixed buttons each
 * open a detail view for the first card of one job id, "101" to "108", and all of them share a
 * list of those eight cards. Tab buttons set the notice text before handing control to their
 * CardCollectionTab, and the close button changes to the collection view. An unfinished tutorial
 * may start at the end of wiring.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using UniRx;
using UniRx.Triggers;

namespace Quavibex
{
  public class CardCollectionView : ViewBase
  {
    [SerializeField] private Text notice;
    [SerializeField] private Button yamatotakeru;
    [SerializeField] private Button syutendouji;
    [SerializeField] private Button momotarou;
    [SerializeField] private Button susanoo;
    [SerializeField] private Button ushiwakamaru;
    [SerializeField] private Button amaterasu;
    [SerializeField] private Button tukuyomi;
    [SerializeField] private Button jiraiya;
    [SerializeField] private CardCollectionTab generation1Tab;
    [SerializeField] private CardCollectionTab generation2Tab;
    [SerializeField] private CardCollectionTab generation3Tab;
    [SerializeField] private CardCollectionTab enemyTab;
    [SerializeField] private Button closeButton;

    #region ・ViewHandlers

    /// <summary>
    /// Carries no data; the view needs nothing from its opener.
    /// </summary>
    public class Context : ViewContext
    {
    }

    public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
    {
      // Registers the tab switch sound before any ChangeVisual call plays it.
      SingletonComponent<SoundService>.Instance.AddLoadSe(new string[] { "_10670001" });

      RpcService rpc = SingletonComponent<RpcService>.Instance;
      RpcService.Response responce = rpc.ObtainResponse();
      // Requests class 1, the same number CardCollectionTab sends for Generation1.
      yield return rpc.CallWait(Quavibex.Commands.CardBook.GetCards(1), responce);

      // On failure the error is shown and the method stops before SubscribeStream, so none of the
      // screen's buttons get handlers.
      if (responce.result.IsPrimitive)
      {
        SingletonComponent<ErrorService>.Instance.ShowError(-1, "英傑情報の取得に失敗しました。");
        yield break;
      }
      SubscribeStream(responce.result.dictionary);

      // Marks Generation1 as the selected tab and shows its body without another request.
      generation1Tab.ChangeVisual();
    }

    /// <summary>
    /// Starts the main theme each time the view is added.
    /// </summary>
    public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
    {
      SingletonComponent<SoundService>.Instance.Play(BgmKeys.MainTheme);
    }

    #endregion

    private void SubscribeStream(JsonDictionary cards)
    {
      // Each of the keys "101" to "108" must hold at least one card. The list keeps that order and
      // is handed unchanged to every detail view opened here.
      JsonCollection list = new JsonCollection(null);
      list.Add(cards["101"][0]);
      list.Add(cards["102"][0]);
      list.Add(cards["103"][0]);
      list.Add(cards["104"][0]);
      list.Add(cards["105"][0]);
      list.Add(cards["106"][0]);
      list.Add(cards["107"][0]);
      list.Add(cards["108"][0]);

      // isGeneration1 is set on these detail contexts, unlike the ones opened from CollectionCard.
      yamatotakeru.OnClickAsObservable().Subscribe(_ =>
        {
          SingletonComponent<ViewService>.Instance.AddView(new CardCollectionDetailView.Context()
          {
            isGeneration1 = true,
            card = (JsonObject)cards["101"][0],
            cards = list,
          });
        });
      syutendouji.OnClickAsObservable().Subscribe(_ =>
        {
          SingletonComponent<ViewService>.Instance.AddView(new CardCollectionDetailView.Context()
          {
            isGeneration1 = true,
            card = (JsonObject)cards["102"][0],
            cards = list,
          });
        });
      momotarou.OnClickAsObservable().Subscribe(_ =>
        {
          SingletonComponent<ViewService>.Instance.AddView(new CardCollectionDetailView.Context()
          {
            isGeneration1 = true,
            card = (JsonObject)cards["103"][0],
            cards = list,
          });
        });
      susanoo.OnClickAsObservable().Subscribe(_ =>
        {
          SingletonComponent<ViewService>.Instance.AddView(new CardCollectionDetailView.Context()
          {
            isGeneration1 = true,
            card = (JsonObject)cards["104"][0],
            cards = list,
          });
        });

      ushiwakamaru.OnClickAsObservable().Subscribe(_ =>
        {
          SingletonComponent<ViewService>.Instance.AddView(new CardCollectionDetailView.Context()
          {
            isGeneration1 = true,
            card = (JsonObject)cards["105"][0],
            cards = list,
          });
        });
      amaterasu.OnClickAsObservable().Subscribe(_ =>
        {
          SingletonComponent<ViewService>.Instance.AddView(new CardCollectionDetailView.Context()
          {
            isGeneration1 = true,
            card = (JsonObject)cards["106"][0],
            cards = list,
          });
        });
      tukuyomi.OnClickAsObservable().Subscribe(_ =>
        {
          SingletonComponent<ViewService>.Instance.AddView(new CardCollectionDetailView.Context()
          {
            isGeneration1 = true,
            card = (JsonObject)cards["107"][0],
            cards = list,
          });
        });
      jiraiya.OnClickAsObservable().Subscribe(_ =>
        {
          SingletonComponent<ViewService>.Instance.AddView(new CardCollectionDetailView.Context()
          {
            isGeneration1 = true,
            card = (JsonObject)cards["108"][0],
            cards = list,
          });
        });

      // Each tab click first rewrites the notice and then runs the tab's own OnClick; only the
      // enemy tab uses a different notice text.
      generation1Tab.Button.OnClickAsObservable().Subscribe(_ =>
        {
          notice.text = "情報を確認したい英傑を選択してください";
          generation1Tab.OnClick();
        });
      generation2Tab.Button.OnClickAsObservable().Subscribe(_ =>
        {
          notice.text = "情報を確認したい英傑を選択してください";
          generation2Tab.OnClick();
        });
      generation3Tab.Button.OnClickAsObservable().Subscribe(_ =>
        {
          notice.text = "情報を確認したい英傑を選択してください";
          generation3Tab.OnClick();
        });
      enemyTab.Button.OnClickAsObservable().Subscribe(_ =>
        {
          notice.text = "情報を確認したい悪霊を選択してください";
          enemyTab.OnClick();
        });

      closeButton.OnClickAsObservable().Subscribe(_ =>
        {
          // Leaves through ChangeView with a fresh CollectionView context.
          SingletonComponent<ViewService>.Instance.ChangeView(new CollectionView.Context());
        });

      // Only when TutorialService.already is false, each entry in the user's tutorialIds whose id
      // is 19 is started, so TutorialStart runs once per matching entry.
      if(!SingletonComponent<TutorialService>.Instance.already)
      {
        SingletonComponent<UserService>.Instance.status.tutorialIds.ForEach(i =>
          {
            if((long)i.tutorialId == 19)
            {
              SingletonComponent<TutorialService>.Instance.TutorialStart(i.tutorialId);
            }
          });
      }
    }
  }
}
