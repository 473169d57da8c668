/*
 * Drives one tab of the card collection screen. Clicking it highlights the tab and shows its body
 * panel. For every class except Generation1, it also fetches the tab's card list once from the
 * server and fills a scroll pager with CollectionCard icons. Generation2 and Generation3 tabs also
 * wire job filter buttons, which swap the shown list for another entry of the cached response.
 * Per-card new flags live in a dictionary that outlives icon rebuilds. Each card's detail view
 * reports back through ResetNewIcon, which clears both the flag and the icon's badge.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
  public class CardCollectionTab : MonoBehaviour
  {
    /// <summary>
    /// The numeric values are sent as the class argument of GetCards, so Enemy requests 0 and
    /// Generation3 requests 3; the declaration order must stay as it is.
    /// </summary>
    private enum CardClass
    {
      Enemy = 0,
      Generation1,
      Generation2,
      Generation3
    }

    private Button button;
    /// <summary>
    /// Looks up the Button on first access and caches it in the field.
    /// </summary>
    public Button Button {
      get {
        if (button == null)
          return button = GetComponent<Button>();
        return button;
      }
    }

    /// <summary>
    /// Keyed by card_id; it keeps the first new flag seen for a card, or a cleared one, across
    /// rebuilds and filter switches.
    /// </summary>
    private Dictionary<long, bool> isNewDictionary = new Dictionary<long, bool>();
    private List<CollectionCard> cardIcons = new List<CollectionCard>();

    [SerializeField] private GameObject jobFilterContainer;
    [SerializeField] private KeySpritePair[] jobFilter;
    [SerializeField] private GameObject tabContainer;
    [SerializeField] private CardClass cardClass;
    [SerializeField] private Transform bodyContainer;
    [SerializeField] private Transform body;
    [SerializeField] private CollectionCard cardPrefab;
    [SerializeField] private ScrollPager scrollPager;
    [SerializeField] private Sprite btnOffSprite;

    public void OnClick()
    {
      StartCoroutine(Initialize());
    }

    private JsonCollection cardInfoList;
    private JsonDictionary jobDictionary;

    private IEnumerator Initialize(string jobId = "")
    {
      // Generation1 content needs no list, so it only switches the visuals and sends no request.
      if (cardClass == CardClass.Generation1)
      {
        ChangeVisual();
        yield break;
      }

      // The list is fetched only once; later clicks reuse it and keep the icons already built.
      // After a failed request the list stays null, so the next click tries again.
      if (cardInfoList == null)
      {
        var rpc = SingletonComponent<RpcService>.Instance;
        var responce = rpc.ObtainResponse();
        yield return rpc.CallWait(Quavibex.Commands.CardBook.GetCards((int)cardClass), responce);

        if (responce.result.IsPrimitive)
        {
          SingletonComponent<ErrorService>.Instance.ShowError(-1, "一覧の取得に失敗しました");
          yield break;
        }

        // Enemy responses are flattened across all keys, so {"a":[x,y],"b":[z]} becomes [x,y,z].
        if (cardClass == CardClass.Enemy)
        {
          cardInfoList = new JsonCollection(null);
          foreach (var pair in responce.result.dictionary)
          {
            var enemies = pair.Value.collection;
            enemies.ForEach(i =>
            {
              cardInfoList.Add(i);
            });
          }
        }
        else
        {
          // Other classes start on job "101" and keep the whole dictionary, so OnClickJobFilter
          // can swap in another job's list.
          cardInfoList = (JsonCollection)responce.result.dictionary["101"];
          jobDictionary = responce.result.dictionary;
        }

        DestroyCardIcon();
        CreateCardIcon();
      }

      ChangeVisual();

      if (cardClass == CardClass.Generation2 || cardClass == CardClass.Generation3)
      {
        SubscribeStream();
      }
    }

    private void SubscribeStream()
    {
      // With no filters assigned nothing is wired. Otherwise jobFilter must hold an entry for each
      // id from "101" to "108", because First throws on a missing one.
      if (jobFilter.Length == 0)
        return;

      jobFilter.First(i => i.jobId == "101").button
        .OnClickAsObservable().Subscribe(_ => { OnClickJobFilter("101"); });
      jobFilter.First(i => i.jobId == "102").button
        .OnClickAsObservable().Subscribe(_ => { OnClickJobFilter("102"); });
      jobFilter.First(i => i.jobId == "103").button
        .OnClickAsObservable().Subscribe(_ => { OnClickJobFilter("103"); });
      jobFilter.First(i => i.jobId == "104").button
        .OnClickAsObservable().Subscribe(_ => { OnClickJobFilter("104"); });
      jobFilter.First(i => i.jobId == "105").button
        .OnClickAsObservable().Subscribe(_ => { OnClickJobFilter("105"); });
      jobFilter.First(i => i.jobId == "106").button
        .OnClickAsObservable().Subscribe(_ => { OnClickJobFilter("106"); });
      jobFilter.First(i => i.jobId == "107").button
        .OnClickAsObservable().Subscribe(_ => { OnClickJobFilter("107"); });
      jobFilter.First(i => i.jobId == "108").button
        .OnClickAsObservable().Subscribe(_ => { OnClickJobFilter("108"); });
    }

    private void OnClickJobFilter(string jobId)
    {
      cardInfoList = (JsonCollection)jobDictionary[jobId];

      DestroyCardIcon();
      CreateCardIcon();

      // Every child of jobFilterContainer needs a Button. All of them are reset to clickable with
      // the off sprite, then the chosen one is disabled to mark the active filter.
      foreach (Transform child in jobFilterContainer.transform)
      {
        child.GetComponent<Button>().interactable = true;
        child.GetComponent<Button>().image.sprite = btnOffSprite;
      }

      jobFilter.First(i => i.jobId == jobId).button.interactable = false;
    }

    public void ChangeVisual()
    {
      // Enables every sibling tab and then disables this one, so the current tab is the only one
      // that can't be clicked.
      foreach (Transform child in tabContainer.transform)
      {
        child.GetComponent<Button>().interactable = true;
      }

      Button.interactable = false;

      // Among bodyContainer's children, only the one equal to body stays active.
      foreach (Transform child in bodyContainer)
      {
        child.gameObject.SetActive(body == child);
      }

      SingletonComponent<SoundService>.Instance.PlaySe("_10670001");
    }

    private void DestroyCardIcon()
    {
      scrollPager.AllChildDestroy();
      // Clearing the list together with the pager children keeps ResetNewIcon searching only live
      // icons.
      cardIcons.Clear();
    }

    private void CreateCardIcon()
    {
      cardInfoList
        .ForEach(cardInfo =>
      {
        var card = Instantiate(cardPrefab);
        scrollPager.SetChild(card.gameObject);
        card.transform.localPosition = Vector3.zero;

        // Example: card 5 first arrives with new true and is stored. After ResetNewIcon stores
        // false, a rebuild shows no badge even though the server still reports true.
        bool isNew = (bool)cardInfo["new"];
        if (isNewDictionary.ContainsKey((long)cardInfo["card_id"]))
          isNew = isNewDictionary[(long)cardInfo["card_id"]];
        else
          isNewDictionary.Add((long)cardInfo["card_id"], isNew);

        card.Initialize(cardInfo, cardInfoList, isNew, ResetNewIcon);
        cardIcons.Add(card);
      });
    }

    /// <summary>
    /// Called from a card's detail view; the icon with that card_id is looked up among the current
    /// icons.
    /// </summary>
    public void ResetNewIcon(long cardId)
    {
      isNewDictionary[cardId] = false;
      cardIcons.Find(i => (long)i.Card["card_id"] == cardId).ResetNewicon();
    }

    [System.Serializable]
    public class KeySpritePair
    {
      public string jobId;
      public Button button;
    }
  }
}
