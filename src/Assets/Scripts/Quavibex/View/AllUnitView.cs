/*
 * Shows every owned card as a paged grid of icons. On load it restores a saved sort and filter
 * choice and fetches all cards over RPC. It then builds the grid through SetCardList,
 * SetSortFilter and CreateCardList, which also saves the current choice. Selecting an icon fills
 * the info tab, shows the character and enables the detail and set-main buttons, and set-main asks
 * the server before moving the main flag locally. Detail and bulk-sale views receive
 * OnClosePopUpView as their close callback; it restores this screen and rebuilds the grid only
 * when the popup reports a changed card list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Quavibex.Models;
using UniRx;

namespace Quavibex
{
    public class AllUnitView : ViewBase
    {
        public class Context : ViewContext { }

        [SerializeField]
        AllUnitInfoTabView allUnitInfoTabView;

        [SerializeField]
        GameObject cardIconPrefab;

        [SerializeField]
        GameObject emptyCardIconPrefab;

        [SerializeField]
        HomeButtonSub homeButton;

        [SerializeField]
        SortFilterButton sortFilterButton;

        [SerializeField]
        Button setMainButton;

        [SerializeField]
        Button cardSaleButton;

        [SerializeField]
        Button detailButton;

        [SerializeField]
        Text cardCountText;

        [SerializeField]
        UICharacterUp uiCharacter;

        [SerializeField]
        ScrollPager scrollPager;

        [SerializeField]
        Canvas canvas;

        [SerializeField]
        GameObject blackFilter;

        [SerializeField]
        Button returnButton;

        /// <summary>
        /// Replaced wholesale by each fetch or by a dirty popup close; the popups are handed this
        /// list.
        /// </summary>
        List<Card> m_allCardList;
        List<AllUnitCardIcon> m_cardIconList;
        /// <summary>
        /// The current selection, kept across grid rebuilds and matched again by cardSeqId in
        /// CreateCardList.
        /// </summary>
        AllUnitCardIcon m_selectIcon;
        /// <summary>
        /// Icon of the card flagged main, recorded while building the grid; OnSetMain uses it to
        /// redraw the previous main card's icon.
        /// </summary>
        AllUnitCardIcon mainCardIcon;

        FilterCard.eFilterType m_filterType;
        SortCard.eConditionType m_sortConditionType;
        SortCard.eOrderType m_sortOrderType;

        /// <summary>
        /// Set by CreateCardList when the previous selection is still present after filtering;
        /// SetCardList clears the selection when it stays false.
        /// </summary>
        bool selectChar;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            //保存したソートフィルターのタイプを取得
            var _sortFilterType = (int)SingletonComponent<SaveDataService>.Instance.GetValue("SelectFilterSortCardAllUnit");
            var _orderType = _sortFilterType % 10;
            var _contitionType = (_sortFilterType / 10) % 100;
            var _filterType = _sortFilterType / 1000;
            
            var rpc = SingletonComponent<RpcService>.Instance;
            var responce = rpc.ObtainResponse();

            // The sort button is set up before the card fetch, and both of its callbacks rebuild
            // the grid through SetSortFilter.
            sortFilterButton.SetupCard((SortCard.eConditionType)_contitionType, (SortCard.eOrderType)_orderType, (FilterCard.eFilterType)_filterType,
                SetSortFilter, SetSortFilter, SortFilterView.CardShowConditionType.All, SortFilterView.CardShowFilterType.All);
            // The coroutine waits for the response before building the list, then forces page one
            // and wires the buttons in Initialized.
            yield return rpc.CallWait(Commands.CardBox.GetCardsAll(false), responce);
            OnRpcCardBoxGetCardsAll(responce.result);
            scrollPager.SetForcePageOne();
            Initialized();
        }

        public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
        {
            SingletonComponent<SoundService>.Instance.Play(BgmKeys.MainTheme);
        }

        /// <summary>
        /// 全英傑取得結果が帰ってきた時に呼ばれる処理
        /// </summary>
        /// <param name="result">全英傑取得結果</param>
        void OnRpcCardBoxGetCardsAll(JsonObject result)
        {
            // Builds a new list with one Card per dictionary in the response collection, then
            // rebuilds the grid.
            m_allCardList = new List<Card>();
            var cards = result.collection;
            cards.ForEach(dictionary =>
            {
                var card = new Card((JsonDictionary)dictionary);
                m_allCardList.Add(card);
            });
            blackFilter.SetActive(false);
            SetCardList();
        }

        void OnSetMain()
        {
            // Walks every card. The card with the selected cardSeqId gains the main flag, and its
            // icon and info tab are refreshed. Any other card still flagged main loses the flag,
            // and the previous main icon is redrawn if one is known. The selected icon then
            // becomes mainCardIcon.
            var selectCard = m_selectIcon.GetCardInfo();
            for (int _i = 0; _i < m_allCardList.Count; _i++)
            {
                if (selectCard.cardSeqId == m_allCardList[_i].cardSeqId)
                {
                    m_allCardList[_i].mainCard = true;
                    selectCard.mainCard = true;
                    allUnitInfoTabView.Setup(m_allCardList[_i]);
                    setMainButton.interactable = false;
                    m_selectIcon.Setup(m_allCardList[_i]);
                }
                else if (m_allCardList[_i].mainCard)
                {
                    m_allCardList[_i].mainCard = false;
                    if (mainCardIcon != null)
                    {
                        mainCardIcon.Setup(m_allCardList[_i]);
                    }
                }
            }
            mainCardIcon = m_selectIcon;
        }

        /// <summary>
        /// 初期設定
        /// </summary>
        void Initialized()
        {
            // Buttons are subscribed once per load. The info panel, the character and both
            // selection buttons stay hidden or disabled until an icon is chosen.
            SetButton();

            allUnitInfoTabView.gameObject.SetActive(false);
            uiCharacter.gameObject.SetActive(false);
            setMainButton.interactable = false;
            detailButton.interactable = false;
        }

        /// <summary>
        /// ボタン設定
        /// </summary>
        void SetButton()
        {
            //詳細ボタン
            detailButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickCharDetailButton();
            });
            //メインに設定するボタン
            setMainButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickSetMainButton();
            });
            //カード売却ボタン
            cardSaleButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickCardSaleButton();
            });
            //ホームボタンの設定
            homeButton.Setup();
            //ホームボタンを押した時のイベント登録
            homeButton.onClickEvent += OnClickBackButton;
            //戻るボタンのイベント登録
            returnButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickBackButton();
            });
        }

        /// <summary>
        /// カードアイコンがクリックされた時に呼ばれる処理
        /// </summary>
        /// <param name="icon">アイコン情報</param>
        void OnClickCardIcon(AllUnitCardIcon icon)
        {
            SelectCard(icon);
        }

        void SelectCard(AllUnitCardIcon icon)
        {
            if (m_selectIcon != null)
            {
                m_selectIcon.SetSelectFrameActive(false);
            }
            m_selectIcon = icon;
            m_selectIcon.SetSelectFrameActive(true);
            allUnitInfoTabView.Setup(icon.GetCardInfo());
            uiCharacter.gameObject.SetActive(true);
            uiCharacter.ShowCharacter(icon.GetCardInfo().cardId);
            var id = new CardHelper.CardIdInfo(icon.GetCardInfo().cardId);
            // The rarity tier picks the character effect: 5 and up plays "rare", 3 and 4 play
            // "normal", and anything below 3 stops the effect. Example: rarity 4 gives "normal".
            int rarity = int.Parse(id.Rarity.ToString());
            if(rarity >= 5) // Rarity 5以上
            {
                uiCharacter.PlayEffect("rare");
            }
            else if (rarity >= 3) // Rarity 3以上
            {
                uiCharacter.PlayEffect("normal");
            }
            else
            {
                uiCharacter.StopEffect();
            }
            allUnitInfoTabView.gameObject.SetActive(true);
            // A card that is already main, or is marked provisional, cannot be made main.
            if (icon.GetCardInfo().mainCard || icon.GetCardInfo().provisional)
            {
                setMainButton.interactable = false;
            }
            else
            {
                setMainButton.interactable = true;
            }
            detailButton.interactable = true;
        }

        /// <summary>
        /// カードリストを設定する
        /// </summary>
        void SetCardList()
        {
            // selectChar is cleared before the rebuild so that only a match found in
            // CreateCardList keeps the selection. Without a match, the panels are hidden and the
            // selection is dropped.
            m_cardIconList = new List<AllUnitCardIcon>();
            selectChar = false;
            SetSortFilter();

            if (m_selectIcon == null || !selectChar || m_cardIconList.Count <= 0)
            {
                allUnitInfoTabView.gameObject.SetActive(false);
                uiCharacter.gameObject.SetActive(false);
                setMainButton.interactable = false;
                detailButton.interactable = false;
                m_selectIcon = null;
            }

            var status = SingletonComponent<UserService>.Instance.status;
            cardCountText.text = status.cardCount + "/" + status.maxCardCount;
            // The count turns red only when it exceeds the limit; an equal count stays white.
            if (status.maxCardCount < status.cardCount)
            {
                cardCountText.color = Color.red;
            }
            else
            {
                cardCountText.color = Color.white;
            }
        }

        /// <summary>
        /// フィルター・ソートをセットする
        /// </summary>
        void SetSortFilter()
        {
            var setCards = FilterCard.GetFilterCard(m_allCardList, sortFilterButton.CardFilterType);
            setCards = SortCard.GetCardSortList(setCards, sortFilterButton.CardConditionType, sortFilterButton.CardOrderType);
            CreateCardList(setCards);

            //フィルター・ソートタイプを並び替え
            int sortFilterType = (int)sortFilterButton.CardOrderType + (int)sortFilterButton.CardConditionType * 10 + (int)sortFilterButton.CardFilterType * 1000;
            //保存
            SingletonComponent<SaveDataService>.Instance.SetValue("SelectFilterSortCardAllUnit", sortFilterType);
            SingletonComponent<SaveDataService>.Instance.Save();
        }

        /// <summary>
        /// カードリストを作成する処理
        /// </summary>
        /// <param name="setCards">出力カードリスト</param>
        void CreateCardList(List<Card> setCards)
        {
            selectChar = false;
            //先に子供をすべて撤去しておく。
            scrollPager.AllChildDestroy();
            m_cardIconList = new List<AllUnitCardIcon>();
            foreach (var setCard in setCards)
            {
                var child = GameObject.Instantiate(cardIconPrefab);
                scrollPager.SetChild(child);

                var icon = child.GetComponent<AllUnitCardIcon>();
                icon.Setup(setCard);
                icon.SetLockButtonEnable();
                icon.SetEventClick(OnClickCardIcon);
                m_cardIconList.Add(icon);
                // A long press on an icon opens the detail view for that icon's card without
                // changing the selection.
                var longPointerTrigger = icon.GetComponentInChildren<ObservableLongPointerDownTrigger>();
                longPointerTrigger.IntervalSecond = ObservableLongPointerDownTrigger.LongPressSecond; //長押し時間を設定
                longPointerTrigger.OnLongPointerDownAsObservable().Subscribe(_ =>
                {
                    OnClickCharDetailButton(icon.GetCardInfo());
                });
                // Selects the previously chosen card again when it survives the filter, matching
                // by cardSeqId because the icon objects are new.
                if (m_selectIcon != null && m_selectIcon.GetCardInfo().cardSeqId == setCard.cardSeqId)
                {
                    SelectCard(icon);
                    selectChar = true;
                }
                if (setCard.mainCard == true)
                {
                    mainCardIcon = icon;
                }
            }
            // Pads the grid with empty icons. Under 8 cards it fills up to 8; otherwise it fills
            // the last row to a multiple of the column count, which is 4 when IsSP and 8
            // otherwise. Example: 13 cards with 8 columns leave 5, so 3 empties make 16; 6 cards
            // get 2 empties with either column count.
            var column = ConfigService.Instance.General.IsSP() ? 4 : 8;
            var amari = setCards.Count % column;
            
            if (setCards.Count < 8)
            {
                for (int _i = 0; _i < (8 - setCards.Count); _i++)
                {
                    var child = GameObject.Instantiate(emptyCardIconPrefab);
                    scrollPager.SetChild(child);
                }
            } else if (amari > 0)
            {
                for (int i = 0; i < column - amari; i++)
                {
                    var child = GameObject.Instantiate(emptyCardIconPrefab);
                    scrollPager.SetChild(child);
                }
            }

        }

        void OnUpdateByMailBox()
        {
            // 非表示の場合mailBoxから切り替えた際には更新処理は行わない。
            // このケースは要望でなかった為に実装しなかった。
            if (!canvas.gameObject.activeSelf)
            {
                return;
            }
            var rpc = SingletonComponent<RpcService>.Instance;
            rpc.Call(Commands.CardBox.GetCardsAll(false), result =>
            {
                OnRpcCardBoxGetCardsAll(result);
              // カウントが結果によって変わるのでページ数を強制的に1にしておく。
              scrollPager.SetForcePageOne();
            });
        }

        public void SetAllUnitView(List<Card> cardAdd, bool isDirty)
        {
            OnClosePopUpView(cardAdd, isDirty);
        }

        void OnClosePopUpView(List<Card> cardAdd, bool isDirty)
        {
            // Undoes what the detail and sale popups hid: the canvas and home button come back and
            // the black filter goes away.
            canvas.gameObject.SetActive(true);
            homeButton.HomeButtonLwf.gameObject.SetActive(true);
            blackFilter.SetActive(false);
            if (isDirty)
            {
                //カードリストを再作成
                m_allCardList = cardAdd;
                SetCardList();
                // The new list is also passed to an open CardSaleBulkView or SynthesisView, each
                // found by type, when one exists.
                var cardSaleBulkView = FindObjectOfType<CardSaleBulkView>();
                if (cardSaleBulkView != null)
                {
                    cardSaleBulkView.SetChengeSelectCard(m_allCardList);
                }
                var synthesisView = FindObjectOfType<SynthesisView>();
                if (synthesisView != null)
                {
                    synthesisView.SetChengeSelectCard(m_allCardList);
                }
            } else
            {
                if (m_cardIconList != null)
                {
                    // When nothing changed, the grid is kept and only each icon's effect is
                    // refreshed.
                    for (int i = 0; i < m_cardIconList.Count; i++)
                    {
                        m_cardIconList[i].UpdateEffect();
                    }
                }
            }
        }

        /// <summary>
        /// メインにするボタンが押されたときに呼ばれる処理
        /// </summary>
        void OnClickSetMainButton()
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            // The local main flag is moved only inside the callback, after the server call
            // returns.
            rpc.Call(Commands.CardBox.SetMain(m_selectIcon.GetCardInfo().cardSeqId), result =>
            {
                OnSetMain();
            });
        }

        /// <summary>
        /// カード売却ボタンが押されたときに呼ばれる処理
        /// </summary>
        void OnClickCardSaleButton()
        {
            var context = new CardSaleBulkView.Context();
            context.cardAll = m_allCardList;
            context.closeWindowAllUnit = OnClosePopUpView;
            // Opened as a modal with this list and with OnClosePopUpView as its close callback;
            // the home button stays hidden until that callback runs.
            SingletonComponent<ViewService>.Instance.AddModalView(context);
            homeButton.HomeButtonLwf.gameObject.SetActive(false);
        }

        /// <summary>
        /// キャラクター詳細ボタンが押されたときに呼ばれる処理
        /// </summary>
        void OnClickCharDetailButton(Card card = null)
        {
            // With no argument, as from the detail button, the selected icon's card is used; the
            // long-press path passes its own card.
            if (card == null)
            {
                card = m_selectIcon.GetCardInfo();
            }
            var context = new AllUnitInfoView.Context();
            context.selectCard = card;
            context.cardAll = m_allCardList;
            context.closeWindow = OnClosePopUpView;
            context.subButtonEnable = true;
            context.closeType = AllUnitInfoView.CloseButtonType.List;
            context.bgType = AllUnitInfoView.BackgroundType.Image;
            context.bgKey = "allunit";
            
            // Unlike the sale popup, this is added as a full view and this screen's canvas is
            // hidden; OnClosePopUpView shows it again.
            SingletonComponent<ViewService>.Instance.AddView(context);
            homeButton.HomeButtonLwf.gameObject.SetActive(false);
            blackFilter.SetActive(true);
            canvas.gameObject.SetActive(false);
        }

        /// <summary>
        /// 戻るボタンが押された時に呼ばれる処理
        /// </summary>
        void OnClickBackButton()
        {
            SingletonComponent<ViewService>.Instance.ChangeView(new HomeView.Context());
        }
    }
}
