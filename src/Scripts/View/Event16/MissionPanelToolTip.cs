/*
 * A mission tooltip that sizes itself to the number of lines in its text. It captures the box's
 * original size on first use and adds height for each line beyond the first. Then it shows itself
 * and turns literal backslash-n sequences into line breaks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class MissionPanelToolTip : MonoBehaviour
    {
        /// <summary> 1行あたりの文字数 </summary>
        private const int colLimit = 14;
        
        /// <summary> 文字の高さ </summary>
        private const int fontSize = 16;

        /// <summary> 四角 </summary>
        [SerializeField]
        private GameObject square;
        
        /// <summary> テキスト </summary>
        [SerializeField]
        private Text text;

        /// <summary> サイズを読んだかどうか </summary>
        private bool isInit;

        /// <summary> 四角のサイズ </summary>
        private Vector2 size;


        /// <summary>
        /// 初期化
        /// </summary>
        public void Setup(string str)
        {
            // The base size is captured only once. Later calls therefore grow from the original
            // height instead of compounding.
            if (!isInit)
            {
                isInit = true;
                size = square.GetComponent<RectTransform>().sizeDelta;
            }

            // Counts literal backslash-n pairs. For example, "a\nb\nc" yields three rows.
            var rowCnt = 1;
            for(var i = 0; i < str.Length; i++) {
                if (str[i].ToString() == "\\")
                {
                    if (str[i + 1].ToString() == "n")
                    {
                        rowCnt++;
                    }
                }
            }

            gameObject.SetActive(true);
            // Adds 20 units per extra row, so three rows add 40. The text width is fixed at 224.
            this.square.GetComponent<RectTransform>().sizeDelta = new Vector2(size.x, size.y + 20 * (rowCnt - 1));
            this.text.GetComponent<RectTransform>().sizeDelta = new Vector2(224, size.y + 20 * (rowCnt - 1));
            this.text.text = str.Replace(@"\n", "\n");
        }
    }
}
