/*
 * Draws one character card in a facility card list and reports clicks and hover to the list
 * through events. Setup stores the card and resets selection and hover state. It then uses the
 * card's location and soul to decide whether the card is unavailable, which disables the button,
 * shows a state icon and sets isGrayScale. SetParam then draws the level, soul, job, lock,
 * generation, deck, race and provisional icons, and it applies or clears the gray material based
 * on that flag. The pointer handlers share isOverButton so that each hover start and end is
 * reported once, and the owner marks the chosen card through SetSelectCard and SetUnselectCard.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Quavibex.Models;
using UniRx;
using System;

namespace Quavibex{
public class FacilityCard : MonoBehaviour, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler {
    [SerializeField]
    private Button charaButton = null;  // こちら

    [SerializeField]
    private Image charaImage = null;        //キャラアイコン

    [SerializeField]
    private Text levelText = null;          //レベル

    [SerializeField]
    private Text soulText = null;           //魂

    [SerializeField]
    private GameObject selectObject = null; //選択時オブジェクト/

    [SerializeField]
    private GameObject mouseOver = null;

    [SerializeField]
    private GameObject typeImage = null;    //職業アイコン

    [SerializeField]
    private JobBasisIcon jobPrefab = null;  //基本職

    [SerializeField]
    private JobSeniorDarkIcon jobDarkPrefab = null; //ダーク上級職

    [SerializeField]
    private JobSeniorHolyIcon jobHolyPrefab = null; //ホーリー上級職

    [SerializeField]
    private GameObject generationObject = null; //世代記号

    [SerializeField]
    private GenerationIcon generationIcon = null;   //世代記号アイコン

    [SerializeField]
    private RaceIcon raceIcon = null;   //種族記号アイコン

    [SerializeField]
    private GameObject lockObject = null;   //ロックオブジェクト

    [SerializeField]
    private LockIcon lockIcon = null;       //ロックアイコン

    [SerializeField]
    private GameObject stateObject = null;  //居ない状態オブジェクト

    [SerializeField]
    private CardStateIcon stateIcon = null; //居ない状態アイコン/

    [SerializeField]
    private GameObject deckObject = null;   //デッキ所属オブジェクト

    [SerializeField]
    private SquadIcon deckIcon = null;      //デッキ所属アイコン

    [SerializeField]
    private Material grayScaleMaterial = null;  //グレイスケールマテリアル

    [SerializeField]
    private Sprite provisionalSprite = null;    //仮登用画像

    [SerializeField]
    private CardEffect cardEffect = null;

    /// <summary>
    /// SetParam creates this only for provisional cards and destroys the previous one at the start
    /// of each call, so repeated setups leave at most one.
    /// </summary>
    private GameObject provisionalIcon = null;  //仮皇統子画像(生成)

    /// <summary>
    /// Setup decides this and SetParam reads it; calling SetParam on its own reuses the last
    /// decision.
    /// </summary>
    private bool isGrayScale = false;
    /// <summary>
    /// Position values that the owning list assigns through SetIndex and SetFilterIndex and gets
    /// back through the events.
    /// </summary>
    private int index = 0;
    private int filterIndex = 0;
    private bool isSelect = false;
    /// <summary>
    /// Set when a hover-start event has gone out and cleared when its hover-end goes out, so
    /// repeated enter or exit calls do not fire twice.
    /// </summary>
    private bool isOverButton = false;

    public event Action<Card, int, bool> onMouseCardEvent;
    public event Action<Card, int, bool> offMouseCardEvent;
    public event Action<Card, int, bool> onClickEvent;

    private Card info = null;

    void Awake() {
        index = 0;

        charaButton.OnClickAsObservable().Subscribe(_ => OnClick());
    }

    public void Setup(Card info) {
        this.info = info;

        // The effect gets the new card before InitParam clears the selection and state objects.
        cardEffect.Setup(this.info);

        InitParam();

        //テリトリー配置チェック
        long loc = this.info.location;
        // Locations 1 to 7 map to cases 0 to 6. Each case disables the button, shows the state
        // icon named by the location number and turns on gray scale. Example: location 4 runs case
        // 3 and loads state texture "4". Any other location falls through to the soul check.
        if ( loc >= 1 && loc <= 7 ) {
            switch ( (int)loc - 1 ) {
            case 0:
                stateObject.SetActive(true);
                charaButton.interactable = false;

                stateObject.SetActive(true);

                //配置場所(上段(魔王軍))
                stateIcon.ChangeTexture(info.location.ToString());

                isGrayScale = true;
                break;
            case 1:
                stateObject.SetActive(true);
                charaButton.interactable = false;

                stateObject.SetActive(true);

                //配置場所(中段(六界))
                stateIcon.ChangeTexture(info.location.ToString());

                isGrayScale = true;
                break;
            case 2:
                stateObject.SetActive(true);
                charaButton.interactable = false;

                stateObject.SetActive(true);

                //配置場所(下段(六界))
                stateIcon.ChangeTexture(info.location.ToString());

                isGrayScale = true;
                break;
            case 3:
                stateObject.SetActive(true);
                charaButton.interactable = false;

                stateObject.SetActive(true);

                //配置場所(宿屋)
                stateIcon.ChangeTexture(info.location.ToString());

                isGrayScale = true;
                break;
            case 4:
                stateObject.SetActive(true);
                charaButton.interactable = false;

                stateObject.SetActive(true);

                //配置場所(鍛錬所)
                stateIcon.ChangeTexture(info.location.ToString());

                isGrayScale = true;
                break;
            case 5:
                stateObject.SetActive(true);
                charaButton.interactable = false;

                stateObject.SetActive(true);

                //配置場所(書庫)
                stateIcon.ChangeTexture(info.location.ToString());

                isGrayScale = true;
                break;
            case 6:
                stateObject.SetActive(true);
                charaButton.interactable = false;

                stateObject.SetActive(true);

                //配置場所(工房)
                stateIcon.ChangeTexture(info.location.ToString());

                isGrayScale = true;
                break;
            }
        }
        else if (this.info.soul <= 0) {
            //魂がない場合
            stateObject.SetActive(true);
            charaButton.interactable = false;

            stateObject.SetActive(true);

            //うつろ(魂なし)
            stateIcon.ChangeTexture("8");

            isGrayScale = true;
        }
        else {
            // Only a card outside locations 1 to 7 with a positive soul stays clickable and in
            // colour.
            stateObject.SetActive(false);
            charaButton.interactable = true;

            stateObject.SetActive(false);

            isGrayScale = false;
        }

        SetParam();
    }

    //初期化
    private void InitParam() {
        // Clears what a previous card may have left, so a reused card starts unselected, not
        // hovered and in colour.
        stateObject.SetActive(false);

        selectObject.SetActive(false);

        isOverButton = false;
        isGrayScale = false;
        isSelect = false;
    }

    /// <summary>
    /// Needs info set by Setup. Every icon is rebuilt on each call, so this can run again after the
    /// card data changes.
    /// </summary>
    public void SetParam() {
        //レベル・魂
        levelText.text = string.Format("Lv {0}", info.level.ToString());
        soulText.text = string.Format("魂 {0}/{1}", info.soul.ToString(), info.maxSoul.ToString());

        //各ステータスアイコン
        bool isHoly = false;
        bool isDark = false;
        bool isIcon = false;

        // A card can have both law and chaos. Holy is checked first, and the isIcon flag keeps
        // dark from also being shown. Example: law 3 and chaos 5 shows only the holy value.
        isHoly = 0 < info.law ? true : false;
        isDark = 0 < info.chaos ? true : false;

        //子要素のjobを除去
        foreach (Transform child in typeImage.transform) {
            // Old job icons are removed before a new one is added. Unity's Destroy takes effect at
            // the end of the frame.
            GameObject.Destroy(child.gameObject);
        }

        //職業
        if (info.jobRank == 1) {//初級職
            // Rank 1 uses one basic icon that also shows the law or chaos value. Rank 2 picks the
            // holy or dark senior prefab. Any other rank, or rank 2 with neither law nor chaos,
            // gets no job icon.
            var jobIcon = Instantiate(jobPrefab);
            jobIcon.transform.SetParent(typeImage.transform, false);
            jobIcon.ChangeTexture(info.jobId.ToString());
            if (isHoly) {
                jobIcon.SetHolyNum(info.law, info.maxLaw);
                isIcon = true;
            }
            if (isDark && !isIcon) {
                jobIcon.SetDarkNum(info.chaos, info.maxChaos);
                isIcon = true;
            }
            jobIcon.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
            // The basic icon applies gray scale itself. The senior icons are fresh instances and
            // only get the gray material when needed.
            jobIcon.SetGrayScale(isGrayScale);
        }
        else if (info.jobRank == 2) {
            //上級職
            if (isHoly) {
                var jobIcon = Instantiate(jobHolyPrefab);
                jobIcon.transform.SetParent(typeImage.transform, false);
                jobIcon.ChangeTexture(info.jobId.ToString());
                isIcon = true;
                jobIcon.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
                if (isGrayScale) {
                    jobIcon.Image.material = grayScaleMaterial;
                }
            }
            if (isDark && !isIcon) {
                var jobIcon = Instantiate(jobDarkPrefab);
                jobIcon.transform.SetParent(typeImage.transform, false);
                jobIcon.ChangeTexture(info.jobId.ToString());
                isIcon = true;
                jobIcon.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
                if (isGrayScale) {
                    jobIcon.Image.material = grayScaleMaterial;
                }
            }
        }

        lockIcon.ChangeTexture(info.locked ? "1" : "0");

        //1の場合は画像なし
        //世代記号アイコン
        if (info.generation > 1 && info.generation <= 3) {
            // Only generations 2 and 3 show an icon; 1 and any other value hide the object.
            generationObject.SetActive(true);
            generationIcon.ChangeTexture(info.generation.ToString());
        }
        else {
            //アイコンなし
            generationObject.SetActive(false);
        }

        //デッキ所属
        if (info.deckIndex > -1) {
            // deckIndex starts at 0 but texture names start at 1, so deckIndex 0 loads "1". A
            // value of -1 or below hides the deck icon.
            deckObject.SetActive(true);
            deckIcon.ChangeTexture((info.deckIndex + 1).ToString());
        }
        else {
            deckObject.SetActive(false);
        }

        //種族アイコン
        raceIcon.ChangeTexture(info.tribe.ToString());

        // Keeps the new provisional image, if one is made, so the gray material below can be
        // applied to it too.
        Image ProvisionalImage = null;
        if (provisionalIcon != null) {
            Destroy(provisionalIcon);
        }
        if (info.provisional) {
            provisionalIcon = new GameObject("ProvisionalIcon");
            ProvisionalImage = provisionalIcon.AddComponent<Image>();
            provisionalIcon.transform.SetParent(this.charaImage.transform, false);
            ProvisionalImage.sprite = provisionalSprite;
            ProvisionalImage.SetNativeSize();
            // Shown at its native sprite size at a fixed offset inside the character image.
            provisionalIcon.transform.localPosition = new Vector3(26.0f, -36.0f, 0.0f);
        }

        charaImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconLPath(info.cardId), BundleCacheLevel.MIN, false);

        // Both branches set every material and colour, so a card reused after being gray goes back
        // to normal.
        if (isGrayScale) {
            levelText.color = Color.gray;
            soulText.color = Color.gray;
            charaImage.material = grayScaleMaterial;
            deckIcon.Image.material = grayScaleMaterial;
            generationIcon.Image.material = grayScaleMaterial;
            lockIcon.Image.material = grayScaleMaterial;
            raceIcon.Image.material = grayScaleMaterial;
            if (ProvisionalImage != null) {
                ProvisionalImage.material = grayScaleMaterial;
            }
        }
        else {
            levelText.color = Color.white;
            soulText.color = Color.white;
            charaImage.material = null;
            deckIcon.Image.material = null;
            generationIcon.Image.material = null;
            lockIcon.Image.material = null;
            raceIcon.Image.material = null;
            if (ProvisionalImage != null) {
                ProvisionalImage.material = null;
            }
        }
    }

    public void SetIndex(int index) {
        this.index = index;
    }

    public void SetFilterIndex(int filterIndex) {
        this.filterIndex = filterIndex;
    }

    public int GetFilterIndex() {
        return filterIndex;
    }

    /// <summary>
    /// Lets the owner find this card by its card sequence id.
    /// </summary>
    public bool CheckCardSeqIndex(long seqIndex) {
        return (info.cardSeqId == seqIndex);
    }

    private void OnClick() {
        onClickEvent(info, index, isSelect);
    }

    public void SetSelectCard() {
        //選択時の色変更
        isSelect = true;
        selectObject.SetActive(true);
    }

    public void SetUnselectCard() {
        //選択時の色変更削除
        isSelect = false;
        // Clearing the hover flag lets the next pointer enter send a hover-start event again.
        isOverButton = false;
        selectObject.SetActive(false);
    }

    /// <summary>
    /// The hover frame shows on every enter, but the hover-start event fires only when none is
    /// pending.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData) {
        mouseOver.SetActive(true);

        //既にフォーカスされているので発火しない
        if (isOverButton) {
            return;
        }

        //座標・ステータス送信
        if (onMouseCardEvent != null) {
            onMouseCardEvent(info, filterIndex, isSelect);
        }

        isOverButton = true;
    }

    public void OnPointerExit(PointerEventData eventData) {
        mouseOver.SetActive(false);

        //フォーカスがない場合に発火しない
        if (!isOverButton) {
            return;
        }

        if (offMouseCardEvent != null) {
            offMouseCardEvent(info, index, isSelect);
        }

        isOverButton = false;
    }

    /// <summary>
    /// Only when the general config's IsSP returns true does releasing the pointer end the hover,
    /// with the same hover-end event as OnPointerExit.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData) {
        if (!ConfigService.Instance.General.IsSP()) {
            return;
        }

        mouseOver.SetActive(false);

        //フォーカスがない場合に発火しない
        if (!isOverButton) {
            return;
        }

        if (offMouseCardEvent != null) {
            offMouseCardEvent(info, index, isSelect);
        }

        isOverButton = false;
    }
}

}//Quavibex
