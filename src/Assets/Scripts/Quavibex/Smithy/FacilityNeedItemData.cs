/*
 * Shows one required material for a facility upgrade and records whether the player owns enough of
 * it. Setup fills the row from a FacilityBuilding.Next, and CheckResource returns the result of
 * the latest Setup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class FacilityNeedItemData : MonoBehaviour
    {
        [SerializeField]
        Text            itemNameText;
        [SerializeField]
        Text            needItemCountText;
        [SerializeField]
        Image           itemImage;
        [SerializeField]
        GameObject      needItemGameObject;

        bool            isResource;
        Quavibex.Models.FacilityBuilding.Next next;

        void Awake()
        {
            // True before any Setup, so a row that has not been set up does not fail a check.
            isResource = true;
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="next"></param>
        public void Setup( Quavibex.Models.FacilityBuilding.Next next )
        {
            this.next = next;

            //必要アイテムIDが0の場合
            if ( int.Parse(this.next.needMaterialId) <= 0 )
            {
                //鋳造品を作るときなどはset通信でアイテム減らして省しているので、非表示に対応
                //チェックに影響が出ないようにtrueで
                isResource = true;
                // needMaterialId must be numeric; an id of 0 or less hides the row and counts as
                // satisfied.
                needItemGameObject.SetActive( false );
                return;
            }

            needItemGameObject.SetActive(true);

            //テキスト
            itemNameText.text = this.next.needMaterialName;
            string nowCount = this.next.materialOwned.ToString() ;
            // Example: 5 needed and 12000 owned show "5/9999+".
            if ( this.next.materialOwned > 9999 )
            {
                nowCount = "9999+" ;
            }

            // The text shows the needed amount first, then the owned amount.
            needItemCountText.text = string.Format("{0}/{1}", this.next.materialQuantity.ToString() , nowCount );

            //アイコン
            itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(this.next.materialIconId)));

            //アイテムが足りている？
            if ( this.next.materialOwned >= this.next.materialQuantity )
            {
                isResource = true;
                needItemCountText.color = UnityEngine.Color.white;
            }
            else
            {
                // Example: 5 needed and 3 owned show "5/3" in red, and CheckResource then returns
                // false.
                isResource = false;
                needItemCountText.color = UnityEngine.Color.red;
            }
        }

        /// <summary>
        /// リソースチェック
        /// </summary>
        /// <returns></returns>
        public bool CheckResource()
        {
            return isResource;
        }
    }
}
