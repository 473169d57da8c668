/*
 * Builds a paged grid of FacilityCard objects from a list of Card data, filters and sorts it with
 * the SortFilterButton's current settings, pads it with empty placeholder icons, and saves the
 * sort/filter choice. Setup or UpdateCard store the list, CreateCard makes one FacilityCard per
 * Card in list order, and SetSortFilterCard puts the matching cards back into the pager in
 * filtered, sorted order. Selection is held as selectIndex, a position in both cards and
 * facilityAssignCards, which share the original list order, not the filtered order. Hover and
 * click events from each card are passed on through this component's three events.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

using Quavibex.Models;

namespace Quavibex
{
    /// <summary>
    /// 施設割りアサインウインドウでのカード内容表示クラス
    /// </summary>
    public class FacilityCardBase : MonoBehaviour
    {
        #region const

        /// <summary>
        /// Padding counts used by SetSortFilterCard: NeedEmptyCardNumInLine is the row size used on
        /// SP, and NeedEmptyCardNumInPage is the minimum slot count and the row size otherwise.
        /// </summary>
        public static class Constants
        {
            //ページ横最大表示数
            public const int PageWidthMaxButtonCount = 4;

            //横に表示に追加する数
            public const int NeedEmptyCardNumInLine = 4;

            //ページに表示に追加する数
            public const int NeedEmptyCardNumInPage = 8;

        }

        #endregion const

        #region define

        //カードの表示点
        [SerializeField]
        private FacilityCard cardPrefab;

        //カードのプレハブ
        [SerializeField]
        private GameObject emptyCardIconPrefab;

        /// <summary>
        /// Container that receives every card and empty icon as a child and tracks the current
        /// page.
        /// </summary>
        [SerializeField]
        private ScrollPager scrollPager;

        /// <summary>
        /// Holds the current filter, condition and order that SetSortFilterCard reads and saves.
        /// </summary>
        [SerializeField]
        private SortFilterButton sortFilterButton;

        //表示するカードの情報を一時処理する為のリスト
        List<Card> cards = null;

        //ソート、フィルターをかけたリスト
        List<Card> showCards = null;

        //表示したカードのリスト
        List<FacilityCard> facilityAssignCards = null;

        //表示したカードのリスト
        List<FacilityCard> filterFacilityAssignCards = null;

        //事前に選択したカードのインデックス
        private int selectIndex = -1;

        #endregion define

        #region functions

        /// <summary>
        /// Raised when the pointer enters a card, with that card's data, index and selection flag
        /// as the card reported them.
        /// </summary>
        public event Action<Card, int, bool> onMouseCardEvent;
        public event Action<Card, int, bool> offMouseCardEvent;
        public event Action<Card, int, bool> onClickCardEvent;

        /// <summary>
        /// Restores the last saved sort/filter code, which packs three values into decimal digits:
        /// order in the ones digit, condition in the tens and hundreds, filter from the thousands
        /// up. For example, 2051 decodes to order 1, condition 5 and filter 2. SetSortFilterCard is
        /// registered as both callbacks, so any change on the button re-sorts and re-saves.
        /// </summary>
        private void Awake()
        {
            int _code = (int)SingletonComponent<SaveDataService>.Instance.GetValue( "SelectFilterSortCardAssign" );

            int _order = _code % 10;
            int _condition = ( _code / 10 ) % 100;
            int _filter = _code / 1000;

            selectIndex = -1;

            sortFilterButton.SetupCard( (SortCard.eConditionType)_condition, (SortCard.eOrderType)_order, (FilterCard.eFilterType)_filter, SetSortFilterCard, SetSortFilterCard, SortFilterView.CardShowConditionType.All, SortFilterView.CardShowFilterType.All );
        }

        /// <summary>
        /// CreateCard must run before SetSortFilterCard, because SetSortFilterCard iterates
        /// filterFacilityAssignCards, which CreateCard sets.
        /// </summary>
        public void Setup( List<Card> cards )
        {

            this.cards = cards;
            CreateCard();

            SetSortFilterCard();

        }

        public void UpdateCard( List<Card> cards )
        {

            this.cards = cards;

            // The page is read before rebuilding because CreateCard and SetSortFilterCard both
            // force page one; it is restored at the end.
            int _page = scrollPager.GetPageNum();

            CreateCard();

            SetSortFilterCard();

            scrollPager.SetPage( _page );

        }

        private void CreateCard()
        {

            scrollPager.SetForcePageOne();

            // Destroys all pager children from any earlier build before the new cards are made.
            RemoveWindow();

            facilityAssignCards = new List<FacilityCard>();

            for( int i = 0; i < cards.Count; i++ )
            {

                FacilityCard _createCard = Instantiate( cardPrefab ) as FacilityCard;
                _createCard.gameObject.SetActive( true );

                scrollPager.SetChild( _createCard.gameObject );

                _createCard.Setup( cards[i] );
                // The index is the position in cards, which is the same position used by
                // selectIndex and the changeState methods.
                _createCard.SetIndex( i );
                _createCard.onClickEvent += OnCardClick;
                _createCard.onMouseCardEvent += OnCardMouse;
                _createCard.offMouseCardEvent += OffCardMouse;

                facilityAssignCards.Add( _createCard );
            }

            // Points at the same list as facilityAssignCards, so the next SetSortFilterCard
            // detaches every newly created card before it re-adds the ones that pass the filter.
            filterFacilityAssignCards = facilityAssignCards;

        }

        /// <summary>
        /// Rebuilds the pager contents from the current filter and sort and then saves the
        /// settings. The FacilityCard objects are reused rather than recreated, and only the empty
        /// icons are made again.
        /// </summary>
        public void SetSortFilterCard()
        {

            showCards = FilterCard.GetFilterCard( cards, sortFilterButton.CardFilterType );
            showCards = SortCard.GetCardSortList( showCards, sortFilterButton.CardConditionType, sortFilterButton.CardOrderType );

            // Cards are taken out of the pager before AllChildDestroy, because the same
            // FacilityCard objects are put back into the pager below.
            filterFacilityAssignCards.ForEach( ( facilityCard ) =>
            {
                scrollPager.RemoveChild( facilityCard.gameObject );
            } );

            scrollPager.AllChildDestroy();

            filterFacilityAssignCards = new List<FacilityCard>();

            int _setNum = 0;
            for( int i = 0; i < showCards.Count; i++ )
            {
                // Finds the FacilityCard for each sorted Card by cardSeqId and uses the first
                // match. A Card with no matching FacilityCard is left out, and _setNum counts only
                // the cards that are placed.
                for( int j = 0; j < facilityAssignCards.Count; j++ )
                {

                    if( facilityAssignCards[j].CheckCardSeqIndex( showCards[i].cardSeqId ) )
                    {
                        // Gives the card its position in the displayed order; its SetIndex
                        // position in cards is left unchanged.
                        facilityAssignCards[j].SetFilterIndex( _setNum );

                        scrollPager.SetChild( facilityAssignCards[j].gameObject );

                        filterFacilityAssignCards.Add( facilityAssignCards[j] );

                        _setNum++;
                        break;
                    }
                }
            }

            // Pads the grid with empty icons. If there are fewer than 8 cards, icons are added up
            // to 8; for example, 3 cards get 5 icons and 0 cards get 8. Otherwise the last row is
            // filled: 11 cards get 1 icon on SP (row of 4) and 5 icons elsewhere (row of 8). Exact
            // multiples get none.
            int _emptyNuminLine = ConfigService.Instance.General.IsSP() ? Constants.NeedEmptyCardNumInLine : Constants.NeedEmptyCardNumInPage;
            int _restNum = filterFacilityAssignCards.Count % _emptyNuminLine;
            if( filterFacilityAssignCards.Count < Constants.NeedEmptyCardNumInPage )
            {
                for( int i = 0; i < ( Constants.NeedEmptyCardNumInPage - filterFacilityAssignCards.Count ); i++ )
                {
                    GameObject _emptyCard = Instantiate( emptyCardIconPrefab ) as GameObject;
                    scrollPager.SetChild( _emptyCard );
                }
            }
            else if( _restNum > 0 )
            {
                for( int i = 0; i < ( _emptyNuminLine - _restNum ); i++ )
                {
                    GameObject _emptyCard = Instantiate( emptyCardIconPrefab ) as GameObject;
                    scrollPager.SetChild( _emptyCard );
                }
            }

            scrollPager.SetForcePageOne();

            // Packs the settings back into the same digits that Awake decodes: order 1, condition
            // 5 and filter 2 give 1 + 50 + 2000 = 2051. This only round-trips while order is below
            // 10 and condition is below 100.
            int _code = (int)sortFilterButton.CardOrderType + ( (int)sortFilterButton.CardConditionType * 10 ) + ( (int)sortFilterButton.CardFilterType * 1000 );
            SingletonComponent<SaveDataService>.Instance.SetValue( "SelectFilterSortCardAssign", _code );
            // The code is saved on every rebuild, including the first one in Setup.
            SingletonComponent<SaveDataService>.Instance.Save();

        }

        /**
         * 現在選択しているカードのデータを返す
         */
        public Card getSelectCard()
        {
            // Returns null when nothing is selected (selectIndex -1).
            Card _card = null;

            if( selectIndex > -1 )
            {
                _card = cards[selectIndex];
            }

            return _card;
        }

        /**
         * 選択しているカードのIndex
         */
        public int getSelectCardIndex()
        {
            return selectIndex;
        }

        /// <summary>
        /// There is no upper-bound check, so an index at or past the card count throws from the
        /// List indexer. Passing -1 just clears the index without changing any card's visuals.
        /// </summary>
        public void SetSelectCard( int selectCardIndex )
        {
            selectIndex = selectCardIndex;
            if( selectIndex > -1 && facilityAssignCards[selectIndex] != null )
            {
                facilityAssignCards[selectIndex].SetSelectCard();
            }
        }

        /**
         * カード選択の解除
         */
        public void releaseSelectCard()
        {
            // Unhighlights the selected card and resets the index to -1; does nothing when nothing
            // is selected.
            if( selectIndex > -1 )
            {
                if( facilityAssignCards[selectIndex] != null )
                {
                    facilityAssignCards[selectIndex].SetUnselectCard();
                }
                selectIndex = -1;
            }
        }

        /**
         * 選択したカードの表示ステータスを変更する
         */
        public void changeStateSelectCard( long location )
        {

            // Writes the new location into the shared Card object, then clears the highlight and
            // re-runs Setup on the card so its display reflects the location. The selection is
            // cleared afterwards.
            if( selectIndex > -1 )
            {
                if( facilityAssignCards[selectIndex] != null )
                {
                    cards[selectIndex].location = location;

                    facilityAssignCards[selectIndex].SetUnselectCard();
                    facilityAssignCards[selectIndex].Setup( cards[selectIndex] );
                }
                selectIndex = -1;
            }

        }

        public void changeStateCard( long location, int index )
        {
            // Only negative indexes are rejected. The selection is left as it is.
            if( index <= -1 )
            {
                return;
            }

            if( facilityAssignCards[index] != null )
            {
                cards[index].location = location;
                facilityAssignCards[index].Setup( cards[index] );
            }
        }

        public void changeStateCard( long location, Card card )
        {

            if( card == null )
            {
                return;
            }

            // The return inside the lambda only ends the current iteration, so every FacilityCard
            // whose cardSeqId matches is refreshed, not just the first.
            facilityAssignCards.ForEach( ( i ) =>
            {

                if( i.CheckCardSeqIndex( card.cardSeqId ) )
                {
                    card.location = location;
                    i.Setup( card );
                    return;
                }
            } );
        }

        /**
         * カードクリック時のイベント
         */
        private void OnCardClick( Card info, int index, bool isSelect )
        {

            //カードが押下された時、表示中のカードを変更
            if( !isSelect )
            {
                // When the clicked card reports it is not selected, the previously selected card's
                // highlight is cleared. selectIndex itself is not changed here; it changes only
                // through SetSelectCard or releaseSelectCard.
                if( selectIndex > -1 && facilityAssignCards[selectIndex] != null )
                {
                    facilityAssignCards[selectIndex].SetUnselectCard();
                }
            }

            if( onClickCardEvent != null )
            {
                onClickCardEvent( info, index, isSelect );
            }
        }

        /**
         * カード詳細表示する情報からの
         * オブジェクト削除
         */
        public void RemoveWindow()
        {
            // Destroys every pager child, including the FacilityCard objects, so
            // facilityAssignCards must be rebuilt (CreateCard) before it is used again.
            scrollPager.AllChildDestroy();
        }

        private void OnCardMouse( Card info, int index, bool isSelect )
        {

            // Does nothing when no listener is attached.
            if( onMouseCardEvent == null )
            {
                return;
            }

            onMouseCardEvent( info, index, isSelect );
        }

        private void OffCardMouse( Card info, int index, bool isSelect )
        {

            if( offMouseCardEvent == null )
            {
                return;
            }

            offMouseCardEvent( info, index, isSelect );
        }

        #endregion functions


    }
}
