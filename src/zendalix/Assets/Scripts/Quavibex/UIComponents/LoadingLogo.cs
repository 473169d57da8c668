/*
 * Runs a loading display. It starts an LWF animation one frame after Start and, each frame, cycles
 * the text through four patterns with one more dot.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// ローディングアニメーション
    /// </summary>
    public class LoadingLogo : MonoBehaviour
    {
        [SerializeField]
        private UILWFPlayer kaakunLwf = null; ///< LWFの下にかーくん
        [SerializeField]
        private Text loadingText = null;      ///< テキスト

        static readonly string[] pattern =
        {
            "只今読込中"
            ,"只今読込中・"
            ,"只今読込中・・"
            ,"只今読込中・・・"
        };

        private float DotCount;

        private IEnumerator Start()
        {
            yield return null;
            this.DotCount = 0;

            this.kaakunLwf.Load();
        }

        private void Update()
        {
            // DotCount steps by one per frame and wraps at 4, so the text cycles through patterns
            // 0, 1, 2, 3 every four frames, whatever the frame time.
            this.loadingText.text = pattern[Mathf.FloorToInt(this.DotCount)];
            this.DotCount++;

            if (this.DotCount >= 4f)
            {
                this.DotCount -= 4;
            }
        }
    }
}
