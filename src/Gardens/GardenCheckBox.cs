/*
 * Toggle button that keeps its own on/off flag and shows the matching sprite. A click flips the
 * flag through ChangeSelect, which callers can also use to set the flag directly; GetSelect reads
 * it.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class GardenCheckBox : MonoBehaviour
    {
        [SerializeField]
        private Sprite offSprite = null;
        [SerializeField]
        private Sprite onSprite = null;
        [SerializeField]
        private Button button = null;

        private bool isSelect = false;

        private void Awake()
        {
            // Only the flag is reset here; the image keeps its starting sprite until ChangeSelect
            // is called.
            isSelect = false;

            button.OnClickAsObservable().Subscribe(_ =>
             {
                 OnClick();
             });
        }

        /// <summary>
        /// 選択状態変更.
        /// </summary>
        public void ChangeSelect(bool isSelect)
        {
            this.isSelect = isSelect;

            if (this.isSelect)
            {
                button.image.sprite = onSprite;
            }
            else
            {
                button.image.sprite = offSprite;
            }

        }

        public bool GetSelect()
        {
            return isSelect;
        }

        private void OnClick()
        {
            ChangeSelect(!isSelect);
        }
    }
}
