/*
 * Writes a category label, a current count and a maximum count into three text fields, with the
 * counts shown as plain integers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class ItemCount : MonoBehaviour
    {
        [SerializeField]
        private Text category;

        [SerializeField]
        private Text count;

        [SerializeField]
        private Text maxCount;

        public void SetInfomation( string category, int count, int maxCount )
        {
            this.category.text = category;
            this.count.text = count.ToString();
            this.maxCount.text = maxCount.ToString();
        }
    }
}
