/*
 * Fills a detail panel for one `ExpeditionModel`: area, conditions, description, cost, needed
 * time, difficulty icon, and two reward grids. Each grid is padded with empty cells up to six.
 * `Setup` builds the panel on fresh containers, while `UpdateWindow` destroys the generated
 * children and then rebuilds. Hovering a reward cell shows a tooltip. The deck-select button is
 * disabled while `isExpedition` is true, and otherwise raises `onClickDeckSelectEvent` with the
 * current expedition.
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
public class ExpeditionDetailWindow : MonoBehaviour
{
    [SerializeField]
    private Text                            areaText                            = null;
    [SerializeField]
    private Text                            conditionText                       = null;
    [SerializeField]
    private Text                            contentText                         = null;
    [SerializeField]
    private GameObject                      greatContent                        = null;
    [SerializeField]
    private GameObject                      successContent                      = null;
    [SerializeField]
    private ExpeditionRewardModel           rewordPrefab                        = null;
    [SerializeField]
    private GameObject                      difficultyObject                    = null;
    [SerializeField]
    private DifficultyIcon                  difficultyPrefab                    = null;
    [SerializeField]
    private Text                            needMoneyText                       = null;
    [SerializeField]
    private Text                            needTimeText                        = null;
    [SerializeField]
    private Button                          deckSelectButton                    = null;
    [SerializeField]
    private GameObject                      emptyPrefab                         = null;
    [SerializeField]
    private QuestResultItemTooltip          boxesTooltip                        = null;

    private ExpeditionModel                 expedition;
    private bool                            isExpedition;

    /// <summary>
    /// Number of cells per reward grid. Lists with more than six prizes add no padding and show
    /// every prize.
    /// </summary>
    private readonly int                    dispItemNum = 6;

    public event Action<ExpeditionModel>    onClickDeckSelectEvent;

    private void Awake()
    {
        isExpedition = false;
        deckSelectButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickDeckSelectButton();
            });
    }

    public void Setup(ExpeditionModel expedition,bool isExpedition)
    {
        this.expedition = expedition;
        this.isExpedition = isExpedition;

        SetWindow();
    }

    public void UpdateWindow(ExpeditionModel expedition, bool isExpedition)
    {
        this.expedition = expedition;
        this.isExpedition = isExpedition;
        // Clears the generated icons and cells first. `Destroy` is deferred, so old and new
        // children coexist until the end of the frame.
        destroyObject();
        SetWindow();
    }

    private void SetWindow()
    {
        areaText.text = expedition.areaName;

        string conditions = string.Empty;
        // Joins conditions with newlines and no trailing break: ["A","B"] becomes "A\nB", and an
        // empty list gives an empty text.
        for (var idx = 0; idx < expedition.conditions.Count; idx++)
        {
            if (idx > 0)
            {
                conditions += "\n";
            }
            conditions += expedition.conditions[idx];
        }
        conditionText.text = conditions;

        contentText.text = expedition.discription;
        needMoneyText.text = expedition.needMoney.ToString();

        // `needTime` is in seconds. For example, 3725 gives hour 1 and `minmin` 125, then minute 2
        // and second 5, shown as "01 : 02 : 05".
        long hour = (int)(expedition.needTime / 3600);
        int minmin = (int)(expedition.needTime % 3600);
        int minute = minmin / 60;
        int second = minmin % 60;

        needTimeText.text = string.Format("{0} : {1} : {2}", hour.ToString("00"), minute.ToString("00"), second.ToString("00"));

        string type;
        switch (expedition.difficulty)
        {
            case 1:
                type = "type1";
                break;
            case 2:
                type = "type2";
                break;
            case 3:
                type = "type3";
                break;
            case 4:
                type = "type4";
                break;
            default:
                type = "type1";
                break;
        }

        // Each prize gets a reward cell wired to the hover handlers, which show and hide the
        // shared tooltip.
        expedition.greatSuccessPrizes.ForEach(i =>
            {
                ExpeditionRewardModel reward = Instantiate<ExpeditionRewardModel>(rewordPrefab);
                reward.transform.SetParent(greatContent.transform, false);
                reward.Setup(i);
                reward.SetOnMouseEvent(OnItemMouseEvent);
                reward.SetOffMouseEvent(OffItemMouseEvent);
            });
        // Pads the grid to six: 4 prizes add 2 empty cells, and 0 prizes add 6.
        for(int k = expedition.greatSuccessPrizes.Count;k < dispItemNum;k++)
        {
            GameObject emptyObj = Instantiate(emptyPrefab);
            emptyObj.transform.SetParent(greatContent.transform,false);
        }
        expedition.successPrizes.ForEach(i =>
            {
                ExpeditionRewardModel reward = Instantiate<ExpeditionRewardModel>(rewordPrefab);
                reward.transform.SetParent(successContent.transform, false);
                reward.Setup(i);
                reward.SetOnMouseEvent(OnItemMouseEvent);
                reward.SetOffMouseEvent(OffItemMouseEvent);
            });
        for (int k = expedition.successPrizes.Count; k < dispItemNum; k++)
        {
            GameObject emptyObj = Instantiate(emptyPrefab);
            emptyObj.transform.SetParent(successContent.transform, false);
        }

        DifficultyIcon icon = Instantiate<DifficultyIcon>(difficultyPrefab);
        icon.transform.SetParent(difficultyObject.transform, false);
        icon.ChangeTexture(type);
        // Deck selection is only allowed when no deck is already on this expedition.
        deckSelectButton.interactable = isExpedition ? false : true;
    }

    private void OnClickDeckSelectButton()
    {
        if (onClickDeckSelectEvent == null)
        {
            return;
        }
        onClickDeckSelectEvent(expedition);
    }

    /// <summary>
    /// Only clears the three generated containers. The texts are simply overwritten by `SetWindow`.
    /// </summary>
    private void destroyObject()
    {
        foreach (Transform child in difficultyObject.transform)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in greatContent.transform)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in successContent.transform)
        {
            Destroy(child.gameObject);
        }
    }

    private void OnItemMouseEvent(ExpeditionRewardModel icon)
    {
        // The tooltip is shown and given the item name, then placed at an offset of (+34, +84)
        // from the hovered icon's world position.
        boxesTooltip.gameObject.SetActive(true);
        boxesTooltip.SetItem(icon.GetItemName());
        boxesTooltip.gameObject.transform.localPosition = Vector3.zero;
        var ttPos = icon.gameObject.transform.position;
        boxesTooltip.gameObject.transform.position = new Vector3(ttPos.x+34, ttPos.y+84, ttPos.z);
    }

    private void OffItemMouseEvent()
    {
        // All reward cells share this single tooltip, so leaving any cell hides it.
        boxesTooltip.gameObject.SetActive(false);
    }

}
}
