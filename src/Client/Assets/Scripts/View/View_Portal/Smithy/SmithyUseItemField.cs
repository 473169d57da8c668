/*
 * Rebuilds the row of in-use item icons from the user status's effects list, giving each icon its
 * index and the shared tooltip.
 */
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class SmithyUseItemField : MonoBehaviour
    {
        [SerializeField] private SmithyUseItemButton     useItemPrefab;
        [SerializeField] private GameObject         useItemContent;
        [SerializeField] private UseItemIndicator        useTooltip;
        

        // 使用中アイテムの Field を印下するだけ
        public void Setup()
        {
            SetField();
        }

        private void SetField()
        {
            // 一度掃除してから生成
            foreach( Transform t in useItemContent.transform )
                Destroy( t.gameObject );

            var status = SingletonComponent<UserService>.Instance.status;

            var items = status.effects;

            for( int i = 0; i < items.Count; i++ )
            {
                var obj = Instantiate( useItemPrefab );
                obj.transform.SetParent( useItemContent.transform, false );
                obj.onOverEvent += OnOverlick;
                
                // Each effect's dictionary is wrapped in a new ItemBox; the index i sets the
                // tooltip position.
                var item = new ItemBox(items[i].dictionary);

                obj.Setup( item , i );
                obj.SetTooltip( useTooltip );
            }
        }

        private void OnOverlick( ItemBox item, int index )
        {
        }
    }
}
