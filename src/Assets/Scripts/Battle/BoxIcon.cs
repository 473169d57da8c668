/*
 * Shows a box count as "×NN" text. AddCount waits, plays a pickup effect on the icon, waits again
 * and only then increments, so the number changes about one second after the call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex.Battle
{
    public class BoxIcon : MonoBehaviour
    {
        [SerializeField]
        private Image icon;
        [SerializeField]
        private Text valueText;

        private int count;

        public void Initialize(int count)
        {
            this.count = count;
            this.UpdateView(count);
        }

        public void AddCount()
        {
            StartCoroutine(InnerAddCount());
        }

        private IEnumerator InnerAddCount()
        {
            yield return new WaitForSeconds(0.5f);

            var effect = SingletonComponent<UIEffectSpawner>.Instance.SpawnEffect("item_box/item_box", "box_get_effect", "normal");
            effect.transform.SetParent(this.icon.transform, false);

            yield return new WaitForSeconds(0.5f);

            this.count++;
            this.UpdateView(this.count);
        }

        /// <summary>
        /// Counts below 99 are padded to two digits, so 5 shows "×05"; 99 and above show "×99+".
        /// </summary>
        private void UpdateView(int count)
        {
            this.valueText.text = count < 99 ? string.Format("×{0:D2}", count) : "×99+";
        }
    }
}
