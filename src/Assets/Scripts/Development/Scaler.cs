/*
 * Grows or shrinks a target object's local scale on all three axes from a minus and a plus button,
 * keeping each axis inside a fixed range.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

namespace Quavibex.Development
{
    public class Scaler : UnityEngine.MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.GameObject target;

        [SerializeField]
        private UnityEngine.UI.Button minusButton;

        [SerializeField]
        private UnityEngine.UI.Button plusButton;

        private IDisposable stream;

        void Start()
        {
            // Each minus click subtracts 0.1 from every axis but never goes below 0.5, so 0.55
            // becomes 0.5 rather than 0.45. Axes are clamped one by one, so unequal axes can stop
            // at different values.
            minusButton.OnClickAsObservable().Subscribe(_ =>
            {
                Vector3 scale = target.transform.localScale;
                target.transform.localScale = new Vector3(Mathf.Max(0.5f, scale.x - 0.1f), Mathf.Max(0.5f, scale.y - 0.1f), Mathf.Max(0.5f, scale.z - 0.1f));
            });

            // Each plus click adds 0.1 per axis, capped at 3.0; for example 2.95 becomes 3.0, and
            // further clicks leave it there.
            plusButton.OnClickAsObservable().Subscribe(_ =>
            {
                Vector3 scale = target.transform.localScale;
                target.transform.localScale = new Vector3(Mathf.Min(3.0f, scale.x + 0.1f), Mathf.Min(3.0f, scale.y + 0.1f), Mathf.Min(3.0f, scale.z + 0.1f));
            });
        }

        private void OnDestroy()
        {
            if(stream != null)
            {
                stream.Dispose();
                stream = null;
            }
        }

        private void ChangeScale(float scroll)
        {
            if (0f < scroll)
            {
                Vector3 scale = target.transform.localScale;
                scale = new Vector3(Mathf.Min(3.0f, scale.x + 0.02f), Mathf.Min(3.0f, scale.y + 0.02f), 1f);
                target.transform.localScale = scale;
            }

            if (scroll < 0f)
            {
                Vector3 scale = target.transform.localScale;
                scale = new Vector3(Mathf.Max(0.5f, scale.x - 0.02f), Mathf.Max(0.5f, scale.y - 0.02f), 1f);
                target.transform.localScale = scale;
            }

        }
    }
}
