/*
 * Shows one card slot in a facility, which may be locked, empty or holding a card, and reports
 * clicks, lock clicks and hover to its owner through events. Setup chooses the state, toggles the
 * lock, empty and character objects and, for a filled slot, calls SetParam to draw the level,
 * soul, provisional mark and the generation, race and job icons. SetCardEmpty fills only an empty
 * slot and RemoveCard returns a slot to empty, so eType decides which operations and click
 * handlers take effect. The hover handlers share isOverButton so that each hover start and end
 * fires once, and they toggle a highlight unless the slot is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Quavibex.Models;
using UniRx;
using System;

namespace Quavibex{
public class FacilityCardArea : MonoBehaviour, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler {
    [SerializeField]
    private Button assignCardButton = null;     // ボタン（押すと他押せなくなる）

    [SerializeField]
    private Button lockButton = null;   //ロックボタン

    [SerializeField]
    private Image assignCardImage = null;   // キャラのサムネイル

    [SerializeField]
    private Text levelText = null; // Lvテキスト

    [SerializeField]
    private Text soulText = null; // 魂テキスト

    [SerializeField]
    private GameObject charaObject = null;  // カード表示前オブジェクト

    [SerializeField]
    private GameObject lockObject = null;   // ロック表示オブジェクト

    [SerializeField]
    private GameObject emptyObject = null;  // Empty表示オブジェクト

    [SerializeField]
    private GameObject selectObject = null; // 選択時オブジェクト

    [SerializeField]
    private GameObject charaSelectObject = null; // カード選択時オブジェクト

    [SerializeField]
    private GameObject typeImage = null;    //職業アイコン

    [SerializeField]
    private GameObject generationImage = null;  //世代アイコン

    [SerializeField]
    private GameObject raceImage = null;    //種族アイコン

    [SerializeField]
    private JobBasisIcon jobPrefab = null;  //基本職

    [SerializeField]
    private JobSeniorDarkIcon jobDarkPrefab = null;  //ダーク上級職

    [SerializeField]
    private JobSeniorHolyIcon jobHolyPrefab = null;  //ホーリー上級職

    [SerializeField]
    private GenerationIcon generationPrefab = null;  //世代アイコン

    [SerializeField]
    private RaceIcon racePrefab = null;  //種族アイコン

	[SerializeField]
	private CardEffect cardEffect = null;

    [SerializeField]
    private GameObject provisionalIcon = null;

    private Card cardData = null;
    private int index = 0;
    /// <summary>
    /// Index of the list card placed here, stored for the owner through SetSelectIndex. Awake and
    /// RemoveCard reset it to -1.
    /// </summary>
    private int selectCardIndex = 0;
    private bool isOverButton = false;      //二度性防止の為のFlg
    /// <summary>
    /// Set by the owner and passed with every event. While it is true, hover leaves the highlight
    /// alone.
    /// </summary>
    private bool isSelect = false;
    /// <summary>
    /// The slot's current state. Setup sets it and SetCardEmpty changes it to SET; OnClick,
    /// OnLockClick and SetCardEmpty all check it.
    /// </summary>
    private eCardType eType;

    public event Action<bool,Card, int> onMouseAreaEvent;
    public event Action<bool,Card, int> offMouseAreaEvent;
    public event Action<bool,Card, int> onClickEvent;
    public event Action<int> onClickLockEvent;

	void Awake() {
		isOverButton = false;
		// The button stays disabled until Setup picks a state.
		assignCardButton.interactable = false;
		cardData = null;
		index = -1;
		selectCardIndex = -1;
		isSelect = false;

		assignCardButton.OnClickAsObservable().Subscribe(_ => OnClick());
		lockButton.OnClickAsObservable().Subscribe(_ => OnLockClick());
	}

    /// <summary>
    /// A null card gives an empty slot and any other card a filled one. Locked slots need the
    /// two-argument overload.
    /// </summary>
    public void Setup(Card cardData) {
        if(cardData != null){
            Setup(cardData,eCardType.SET);
        }else{    
            Setup(cardData,eCardType.EMPTY);
        }
    }

    public enum eCardType{
        LOCK,
        EMPTY,
        SET,
    }

    public void Setup(Card cardData,eCardType type){
        eType = type;
        this.cardData = cardData;
        selectObject.SetActive(false);

        // Runs in every state, including locked and empty slots where cardData may be null.
        cardEffect.Setup(this.cardData);

        switch(type){
        case eCardType.LOCK:
            // The button is enabled on a locked slot, but OnClick returns early for LOCK. Locked
            // slots report only through OnLockClick.
            assignCardButton.interactable = true;
            lockObject.SetActive(true);
            emptyObject.SetActive(false);
            charaObject.SetActive(false);
            break;

        case eCardType.EMPTY:
            assignCardButton.interactable = false;
            emptyObject.SetActive(true);
            lockObject.SetActive(false);
            charaObject.SetActive(false);
            break;

        case eCardType.SET:
            assignCardButton.interactable = true;
            emptyObject.SetActive(false);
            lockObject.SetActive(false);
            charaObject.SetActive(true);
            SetParam();
            break;
        }
    }

    /// <summary>
    /// Requires a non-null cardData; it is called from the SET branch and from SetCardEmpty.
    /// </summary>
    public void SetParam() {
        //Lv
        levelText.text = string.Format("Lv {0}", cardData.level.ToString());
        //魂
        soulText.text = string.Format("魂 {0}/{1}", cardData.soul.ToString(), cardData.maxSoul.ToString());
        //仮登用
        provisionalIcon.SetActive(cardData.provisional);

        // Each icon container is emptied and filled again, so running this for another card does
        // not stack icons. Generation and race icons are always created, whatever their value.
        ClearIcons(generationImage.transform);
        ClearIcons(raceImage.transform);
        ClearIcons(typeImage.transform);

        //世代アイコン
        {
            var genIcon = Instantiate(generationPrefab);
            genIcon.ChangeTexture(cardData.generation.ToString());
            genIcon.transform.SetParent(generationImage.transform, false);
        }

        //種族アイコン
        {
            var raceIcon = Instantiate(racePrefab);
            raceIcon.ChangeTexture(cardData.tribe.ToString());
            raceIcon.transform.SetParent(raceImage.transform, false);
        }

        //各ステータスアイコン
        bool isHoly = false;
        bool isDark = false;
        bool isIcon = false;

        // Holy wins when law and chaos are both positive. Rank 1 shows the value on the basic
        // icon, rank 2 picks the holy or dark senior prefab, and other ranks get no job icon.
        isHoly = 0 < cardData.law ? true : false;
        isDark = 0 < cardData.chaos ? true : false;

        //職業
        if (cardData.jobRank == 1) {    //初級職
            var jobIcon = Instantiate(jobPrefab);
            jobIcon.transform.SetParent(typeImage.transform, false);
            jobIcon.ChangeTexture(cardData.jobId.ToString());
            if (isHoly) {
                jobIcon.SetHolyNum(cardData.law, cardData.maxLaw);
                isIcon = true;
            }
            if (isDark && !isIcon) {
                jobIcon.SetDarkNum(cardData.chaos, cardData.maxChaos);
                isIcon = true;
            }
        }
        else if (cardData.jobRank == 2) {//上級職
            if (isHoly) {
                var jobIcon = Instantiate(jobHolyPrefab);
                jobIcon.transform.SetParent(typeImage.transform, false);
                jobIcon.ChangeTexture(cardData.jobId.ToString());
                isIcon = true;
            }
            if (isDark && !isIcon) {
                var jobIcon = Instantiate(jobDarkPrefab);
                jobIcon.transform.SetParent(typeImage.transform, false);
                jobIcon.ChangeTexture(cardData.jobId.ToString());
                isIcon = true;
            }
        }

        assignCardImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconLPath(cardData.cardId), BundleCacheLevel.MIN, false);
    }

    private void ClearIcons(Transform parent) {
        foreach (Transform child in parent) {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Only an empty slot takes a card: it switches to SET, draws the card and returns true. A
    /// locked or filled slot stays unchanged and returns false, so the caller can tell whether the
    /// card was placed.
    /// </summary>
    public bool SetCardEmpty(Card cardData) {
        bool result = false;
        if(eType == eCardType.EMPTY){
            this.cardData = cardData;
            assignCardButton.interactable = true;

            lockObject.SetActive(false);
            emptyObject.SetActive(false);
            charaObject.SetActive(true);

            SetParam();
            result = true;
            eType = eCardType.SET;
			cardEffect.Setup(this.cardData);
        }
        return result;
    }

    public bool GetSelect(){
        return isSelect;
    }

    public void SetIndex(int index) {
        this.index = index;
    }
    public void SetSelectIndex(int index){
        selectCardIndex = index;
    }

    public int GetSelectCardIndex(){
        return selectCardIndex;
    }

    public void SetSelectCard() {
        // 選択時の色変更
        isSelect = true;
        charaSelectObject.SetActive(true);
    }

    public void SetUnselectCard() {
        // 選択時の色変更解除
        isSelect = false;
        charaSelectObject.SetActive(false);

    }

    public Card GetCardData(){
        return cardData;
    }

    public int GetIndex(){
        return index;
    }

	/// <summary>
	/// Clears the selection and the placed card index, then reuses Setup to show the empty state.
	/// </summary>
	public void RemoveCard(){
		isSelect = false;
		cardData = null;
		cardEffect.Setup(cardData);
		selectCardIndex = -1;
		Setup(cardData,eCardType.EMPTY);
	}

    private void OnClickLock(){
    }

    /// <summary>
    /// Reports the selection state, card and slot index. Setup disables the button on empty slots,
    /// so clicks come from filled slots or from slots that SetCardEmpty has filled.
    /// </summary>
    private void OnClick() {
        if (eType == eCardType.LOCK) {
            return;
        }

        if (onClickEvent == null) {
            return;
        }

        onClickEvent(isSelect, cardData, index);

    }

    private void OnLockClick(){
        if(eType != eCardType.LOCK){
            return;
        }

        if (onClickLockEvent == null) {
            return;
        }

        onClickLockEvent(index);
    }

    /// <summary>
    /// The hover event fires before the selection check, so owners also hear about hover on
    /// selected slots; only the highlight is skipped for those.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData) {
        //既にフォーカスされているので発火しない
        if (isOverButton) {
            return;
        }

        //座標・ステータス送信
        if (onMouseAreaEvent != null) {
            onMouseAreaEvent(isSelect, cardData, index);
        }

        isOverButton = true;

        //配置済みなので色変更不要
        if (isSelect) {
            return;
        }

        selectObject.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData) {
        //フォーカスがない場合に発火しない
        if (!isOverButton) {
            return;
        }

        if (offMouseAreaEvent != null) {
            offMouseAreaEvent(isSelect, cardData, index);
        }

        isOverButton = false;

        //配置済みなので色変更不要
        if (isSelect) {
            return;
        }

        selectObject.SetActive(false);
    }

    /// <summary>
    /// When the general config's IsSP returns true, releasing the pointer ends the hover the same
    /// way OnPointerExit does.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData) {
        if (!ConfigService.Instance.General.IsSP()) {
            return;
        }

        //フォーカスがない場合に発火しない
        if (!isOverButton) {
            return;
        }

        if (offMouseAreaEvent != null) {
            offMouseAreaEvent(isSelect, cardData, index);
        }

        isOverButton = false;

        //配置済みなので色変更不要
        if (isSelect) {
            return;
        }

        selectObject.SetActive(false);
    }
}

}//Quavibex
