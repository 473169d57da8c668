/*
 * Builds and refreshes the scrolling list of shop rows: one Event161013ShopBuyItemField per shop,
 * placed through the scroll pager and set up with its index and the current currency. The window
 * relays each row's change click through its own onClickChangeEvent, without the row index. Setup
 * must run first, because it creates itemFieldList, which UpdateItem reads.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Quavibex
{
    public class Event161013ShopBuyItemWindow : MonoBehaviour
    {
        #region prefab variable 

        //ショップアイテムのプレハブ
        [SerializeField]
        private Event161013ShopBuyItemField itemPrefab;
        //accordionコンテンツ
        [SerializeField]
        private GameObject contentGameObject;
        [SerializeField]
        private ScrollPagerLimit scrollPager;

        #endregion prefab variable

        #region private variable 

        //受け取ったアイテム保管
        private List<Event161013ShopBuyItemField> itemFieldList;
        private List<Models.Shop> shops;

        //所持金
        public long currency;

        #endregion private variable

        #region public 変数

        public event Action<Models.Shop, Models.Shop.Price, int> onClickChangeEvent;

        #endregion public 変数

        #region public function 

        //UI設定
        public void Setup(List<Models.Shop> shops, long currency)
        {
            this.currency = currency;
            this.shops = shops;

            this.itemFieldList = new List<Event161013ShopBuyItemField>();

            // Rows are matched to shops by index, so row i shows shops[i].
            for (int i=0 ; i< shops.Count; i++)
            {
                //itemPrefabをゲーム上に作って
                var itemField = Instantiate(itemPrefab);
                //scrollpagerに代入
                this.scrollPager.SetChildAll(itemField.gameObject);
                itemField.Setup(shops[i], i, this.currency);
                itemField.onClickChangeEvent += onChangeClick;

                this.itemFieldList.Add(itemField);
            }
            // Called once, after every row has been added.
            scrollPager.CheckParent();
        }

        //UI設定
        public void UpdateItem(List<Models.Shop> shops, long currency)
        {
            this.currency = currency;
            this.shops = shops;
            for (int i = 0; i < shops.Count; i++)
            {
                // Existing rows are refreshed in place and extra shops get new rows. Rows beyond
                // shops.Count are neither updated nor removed.
                if (this.itemFieldList.Count > i)
                {
                    this.itemFieldList[i].Setup(shops[i], i, this.currency);
                }
                else
                {
                    //itemPrefabをゲーム上に作って
                    var itemField = Instantiate(itemPrefab);
                    //scrollpagerに代入
                    this.scrollPager.SetChildAll(itemField.gameObject);
                    itemField.Setup(shops[i], i, this.currency);
                    itemField.onClickChangeEvent += onChangeClick;

                    this.itemFieldList.Add(itemField);
                }

            }
        }

        //リスト削除の呼び出し
        public void DestroyList()
        {
            // Only the pager destroys its children; itemFieldList keeps its references.
            this.scrollPager.AllChildDestroy();
        }

        #endregion public function

        #region private function

        //変えるボタンがクリックされたとき
        private void onChangeClick(Models.Shop shop, Models.Shop.Price price, int itemNum, int itemIndex)
        {
            if (this.onClickChangeEvent == null) { return; }

            // The row index is dropped here; subscribers get only the shop, price and count.
            this.onClickChangeEvent(shop, price, itemNum);
        }
        #endregion private function
    }
}
