/*
 * Screen transition that fades the alpha of a background RawImage with a cubic ease. In and Out
 * are coroutines that wait FadeTime, so a caller yielding on them resumes once the tween should be
 * done.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Uween;

namespace Quavibex
{
    public class TransitionEffect : MonoBehaviour, ITransitionEffect
    {
        [SerializeField]
        private RawImage background;

        public float FadeTime = 0.5f;

        public IEnumerator In()
        {
            TweenA.Add(background.gameObject, FadeTime, 1f).From(0).EaseInOutCubic();
            yield return new WaitForSeconds(FadeTime);
        }

        public IEnumerator Out()
        {
            // This starts from full alpha, the reverse of In.
            TweenA.Add(background.gameObject, FadeTime, -1f).From(1).EaseInOutCubic();
            yield return new WaitForSeconds(FadeTime);
        }

        GameObject ITransitionEffect.gameObject
        {
            get
            {
                return gameObject;
            }
        }

        Transform ITransitionEffect.transform
        {
            get
            {
                return transform;
            }
        }
    }
}
