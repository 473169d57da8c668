/*
 * Drives one tab of the card collection screen. OnClick stores the quest list and starts
 * Initialize. For the Generation1 class, Initialize only updates the tab visuals. For other
 * classes it fetches the card book once by RPC, caches the per-job dictionary, rebuilds the card
 * icons from the "101" entry, highlights this tab and wires the job filter buttons. A filter click
 * swaps cardInfoList to another job's entry and rebuilds the icons through DestroyCardIcon and
 * CreateCardIcon, which share the scroll pager as their container.
 */
namespace Quavibex
{
  using UnityEngine;
  using UnityEngine.UI;

  using System;
  using System.Collections;
  using System.Collections.Generic;

  using UniRx;

  public class ScenarioCollectionTab : MonoBehaviour
  {

    #region mainQuest job filter

    /// <summary>
    /// Pairs a job id key with the filter button that selects it; SubscribeStream and
    /// OnClickJobFilter look entries up by jobId.
    /// </summary>
    [Serializable]
    public class KeySpritePair
    {
      public string jobId;
      public Button button;
    }

    #endregion


    #region mainQuest class filter

    /// <summary>
    /// The integer value is sent as the card book request parameter and is also passed to each card
    /// as a string, so Generation2 becomes 2 and "2".
    /// </summary>
    enum CardClass
    {
      Enemy       = 0,
      Generation1 = 1,
      Generation2 = 2,
      Generation3 = 3,
    }

    #endregion

    private Button button;
    public Button Button
    {
      get
      {
        return this.button = this.button == null ? GetComponent<Button>() : this.button;
      }
    }

    [SerializeField]
    private GameObject jobFilterContainer;
    [SerializeField]
    private KeySpritePair[] jobFilter;

    [SerializeField]
    private GameObject tabContainer;
    [SerializeField]
    private CardClass cardClass;

    [SerializeField]
    private Transform bodyContainer;
    [SerializeField]
    private Transform body;

    [SerializeField]
    private ScenarioCollectionCard cardPrefab;
    [SerializeField]
    private ScrollPager scrollPager;

    private JsonDictionary jobDictionary;
    private JsonCollection cardInfoList = new JsonCollection();

    private List<JsonObject> cardQuests;

    public void OnClick(List<JsonObject> cardQuests)
    {
      this.cardQuests = cardQuests;

      this.StartCoroutine(this.Initialize());
    }

    private IEnumerator Initialize(string jobId = "")
    {
      if (this.cardClass == CardClass.Generation1)
      {
        ChangeVisual();
        yield break;
      }

      // The card book response is cached, so later clicks on this tab reuse it without another
      // RPC.
      if(this.jobDictionary == null)
      {
        var rpc = SingletonComponent<RpcService>.Instance;
        var responce = rpc.ObtainResponse();

        yield return rpc.CallWait(Quavibex.Commands.CardBook.GetCards((int)this.cardClass), responce);
        // A primitive result marks a failed call; the error is shown and the existing cards are
        // left as they are.
        if (responce.result.IsPrimitive)
        {
          SingletonComponent<ErrorService>.Instance.ShowError(-1, "一覧の取得に失敗しました");
          yield break;
        }

        this.jobDictionary = responce.result.dictionary;
      }
      // The dictionary is keyed by job id strings, and the tab always opens on the "101" list.
      this.cardInfoList = (JsonCollection)this.jobDictionary["101"];

      this.DestroyCardIcon();
      this.CreateCardIcon();
      this.ChangeVisual();

      SubscribeStream();
    }


    private void SubscribeStream()
    {
      // With no filter entries configured, the tab has no job filtering and nothing is wired.
      if (this.jobFilter.Length == 0) return;

      Array.Find(this.jobFilter, i => i.jobId == "101").button.OnClickAsObservable().Subscribe(_ => OnClickJobFilter("101"));
      Array.Find(this.jobFilter, i => i.jobId == "102").button.OnClickAsObservable().Subscribe(_ => OnClickJobFilter("102"));
      Array.Find(this.jobFilter, i => i.jobId == "103").button.OnClickAsObservable().Subscribe(_ => OnClickJobFilter("103"));
      Array.Find(this.jobFilter, i => i.jobId == "104").button.OnClickAsObservable().Subscribe(_ => OnClickJobFilter("104"));
      Array.Find(this.jobFilter, i => i.jobId == "105").button.OnClickAsObservable().Subscribe(_ => OnClickJobFilter("105"));
      Array.Find(this.jobFilter, i => i.jobId == "106").button.OnClickAsObservable().Subscribe(_ => OnClickJobFilter("106"));
      Array.Find(this.jobFilter, i => i.jobId == "107").button.OnClickAsObservable().Subscribe(_ => OnClickJobFilter("107"));
      Array.Find(this.jobFilter, i => i.jobId == "108").button.OnClickAsObservable().Subscribe(_ => OnClickJobFilter("108"));
    }

    private void OnClickJobFilter(string jobId)
    {
      this.cardInfoList = (JsonCollection)this.jobDictionary[jobId];
      this.DestroyCardIcon();
      this.CreateCardIcon();

      // Re-enables every filter button in the container, then disables the selected one so the
      // current filter shows as chosen and can't be clicked again.
      foreach (Transform child in this.jobFilterContainer.transform)
      {
        child.GetComponent<Button>().interactable = true;
      }

      Array.Find(this.jobFilter, i => i.jobId == jobId).button.interactable = false;
    }


    public void ChangeVisual()
    {
      // The same pattern is applied to the tabs: all siblings become clickable, and this tab's own
      // button is disabled.
      foreach (Transform child in this.tabContainer.transform)
      {
        child.GetComponent<Button>().interactable = true;
      }
      this.Button.interactable = false;

      // Only the child equal to this tab's body stays active, which hides the bodies of the other
      // tabs.
      foreach (Transform child in this.bodyContainer)
      {
        child.gameObject.SetActive(this.body == child);
      }

      var soundService = SingletonComponent<SoundService>.Instance;
      soundService.PlaySe("_10670001", SoundService.AudioSourceChannel.COMMON);
    }

    /// <summary>
    /// カード破棄
    /// </summary>
    private void DestroyCardIcon()
    {
      this.scrollPager.AllChildDestroy();
    }

    /// <summary>
    /// カード生成
    /// </summary>
    private void CreateCardIcon()
    {
      // Each entry gets one card instance, parented under the pager, reset to the local origin,
      // and initialized with the stored quests and the class number as a string.
      this.cardInfoList.ForEach(cardInfo =>
      {
        ScenarioCollectionCard cardIcon = UnityEngine.Object.Instantiate(this.cardPrefab);
        this.scrollPager.SetChild(cardIcon.gameObject);
        cardIcon.transform.localPosition = Vector3.zero;
        cardIcon.Initialize(cardInfo, this.cardQuests, ((int)this.cardClass).ToString());
      });
    }
  }
}
