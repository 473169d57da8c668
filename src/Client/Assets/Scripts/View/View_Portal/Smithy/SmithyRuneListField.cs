/*
 * Builds a paged scroll list of rune buttons from a list of ItemBox entries, pads the grid with
 * empty placeholder icons, and tracks which single rune is selected. Setup stores the list and
 * rebuilds everything. Each button reports clicks back through onRuneClick, which moves the
 * selection highlight and raises onClickRuneEvent for the owner. The owner later calls
 * GetSDeleteSelectRuneList to take one unit of the selected rune out of the same list it passed
 * in. runeIndex is -1 while nothing is selected.
 */
using System;
using System.Collections.Generic;
using Quavibex.Models;
using UnityEngine;

namespace Quavibex
{
    public class SmithyRuneListField : MonoBehaviour
    {
        public static class Constants
        {
            public const int        PageMaxButtonCount  = 30;
            public const int        PageHeight          = 239;
        }

        private enum eRequestType
        {
            GetEquipmets,
        }
        
        [SerializeField] private ScrollPager scrollPager;
        [SerializeField] private SmithySelectRuneButton buttonPrefab;
        [SerializeField] private GameObject emptyRunePrefab;
        
        private List<SmithySelectRuneButton> runeButtons;
        private List<ItemBox> runeDatas;
        
        /// <summary>
        /// Index into runeButtons and runeDatas of the selected rune; -1 means none, and
        /// GetSelectRune, GetSDeleteSelectRuneList and onRuneClick check for that before indexing.
        /// </summary>
        private int     runeIndex = -1;

        public event Action<ItemBox, int> onClickRuneEvent;

        

        public void Setup( List<ItemBox> runes )
        {
            // Keeps the caller's list reference, not a copy, so GetSDeleteSelectRuneList later
            // changes the caller's list too.
            runeDatas = runes;
            SetList();
        }

        void SetList()
        {
            // Clears every child of the pager, placeholders included, so repeated Setup calls do
            // not stack old buttons.
            DestroyButton();

            // Recreated before the null check, so later calls find an empty list rather than null
            // when runes is null.
            runeButtons = new List<SmithySelectRuneButton>();

            if( runeDatas == null ) return;

            for( int i = 0; i < runeDatas.Count; i++ )
            {
                var obj =               Instantiate( buttonPrefab );
                scrollPager.SetChild(   obj.gameObject );
                
                obj.Setup( runeDatas[i], i );
                obj.onClickRuneEvent += onRuneClick;
                
                runeButtons.Add( obj );
            }
            
            // The first rune is selected and announced automatically, so listeners show a rune as
            // soon as the list is built.
            if( runeButtons.Count > 0 )
            {
                runeButtons[0].SetSelectButton();
                runeIndex = 0;
                
                if( onClickRuneEvent != null )
                    onClickRuneEvent( runeDatas[0], runeIndex );
            }
            
            SetNeedEmptyIcons();
        }

        private void        SetNeedEmptyIcons()
        {
            // Counts the rows the buttons use, with a partial last row counted; a full last row
            // also adds one. With constraintCount 5, 7 runes give 7/5+1 = 2 and 10 runes give 3.
            var lineNum =       runeButtons.Count / scrollPager.Content.constraintCount + 1;
            
            // If all rows fit within constraintCount rows, the first page is padded out; under
            // IsSP only the last row is padded; otherwise the row count is first made relative to
            // the last page.
            if( lineNum <= scrollPager.Content.constraintCount )
                AddEmptyIconForPage( runeButtons.Count, lineNum );
            else
            if(  ConfigService.Instance.General.IsSP() )
				AddEmptyIconForLine( runeButtons.Count );
			else
			{
				// Turns the total row count into a row on the last page. Example: constraintCount
				// 5, 27 runes and GetMaxPageNum returning 2 give 6 - 5*1 = 1.
				lineNum -= scrollPager.Content.constraintCount * ( scrollPager.GetMaxPageNum() - 1 );
				AddEmptyIconForPage( runeButtons.Count, lineNum );
			}
        }
        
        private void        AddEmptyIconForLine( int currentItemNum )
        {
            // Fills only the last partial row: 7 items with constraintCount 5 leave a remainder of
            // 2, so 3 placeholders are added; a multiple of 5 adds none.
            var diff =  currentItemNum % scrollPager.Content.constraintCount;
            if( diff == 0 ) return;
            
            var needCount = scrollPager.Content.constraintCount - diff;
            
            for( int i = 0; i < needCount; i++ )
                CreateEmptyIcon();
        }

        private void        AddEmptyIconForPage( int currentItemNum, int lineNum )
        {
            // Pads the remaining rows of the page plus the rest of the current row. With
            // constraintCount 5, 7 items and lineNum 2: 3 rows give 15, plus 5 - 2 = 3, so 18
            // placeholders and 25 slots in all. With 10 items and lineNum 3 it adds 10 + 5 = 15.
            var needLine =  scrollPager.Content.constraintCount - lineNum;
            var needCount = needLine * scrollPager.Content.constraintCount;
            
            needCount +=    scrollPager.Content.constraintCount - ( currentItemNum % scrollPager.Content.constraintCount );
            
            for( int i = 0; i < needCount; i++ )
                CreateEmptyIcon();
        }

        private void CreateEmptyIcon()
        {
            var obj =       Instantiate( emptyRunePrefab );
            scrollPager.SetChild( obj );
            obj.transform.localScale = Vector3.one;
        }
        
        public void resetSelectRune()
        {
            // Only clears the stored index; the button keeps its selected look.
            runeIndex = -1;
        }

        public ItemBox GetRune( int runeIndex )
        {
            ItemBox obj = null;

            if (runeButtons.Count > runeIndex)
            {
                obj = runeButtons[runeIndex].GetRune();     
            }

            return obj;
        }

        public void SetSelectRune( int runeIndex )
        {
            // Indices at or beyond the button count are ignored.
            if (runeButtons.Count <= runeIndex) return;
            
            runeButtons[runeIndex].SetSelectButton();

            this.runeIndex = runeIndex;
        }

        public void SetUnSelectRune( int runeIndex )
        {
            if( runeButtons[runeIndex] == null ) return;        // 既に削除されてしまっているなら処理を抜ける

            runeButtons[runeIndex].SetUnSelectButton();

            this.runeIndex = -1;
        }

        public int GetSelectRuneIndex()
        {
            return runeIndex;
        }

        public ItemBox GetSelectRune()
        {
            ItemBox runeIndex = null;

            if( this.runeIndex > -1 && runeButtons.Count > this.runeIndex )
                runeIndex = runeButtons[this.runeIndex].GetRune();

            return runeIndex;
        }

        public List<ItemBox> GetSDeleteSelectRuneList()
        {
            // Takes one unit of the selected rune: a quantity above 1 is decremented, otherwise
            // the entry is removed. Buttons are not rebuilt and runeIndex is left as it is.
            if( runeIndex > -1 && runeDatas.Count > runeIndex )
            {
                if( runeDatas[runeIndex].quantity > 1 )
                {
                    runeDatas[runeIndex].quantity -= 1;   
                }
                else
                {
                    runeDatas.RemoveAt( runeIndex );
                }
            }
            return runeDatas;
        }
        
        protected void DestroyButton( )
        {
            scrollPager.AllChildDestroy();
        }
        
        /// <summary>
        /// isSelect comes from the clicked button, so a click on the button that is already
        /// selected is ignored.
        /// </summary>
        private void onRuneClick( ItemBox rune, int index, bool isSelect )
        {
            // 選択中は処理を抜ける
            if( isSelect ) return;
            
            // Unhighlights the previous selection before highlighting the new one, so only one
            // button shows as selected.
            if( runeIndex > -1 )
                runeButtons[runeIndex].SetUnSelectButton();
            
            runeButtons[index].SetSelectButton();
            
            runeIndex = index;

            if( onClickRuneEvent != null )
                onClickRuneEvent( rune, runeIndex );
        }
    }
}
