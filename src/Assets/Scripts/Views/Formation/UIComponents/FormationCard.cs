/*
 * Displays one card on the formation screen and tracks whether it is the selected one. Setup fills
 * every icon and text from a Card and wires the button click. Unless TutorialService's already
 * flag is set, it also wires a long press that opens the character detail on FormationView, then
 * runs the availability check. Selection is exclusive across the static FormationView.cards list,
 * and the availability check reads FormationView's static deck data. Click, pointer-over and
 * pointer-out are forwarded to single handlers that callers install through the SetEvent methods.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using UniRx;
using Quavibex.Models;

namespace Quavibex
{
    public class FormationCard : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] Image characterImage = default;
        [SerializeField] RaceIcon raceIcon = default;
        [SerializeField] JobIconManager jobIcon = default;
        [SerializeField] SquadIcon squadIcon = default;
        [SerializeField] GenerationIcon generationIcon = default;
        [SerializeField] Image mainCardIcon = default;
        [SerializeField] Image provisionalIcon = default;
        [SerializeField] Text soulText = default;
        [SerializeField] Text levelText = default;
        [SerializeField] Image mouseOnFilter = default;
        [SerializeField] Image selectedFilter = default;
        [SerializeField] Image cannotSelectFilter = default;
        [SerializeField] SwitchableImage cannotSelectReason = default;
        [SerializeField] CardEffect cardEffect = default;
        Button cardButton;
        public Button CardButton
        {
            get
            {
                // Looks the Button up once and caches it; SetButtonAvailablity and the pointer
                // handlers read it through this property.
                return cardButton == null ? cardButton = GetComponent<Button>() : cardButton;
            }
        }
        /// <summary>
        /// Cleared by Setup and whenever another card is selected, since selection is exclusive
        /// across FormationView.cards.
        /// </summary>
        public bool isSelected { get; private set; }

        public Card Info { get; private set; }

        public void Setup(Card info)
        {
            Info = info;

            // 効果発動。先に設定して表示する。
            cardEffect.Setup(info);

            // キャラクターの写真を表示する
            characterImage.sprite = SingletonComponent<AssetBundleService>.Instance
                .LoadAsset<Sprite>(ImageHelper.GetCardIconLPath(info.cardId));
            // 種族マークを表示し、設定する
            raceIcon.ChangeTexture(info.tribe.ToString());
            // 職業マークを表示し、設定する
            jobIcon.Setup(info);
            // 部隊アイコンを表示し、設定する
            if (0 <= info.deckIndex && info.deckIndex <= 9)
            {
                // Deck indexes 0 to 9 show as squad numbers 1 to 10, e.g. deckIndex 3 shows "4".
                squadIcon.ChangeTexture((info.deckIndex + 1).ToString());
            }
            else
            {
                // Any index outside 0 to 9 hides the squad icon instead.
                squadIcon.gameObject.SetActive(false);
            }
            // 世代マークを表示し、設定する
            generationIcon.ChangeTexture(info.generation.ToString());
            // 主カードマークを表示し、設定する
            mainCardIcon.gameObject.SetActive(info.mainCard);
            // 仮カードマークを表示し、設定する
            provisionalIcon.gameObject.SetActive(info.provisional);
            // ソウルを表示し、設定する
            soulText.text = info.soul + "/" + info.maxSoul;
            // レベルを表示し、設定する
            levelText.text = info.level.ToString();
            // Filterの表示位置を設定し、最初は非表示にしておく
            isSelected = false;
            selectedFilter.gameObject.SetActive(false);

            // カードをクリックしたらクリックに対する処理をする
            GetComponent<Button>().OnClickAsObservable().Subscribe(unit =>
            {
                // A click runs the same path as OnClickFormationCard: toggle the appearance, then
                // notify the click handler.
                OnClickFormationCard();
            }).AddTo(this);

            // カードが選択不可能であるならばFormationCardに選択不可能を示す画像をつける
            SetButtonAvailablity();

            // 長押しでキャラ情報ウィンドウ展開
            if (!SingletonComponent<TutorialService>.Instance.already)
            {
                // The press duration comes from the trigger's LongPressSecond constant.
                var cardTrigger = GetComponent<ObservableLongPointerDownTrigger>();
                cardTrigger.IntervalSecond = ObservableLongPointerDownTrigger.LongPressSecond;
                cardTrigger.OnLongPointerDownAsObservable().Subscribe(_ =>
                {
                    // Opens the detail window for whatever Info holds when the press fires.
                    FindObjectOfType<FormationView>().OpenCharacterDetail(Info);
                });
            }
        }

        public void OnClickFormationCard()
        {
            // The appearance changes first, so the click handler sees isSelected already toggled.
            ChangeButtonAppearance();

            // 真偽を切り替え、イベントを発火
            if (m_eventClick != null) m_eventClick(Info);
        }

        /// <summary>
        ///  ボタンの見た目を変える
        /// </summary>
        public void ChangeButtonAppearance()
        {
            // 未選択の状態から選択したとき
            if (!isSelected)
            {
                // 今選択しているものを全て解除する
                FormationView.cards.ForEach(i => i.selectedFilter.gameObject.SetActive(i.isSelected = false));
                // Every other card was cleared just above, so at most one card in
                // FormationView.cards stays selected; the mouse-over filter is hidden so it does
                // not overlap the selected filter.
                isSelected = true;
                selectedFilter.gameObject.SetActive(isSelected);
                mouseOnFilter.gameObject.SetActive(!isSelected);

            }
            // 選択した状態でもう一度押されたら
            else
            {
                // Clicking the selected card again deselects it and brings back the mouse-over
                // filter, since the pointer is still over it.
                isSelected = false;
                selectedFilter.gameObject.SetActive(isSelected);
                mouseOnFilter.gameObject.SetActive(!isSelected);
            }
        }

        /// <summary>
        /// Selects without toggling, so calling it on an already selected card keeps it selected;
        /// unlike a click, it fires no event.
        /// </summary>
        public void SelectCard()
        {
            // 今選択しているものを全て解除する
            FormationView.cards.ForEach(i => i.selectedFilter.gameObject.SetActive(i.isSelected = false));
            isSelected = true;
            selectedFilter.gameObject.SetActive(isSelected);
            mouseOnFilter.gameObject.SetActive(!isSelected);
        }

        /// <summary>
        /// ok, ng判定を行う関数
        /// 丸判定するときに非表示カードが何かを処理するために作った関数
        /// </summary>
        public void SetButtonAvailablity()
        {
            // 現在ソウル0のキャラを手札配置からも移動できるようにしたため、
            // 削除されていなく、かつソウル0地帯にいないキャラならばロストとして扱う
            if (Info.soul == 0 && Info.location != 6) Info.location = 8;

            // 未配置スロットが1つのとき、隊長だったら選ばせない
            if (Info.deckIndex == 0 &&
                FormationView.DeckInfoList[0].cards.Count <= 1 &&
                FormationView.showedDeckIndex != 0)
            {
                // Reached only for deck index 0 while a different deck is on screen and deck 0
                // holds at most one card. The card is locked, and the reason image is picked from
                // Info.location, which may already have been rewritten to 8 above when soul is 0.
                cannotSelectReason.gameObject.SetActive(true);
                cannotSelectReason.ChangeTexture(Info.location.ToString());
                cannotSelectReason.Image.SetNativeSize();

                CardButton.interactable = false;
            }
            // 上記以外
            else if (Info.location != 0)
            {

                // Any other nonzero location also shows its reason image. The button stays
                // clickable only for location 1 on a card whose deckIndex differs from the shown
                // deck: location 1, deckIndex 2, shown deck 0 stays clickable, while deckIndex 0
                // with deck 0 shown is locked.
                cannotSelectReason.gameObject.SetActive(true);
                cannotSelectReason.ChangeTexture(Info.location.ToString());
                cannotSelectReason.Image.SetNativeSize();

                // ソウル地帯だったら配置カードだった場合は居続けられるようにする
                CardButton.interactable =
                    Info.location == 1 &&
                    !(Info.deckIndex == FormationView.showedDeckIndex);
            }
            else
            {
                // Location 0 is clickable; the reason image is not touched here, so it keeps
                // whatever state an earlier call left.
                CardButton.interactable = true;
            }

            // The dark filter mirrors the final interactable value of whichever branch ran.
            cannotSelectFilter.gameObject.SetActive(!CardButton.interactable);

            // 選択不可能ならマウスオンとクリックされた際のFilterは非表示にしておく
            if (!CardButton.interactable)
            {
                // Clearing both filters keeps a locked card from showing hover or selection;
                // isSelected itself is left unchanged.
                mouseOnFilter.gameObject.SetActive(false);
                selectedFilter.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Sets interactable and the filter directly, without re-running the location rules or
        /// touching the reason image.
        /// </summary>
        public void SetProvisionalSelect(bool isSelect)
        {
            CardButton.interactable = isSelect;
            cannotSelectFilter.gameObject.SetActive(!isSelect);
        }

        #region Event
        private event Action<Card> m_eventClick;

        /// <summary>
        /// Assignment replaces any previous handler rather than adding to it; the same holds for
        /// the other two setters.
        /// </summary>
        public void SetEventClick(Action<Card> eventClick)
        {
            m_eventClick = eventClick;
        }

        private event Action<Card> m_eventMouseOver;

        public void SetEventMouseOver(Action<Card> eventMouseOver)
        {
            m_eventMouseOver = eventMouseOver;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Nothing happens without a mouse-over handler or while the Button component is
            // disabled. A non-interactable card still raises the event but shows no hover filter.
            if (m_eventMouseOver != null && CardButton.enabled)
            {
                // 選択していたらmouseOnFilterを表示させない
                // Buttonが有効のモノのみFilterを表示させる
                if (!isSelected && CardButton.interactable)
                {
                    mouseOnFilter.gameObject.SetActive(true);
                }

                m_eventMouseOver(Info);
            }
        }

        private event Action<Card> m_eventMouseOut;

        public void SetEventMouseOut(Action<Card> eventMouseOut)
        {
            m_eventMouseOut = eventMouseOut;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // The hover filter is hidden every time, even when no handler is set.
            mouseOnFilter.gameObject.SetActive(false);
            if (m_eventMouseOut != null && CardButton.enabled)
            {
                m_eventMouseOut(Info);
            }
        }
        #endregion
    }
}
