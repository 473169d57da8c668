/*
 * Lighter loading text with no animation that cycles four patterns, one per frame; NoJP switches
 * to dot-only patterns without Japanese text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// ローディングアニメーション（軽量版）
    /// </summary>
    public class LoadingLogoLight : MonoBehaviour
    {
        [SerializeField]
        private Text loadingText = null; ///< テキスト

        static readonly string[] pattern =
        {
            "只今読込中"
            ,"只今読込中・"
            ,"只今読込中・・"
            ,"只今読込中・・・"
        };

        static readonly string[] patternNoJP =
        {
             string.Empty
            ,"."
            ,". ."
            ,". . ."
        };

        string[] currentPattern = pattern;

        private float DotCount;


        /// <summary>
        /// Takes effect at the next Update; call it before Start so the first text also comes from
        /// the dot patterns.
        /// </summary>
        public void NoJP()
        {
            currentPattern = patternNoJP;
        }

        private IEnumerator Start()
        {
            loadingText.text = currentPattern[0];
            yield return null;
            this.DotCount = 0;
        }

        private void Update()
        {
            // DotCount wraps from 4 back to 0, so it runs 3, then 4, then 0, and the index stays
            // within the four patterns.
            this.loadingText.text = currentPattern[Mathf.FloorToInt(this.DotCount)];
            this.DotCount++;
            if (this.DotCount >= 4f)
            {
                this.DotCount -= 4f;
            }
        }
    }
}
