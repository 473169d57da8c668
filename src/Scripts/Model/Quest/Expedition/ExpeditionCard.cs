/*
 * Shows one deck that is away on an expedition. `Setup` stores the status, computes the end time,
 * and fills the leader card's stats plus squad, generation and job icons. The owner calls
 * `UpdateTimeCount` repeatedly to recount `restTime` and show it as HH:MM:SS, switching to the
 * finished look at zero. `CompleteTime` forces the finish. Selection is set by the owner, and
 * clicks on `situationButton` are relayed through `onClickEvent` with the status, index and
 * selection state.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
public class ExpeditionCard : MonoBehaviour
{
    [SerializeField]
    private ExpeditionSituationButton       situationButton                       = null;
    [SerializeField]
    private Image                           charaImage                            = null;
    [SerializeField]
    private Text                            stateText                             = null;
    [SerializeField]
    private Text                            nowSoulText                           = null;
    [SerializeField]
    private Text                            maxSoulText                           = null;
    [SerializeField]
    private Text                            lvText                                = null;
    [SerializeField]
    private GameObject                      generationImage                       = null;
    [SerializeField]
    private GameObject                      typeImage                             = null;
    [SerializeField]
    private GameObject                      deckImage                             = null;
    [SerializeField]
    private GenerationIcon                  generationPrefab                      = null;
    [SerializeField]
    private JobBasisIcon                    jobPrefab                             = null;
    [SerializeField]
    private JobSeniorDarkIcon               jobDarkPrefab                         = null;
    [SerializeField]
    private JobSeniorHolyIcon               jobHolyPrefab                         = null;
    [SerializeField]
    private SquadIcon                       squadPrefab                           = null;
    [SerializeField]
    private Text                            timeText                              = null;
    [SerializeField]
    private GameObject                      endImage                              = null;
    [SerializeField]
    private CardEffect                      cardEffect                            = null;

    private int                             index;
    /// <summary>
    /// Once true, countdown updates stop. It is set by `Setup` for an already ended status, by
    /// `CompleteTime`, or when the countdown reaches zero.
    /// </summary>
    private bool                            isEnd;
    private QuestExpedition.Status          status;
    private Card                            card;
    private bool                            isSelect;
    private DateTime                        startTime;
    /// <summary>
    /// Wall-clock time at which `restTime` runs out. It is re-anchored in `UpdateTimeCount` when
    /// the clock and `restTime` disagree.
    /// </summary>
    private DateTime                        endTime;

    public event Action<QuestExpedition.Status,int,bool>      onClickEvent;

    private void Awake()
    {
        isEnd = false;
        index = 0;
        isSelect = false;
        situationButton.onClickEvent += OnCardClick;
    }

    public void Setup(QuestExpedition.Status status, int index, DateTime startTime)
    {
        this.status = status;
        this.index = index;
        this.startTime = startTime;
        // `restTime` is in seconds: a start of 10:00:00 with `restTime` 90 gives an end time of
        // 10:01:30.
        endTime = this.startTime.AddSeconds(this.status.restTime);

        situationButton.Setup();
        timeText.color = Color.white;
        stateText.text = this.status.situation;
        // `Find` returns the first card with `leader` set. The rest of `Setup` reads this card, so
        // the deck needs a leader.
        card = this.status.deck.cards.Find((i) => i.leader == true);

        cardEffect.Setup(card);
        nowSoulText.text = card.soul.ToString();
        maxSoulText.text = card.maxSoul.ToString();
        lvText.text = card.level.ToString();

        charaImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconLPath(card.cardId), BundleCacheLevel.MIN);
        SquadIcon squad = Instantiate<SquadIcon>(squadPrefab);
        // `deckIndex` is zero-based while the squad texture name is one-based: `deckIndex` 0 loads
        // texture "1".
        squad.ChangeTexture((this.status.deck.deckIndex+1).ToString());
        squad.transform.SetParent(deckImage.transform, false);

        GenerationIcon generation = Instantiate<GenerationIcon>(generationPrefab);
        {
            generation.ChangeTexture(card.generation.ToString().ToString());
        }
        generation.transform.SetParent(generationImage.transform, false);


        bool isHoly = false;
        bool isDark = false;
        bool isOn = false;

        // A card counts as holy or dark only when `law` or `chaos` is above zero.
        isHoly = 0 < card.law ? true : false;
        isDark = 0 < card.chaos ? true : false;

        // Job rank 1 uses the basis icon showing the holy count, or the dark count if not holy.
        // Rank 2 uses the senior holy or dark icon. `isOn` makes holy win when both apply, and any
        // other rank adds no job icon.
        if (card.jobRank == 1)
        {
            JobBasisIcon holyDark = Instantiate<JobBasisIcon>(jobPrefab);
            holyDark.transform.SetParent(typeImage.transform, false);
            holyDark.ChangeTexture(card.jobId.ToString());

            if (isHoly)
            {
                holyDark.SetHolyNum(card.law, card.maxLaw);
                isOn = true;
            }
            if (isDark && !isOn)
            {
                holyDark.SetDarkNum(card.chaos , card.maxChaos);
                isOn = true;
            }
        }
        else if(card.jobRank == 2)
        {
            if (isHoly)
            {
                JobSeniorHolyIcon job = Instantiate<JobSeniorHolyIcon>(jobHolyPrefab);
                job.transform.SetParent(typeImage.transform, false);
                job.ChangeTexture(card.jobId.ToString());
                isOn = true;
            }
            if (isDark && !isOn)
            {
                JobSeniorDarkIcon job = Instantiate<JobSeniorDarkIcon>(jobDarkPrefab);
                job.transform.SetParent(typeImage.transform, false);
                job.ChangeTexture(card.jobId.ToString());
                isOn = true;
            }
        }

        // An expedition that has already ended shows the finished display at once and zeroes
        // `restTime` on the shared status object.
        if(this.status.state == QuestExpedition.Constants.StateTypeEnd)
        {
            endImage.SetActive(true);

            string completeTime = "00:00:00";

            isEnd = true;
            timeText.text = completeTime;
            timeText.color = Color.yellow;
            this.status.restTime = 0;
        }else
        {
            endImage.SetActive(false);
        }
    }

    public void CompleteTime()
    {
        // Repeated calls do nothing once the card has finished.
        if (isEnd)
        {
            return;
        }

        string completeTime = "00:00:00";

        isEnd = true;
        timeText.text = completeTime;
        timeText.color = Color.yellow;
        // Writes the ended state into the status object, so other holders of the same status see
        // it finished.
        status.state = QuestExpedition.Constants.StateTypeEnd;
        endImage.SetActive(true);
        status.restTime = 0;
    }

    public bool UpdateTimeCount()
    {
        // Returns true for a finished card without touching the clock.
        if (isEnd)
        {
            return true;
        }

        DateTime now = DateTime.Now;
        TimeSpan diff = endTime - now;

        //前回のタイムチェックが大きいなら　リザルトから戻ってきた可能性が高いのでendTimeを再計算
        //1秒以上ズレているのでendTimeを再計算
        if (startTime > now || (int)Math.Abs(diff.TotalSeconds - status.restTime) > 1)
        {
            status.restTime--;
            startTime = now;
            endTime = startTime.AddSeconds(status.restTime);
        }
        else
        {
            // Truncates toward zero, so 59.7 seconds left shows as 59.
            status.restTime = (long)diff.TotalSeconds;
        }       

        if (status.restTime > 0)
        {
            // Splits seconds into h:m:s. For example, 3725 gives hour 1, minute 2 and second 5,
            // shown as "01:02:05". Hours are not capped, so 100 hours or more shows three digits.
            int second = (int)(status.restTime % 60);
            int minute = (int)(status.restTime / 60 % 60);
            int hour = (int)(status.restTime / 3600);

            String diffTime = hour.ToString("00") + ":" + minute.ToString("00") + ":" + second.ToString("00");
            timeText.text = diffTime;
        }
        else
        {
            string completeTime = "00:00:00";
            isEnd = true;
            timeText.text = completeTime;
            timeText.color = Color.yellow;
            status.state = QuestExpedition.Constants.StateTypeEnd;
            endImage.SetActive(true);
        }
        // True means this card has finished; the caller can stop updating it or refresh the list.
        return isEnd;
    }

    public int GetIndex()
    {
        return index;
    }

    public void SetSelectCard()
    {
        situationButton.ChangeClickButton(true);
        // `isSelect` is reported back in `onClickEvent`, so the owner can tell a click on the
        // selected card apart from a click on another card.
        isSelect = true;
    }

    public void SetUnSelectCard()
    {
        situationButton.ChangeClickButton(false);
        isSelect = false;
    }

    public void OnCardClick()
    {
        if (onClickEvent == null)
        {
            return;
        }
        // Skipped when there are no subscribers. Otherwise it passes the live status object, not a
        // copy made here.
        onClickEvent(status,index,isSelect);
    }
}
}
