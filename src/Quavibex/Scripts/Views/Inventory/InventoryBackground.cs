/*
 * Holds the shared behaviour of the inventory category screens. It keeps the category's item list,
 * creates one ItemIconSmall per item under a ScrollPager, shows the category name with its item
 * count and limit, and opens and closes the detail panel. Initialize stores the data and calls
 * RefreshBackground, which destroys all icons and recreates them. During that rebuild the subclass
 * wires each icon through InitializeItemIcon and orders the icons through SetSortFilter, and then
 * every ViewBase is notified. Subclasses fill the panel in SetItemInfo and call SetNeedEmptyIcons
 * so the last row or page of the grid is full.
 */
namespace Quavibex
{
    using System.Collections.Generic;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// インベントリ各カテゴリー表示クラスの共通機能
    /// </summary>
    [RequireComponent(typeof(Image))]
    public abstract class InventoryBackground : MonoBehaviour
    {
        private Image image = null;

        protected string categoryName = "";

        [SerializeField]
        protected ItemSubCategory subCategoryName = null;

        protected int maxCount = 0;

        protected JsonCollection items = null;// 各カテゴリーのアイテム一覧

        [SerializeField]
        protected ItemIconSmall iconPrefab = null;// アイコンプレハブ

        [SerializeField]
        protected GameObject emptyIconPrefab = null;// 空のアイコンプレハブ

        [SerializeField]
        private ItemCount categoryInfoField = null;// カテゴリと所持数表示フィールド

        [SerializeField]
        protected GameObject iconInfoField = null;

        [SerializeField]
        protected ScrollPager scrollPager = null;// スクロールページャー

        [SerializeField]
        protected SortFilterButton sortFilterButton = null;

        protected Action<JsonObject> m_onCloseWindow = null;

        protected int m_loadBoosterType = 0;

        /// <summary>
        /// Holds the live icons in creation order; subclasses search it for the selected icon. It
        /// is cleared whenever the pager's children are destroyed.
        /// </summary>
        protected List<ItemIconSmall> icons = new List<ItemIconSmall>();// アイコン一覧
        
        public Image Image
        {
            // Looks up the Image once and caches it; RequireComponent ensures the component
            // exists.
            get { return (image != null) ? image : (image = GetComponent<Image>()); }
        }


        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="items"></param>
        /// <param name="categoryName"></param>
        public void Initialize(JsonCollection items, string categoryName, int maxCount, int loadBoosterType = 0,
            Action<JsonObject> onCloseWindow = null)
        {
            // items must be set before RefreshBackground, which builds icons from it and reads its
            // count. Optional arguments left out fall back to 0 and null, replacing any earlier
            // values.
            this.items = items;
            this.categoryName = categoryName;
            this.maxCount = maxCount;
            m_loadBoosterType = loadBoosterType;
            m_onCloseWindow = onCloseWindow;
            RefreshBackground();
            // Hidden after the refresh, so a rebuilt list starts with the detail panel closed.
            iconInfoField.SetActive(false);
        }

        /// <summary>
        /// 背景表示を最新の状態にリフレッシュする
        /// </summary>
        public virtual void RefreshBackground()
        {
            // Old icons are destroyed before new ones are created, so repeated refreshes don't
            // stack duplicates.
            DestoryItemIcons();
            CreateItemIcons(items);
            categoryInfoField.gameObject.SetActive(true);
            categoryInfoField.SetInfomation(categoryName, items.Count, maxCount);
            var views = FindObjectsOfType<ViewBase>();
            // SendMessage with DontRequireReceiver lets views that have no OnUpdateByInventory
            // method be skipped without an error.
            Array.ForEach(views, i => i.SendMessage("OnUpdateByInventory", SendMessageOptions.DontRequireReceiver));
        }
        
        /// <summary>
        /// アイコンを生成する
        /// </summary>
        /// <param name="items"></param>
        private void CreateItemIcons(JsonCollection items)
        {
            items.ForEach(item =>
            {
                ItemIconSmall icon = GameObject.Instantiate(iconPrefab);
                // Each icon is parented under the pager and its scale is reset to one before the
                // subclass wires it.
                scrollPager.SetChild(icon.gameObject);
                icon.transform.localScale = Vector3.one;
                InitializeItemIcon(item, icon);
                icons.Add(icon.GetComponent<ItemIconSmall>());
            });

            // Runs once after all icons exist, so the subclass can reorder and pad the full set.
            SetSortFilter();
        }

        /// <summary>
        /// 空のアイコンを必要数生成する
        /// </summary>
        /// <param name="currentItemNum"></param>
        protected void SetNeedEmptyIcons(int currentItemNum)
        {
            //最後のページのアイコン行数
            int lineNum = (currentItemNum / scrollPager.Content.constraintCount) + 1;

            // lineNum is the row the next item would fall on, counting from one, and a page is
            // padded to constraintCount rows of constraintCount. Example with 4 columns and 10
            // items: lineNum is 3, so 4 × (4 − 3) + (4 − 10 % 4) = 6 empty icons are added, giving
            // 16 cells.
            if (lineNum <= scrollPager.Content.constraintCount)
            {
                AddEmptyIconForPage(currentItemNum, lineNum);
            }
            else
            {
                // Past the first page, the IsSP case pads only the last row. Otherwise lineNum is
                // reduced by the rows of all earlier pages, using GetMaxPageNum, to get the row
                // within the last page.
                if (ConfigService.Instance.General.IsSP())
                {
                    AddEmptyIconForLine(currentItemNum);
                }
                else
                {
                    lineNum -= (scrollPager.GetMaxPageNum() - 1) * scrollPager.Content.constraintCount;
                    AddEmptyIconForPage(currentItemNum, lineNum);
                }
            }
        }

        private void AddEmptyIconForLine(int currentItemNum)
        {
            // Example: 4 columns and 10 items leave 2 items in the last row, so 2 empty icons are
            // added; a multiple of 4 adds none.
            int emptyNum = currentItemNum % scrollPager.Content.constraintCount;
                
            if (emptyNum == 0)
            {
                return;
            }

            emptyNum = scrollPager.Content.constraintCount - emptyNum;
            
            for (int j = 0; j < emptyNum; j++)
            {
                CreateEmptyIcon();
            } 
        }

        private void AddEmptyIconForPage(int currentItemNum, int lineNum)
        {
            //ページの最後の行数
            int emptyPageLineNum = scrollPager.Content.constraintCount - lineNum;

            //空欄の数
            int emptyNum = emptyPageLineNum * scrollPager.Content.constraintCount;
            // An exact multiple of the column count adds a full row here. With 4 columns, 8 items
            // give lineNum 3, so 4 + 4 = 8 empty icons are added, still making 16 cells.
            emptyNum += scrollPager.Content.constraintCount - (currentItemNum % scrollPager.Content.constraintCount);
            
            for (int j = 0; j < emptyNum; j++)
            {
                CreateEmptyIcon();
            }
        }

        private void CreateEmptyIcon()
        {
            GameObject emptyIcon = GameObject.Instantiate(emptyIconPrefab);
            scrollPager.SetChild(emptyIcon);
            emptyIcon.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// itemIconを全てDestoryする
        /// </summary>
        private void DestoryItemIcons()
        {
            // Only the list is cleared here; the GameObjects are destroyed through the pager,
            // which also removes any empty icons.
            icons.Clear();
            scrollPager.AllChildDestroy();
        }

        /// <summary>
        /// カテゴリ初期化
        /// </summary>
        public void ClearBackground()
        {
            // Hides the category count and removes all icons without rebuilding them.
            categoryInfoField.gameObject.SetActive(false);
            DestoryItemIcons();
        }

        /// <summary>
        /// 詳細アイテム情報表示
        /// </summary>
        public void ShowItemInfoField()
        {
            iconInfoField.SetActive(true);
        }

        /// <summary>
        /// 詳細アイテム情報非表示
        /// </summary>
        public void HideItemInfoField(bool isForce = false)
        {
            // With exactly one icon selected and no force, the panel switches back to that icon's
            // item instead of closing. Moving the pointer off another icon therefore returns the
            // panel to the selection.
            if ((GetSelectedIconNum() == 1) && (isForce == false))
            {
                SetItemInfo(icons.Find(i => i.IsSelected == true).Item);
            }
            else
            {
                iconInfoField.SetActive(false);
            }
        }

        /// <summary>
        /// ポインタが離れたときに呼ばれる
        /// </summary>
        protected void OnPointerExit()
        {
            HideItemInfoField();
        }

        /// <summary>
        /// アイコンがクリックされたときに呼ばれる
        /// </summary>
        /// <param name="item"></param>
        /// <param name="icon"></param>
        public virtual void SwitchItemInfoVisible(JsonObject item, ItemIconSmall icon)
        {
            // Shows the item when the clicked icon ends up selected; otherwise the decision falls
            // to HideItemInfoField.
            if (icon.IsSelected)
            {
                SetItemInfo(item);
            }
            else
            {
                HideItemInfoField();
            }
        }

        /// <summary>
        /// 選択されているアイコンの数
        /// </summary>
        public int GetSelectedIconNum()
        {
            return icons.FindAll(i => (i.IsSelected == true)).Count;
        }

        /// <summary>
        /// アイテムの名前を設定
        /// </summary>
        public void SetItemName(Text text, string itemName, int showCharLimit)
        {
            text.text = itemName;
            // Best fit turns on only when the name is longer than the limit. With limit 14, a
            // 20-character name gets best fit and a 14-character one doesn't.
            text.resizeTextForBestFit = ( showCharLimit < text.text.Length ) ? true : false ;
        }

        /// <summary>
        /// リソース表示用文字列を返す
        /// </summary>
        /// <param name="resource"></param>
        /// <returns></returns>
        protected string GetResourceText(long resource)
        {
            string text = resource.ToString();
            // Values above 9999999999 show as that number with a plus, so 12345678901 becomes
            // "9999999999+"; smaller values, negatives included, print as they are.
            if (resource > 9999999999)
            {
                text = "9999999999+";
            }
            return text;
        }

        /// <summary>
        /// override　し、インベントリに表示するアイコンをItemIconから生成したItemIconSmallへセットする
        /// </summary>
        /// <param name="item"></param>
        /// <param name="icon"></param>
        public abstract void InitializeItemIcon(JsonObject item, ItemIconSmall icon);

        /// <summary>
        /// 詳細アイテム情報表示
        /// </summary>
        public abstract void SetItemInfo(JsonObject item);

        /// <summary>
        /// アイコンのソートとフィルタ
        /// </summary>
        public abstract void SetSortFilter();
    }
}
