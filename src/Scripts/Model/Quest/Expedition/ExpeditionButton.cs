/*
 * Shows one expedition in a selectable list. `Setup` writes the vertical title, adds a badge
 * chosen by badge code, and adds a difficulty icon. `SetExpedition` and `SetExpeditionState` show
 * whether a deck is away on it, and which one. The owner sets selection through
 * `ChangeClickButton`; hover highlighting is suppressed while selected. Clicks report index,
 * `isExpedition` and `isClickButton`, so the listener can decide what the click means for the
 * current state.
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
public class ExpeditionButton : MonoBehaviour, IPointerUpHandler, IPointerEnterHandler,IPointerExitHandler
{
    [SerializeField]
    private Button                  button                              = null;
    [SerializeField]
    private VerticalText            titleText                           = null;
    [SerializeField]
    private VerticalText            stateText                           = null;
    [SerializeField]
    private GameObject              stateObject                         = null;
    [SerializeField]
    private GameObject              newObject                           = null;
    [SerializeField]
    private GameObject              difficultyObject                    = null;
    [SerializeField]
    private BadgeLwf                batgePrefab                         = null;
    [SerializeField]
    private DifficultyIcon          difficultyPrefab                    = null;
    [SerializeField]
    private Image                   selectImage                         = null;
    [SerializeField]
    private Sprite                  onSprite                            = null;
    [SerializeField]
    private Sprite                  selectSprite                        = null;

    private ExpeditionModel         info;
    private int                     index;
    /// <summary>
    /// True when a deck is on this expedition. It is set only through `SetExpedition` and reported
    /// in `onClickEvent`.
    /// </summary>
    private bool                    isExpedition;
    /// <summary>
    /// Selected state, owned by the caller through `ChangeClickButton`. While true, pointer events
    /// leave the highlight alone.
    /// </summary>
    private bool                    isClickButton;
    /// <summary>
    /// Whether `selectImage` is currently shown as a hover or selection highlight.
    /// </summary>
    private bool                    isOverButton;

    public event Action<int, bool, bool>         onClickEvent;

    private void Awake()
    {
        isExpedition = false;

        //ボタンに登録
        button.OnClickAsObservable().Subscribe(_ => 
            {
                OnClick();
            });
    }

    public void Setup(ExpeditionModel info, int index)
    {
        this.info = info;
        this.index = index;
        titleText.SetInputText(this.info.expeditionName);

        string state = null;
        // Badge codes map as 1 to "new", 2 to "success" and 3 to "great". Code 0 or any other
        // value shows no badge and hides `newObject`.
        switch (this.info.badge)
        {
        case 0:
            break;
        case 1:
            state = "new";
            break;
        case 2:
            state = "success";
            break;
        case 3:
            state = "great";
            break;
        default:
            break;
        }
        if (state != null)
        {
            // Clears earlier badges so that repeated `Setup` calls do not stack them. `Destroy`
            // removes them at the end of the frame.
            DeleteBadge();
            newObject.SetActive(true);
            BadgeLwf badge = Instantiate<BadgeLwf>(batgePrefab);
            // Unlike the other icons, this one is parented with world position kept, so its scale
            // and local position are reset explicitly afterwards.
            badge.transform.SetParent(newObject.transform);
            badge.ChangeAnimation(state);
            badge.transform.localScale = Vector3.one;
            badge.transform.localPosition = Vector3.zero;
        }else
        {
            newObject.SetActive(false);
        }
        string type;
        // Difficulty 1 to 4 maps to "type1" to "type4". Any other value falls back to "type1".
        switch (this.info.difficulty)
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
        // The old difficulty icon is removed first, so each `Setup` leaves one new icon.
        DeleteDifficulty();
        DifficultyIcon icon = Instantiate<DifficultyIcon>(difficultyPrefab);
        icon.transform.SetParent(difficultyObject.transform, false);
        icon.ChangeTexture(type);
        // Only restores the unselected sprite; whether the highlight is visible is unchanged.
        selectImage.sprite = onSprite;
    }

    public void SetExpedition(bool isExpedition)
    {
        this.isExpedition = isExpedition;

        // The state panel and its text are always shown or hidden together.
        if (this.isExpedition)
        {
            stateObject.SetActive(true);
            stateText.gameObject.SetActive(true);
        }
        else
        {
            stateObject.SetActive(false);
            stateText.gameObject.SetActive(false);
        }
    }

    public void SetExpeditionState(int deckNumber)
    {
        // Shows the state panel unconditionally and does not change `isExpedition`.
        stateObject.SetActive(true);
        stateText.gameObject.SetActive(true);

        //deckNumber = 0 なら 一と表示
        string strNumber = "一";

        // `deckNumber` is zero-based: 0 gives 一 and 9 gives 十. Values outside 0 to 9 keep the
        // default 一. For example, 2 produces "第三部隊遠征中".
        switch (deckNumber)
        {
            case 0:
                strNumber = "一";
                break;
            case 1:
                strNumber = "二";
                break;
            case 2:
                strNumber = "三";
                break;
            case 3:
                strNumber = "四";
                break;
            case 4:
                strNumber = "五";
                break;
            case 5:
                strNumber = "六";
                break;
            case 6:
                strNumber = "七";
                break;
            case 7:
                strNumber = "八";
                break;
            case 8:
                strNumber = "九";
                break;
            case 9:
                strNumber = "十";
                break;
            default:
                break;
        }

        string deckState = string.Format("第{0}部隊遠征中", strNumber);
        stateText.SetInputText(deckState);
    }

    public void DeleteBadge()
    {
        // `Destroy` is deferred, so the removed children still exist until the end of the frame.
        foreach (Transform child in newObject.transform)
        {
            Destroy(child.gameObject);
        }
    }

    public void DeleteDifficulty()
    {
        foreach (Transform child in difficultyObject.transform)
        {
            Destroy(child.gameObject);
        }
    }

    public bool GetExpeditionFlag()
    {
        return isExpedition;
    }

    public void ChangeClickButton(bool isClick)
    {
        isClickButton = isClick;

        // Deselecting hides the highlight and clears `isOverButton`, so the next pointer enter
        // shows the hover highlight again.
        if (!isClickButton)
        {
            //選択中じゃない
            selectImage.sprite = onSprite;
            selectImage.gameObject.SetActive(false);
            isOverButton = false;
        }
        else
        {
            //選択中
            selectImage.gameObject.SetActive(true);
            selectImage.sprite = selectSprite;
            isOverButton = true;
        }
    }

    private void OnClick()
    {
        if (onClickEvent == null)
        {
            return;
        }
        // Reports the current selection state, so the listener can treat a click on an already
        // selected button differently.
        onClickEvent(index, isExpedition, isClickButton);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // While selected, the select sprite stays visible whatever the pointer does.
        if (isClickButton)
        {
            return;
        }
        if(isOverButton)
        {
            return;
        }
        selectImage.gameObject.SetActive(true);
        isOverButton = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (isClickButton)
        {
            return;
        }
        if (!isOverButton)
        {
            return;
        }
        selectImage.gameObject.SetActive(false);
        isOverButton = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Runs only when `ConfigService` reports `IsSP()`. In that mode, lifting the pointer
        // clears the hover highlight unless the button is selected.
        if (!ConfigService.Instance.General.IsSP())
        {
            return;
        }
        if (isClickButton)
        {
            return;
        }
        if (!isOverButton)
        {
            return;
        }
        selectImage.gameObject.SetActive(false);
        isOverButton = false;
    }
}
}
