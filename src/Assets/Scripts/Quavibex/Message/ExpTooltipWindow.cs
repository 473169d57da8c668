/*
 * Fills an experience tooltip with the current and maximum values and widens its base window when
 * the current value is long. Setup is the only entry point, and each call rewrites both texts and
 * the window width.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class ExpTooltipWindow : MonoBehaviour
    {

        [SerializeField]
        private Text haveExpText;               // 現在の所持経験値表示用テキスト
        [SerializeField]
        private Text maxExpText;
        [SerializeField]
        private Image BaseWindow;                //　base画像

        private static class Constants
        {
            public const int        DefaultWidth = 150;	// 初期状態の横幅
            public const int        OneWidth = 20;		// 4桁以上で追加される幅
        }

        public void Setup(long current, long max)
        {
            haveExpText.text = current.ToString();
            maxExpText.text = max.ToString();

            Vector2 baseSize = BaseWindow.transform.GetComponent<RectTransform>().sizeDelta;

            // Only the current value's character count sets the width, and y is kept from the size
            // read above. Example: 123456 has 6 characters, so the width is 150 + 20 * 2 = 190. A
            // minus sign counts as a character.
            if (current.ToString().Length > 4)
            {
                baseSize.x = Constants.DefaultWidth + Constants.OneWidth * (current.ToString().Length - 4);
                BaseWindow.transform.GetComponent<RectTransform>().sizeDelta = baseSize;
            }
            else
            {
                baseSize.x = Constants.DefaultWidth;
                BaseWindow.transform.GetComponent<RectTransform>().sizeDelta = baseSize;
            }
        }
    }
}
