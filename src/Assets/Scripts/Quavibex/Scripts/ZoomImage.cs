/*
 * Zooms a RawImage between 0.5 and 2 times its size by mouse wheel or two-finger pinch. Start sets
 * up a 10 ms repeating timer that polls the wheel, and Update handles the pinch. While a pinch
 * starts, the optional ScrollRect is disabled so dragging does not scroll, and it is re-enabled
 * once fewer than two fingers touch. OnDestroy disposes the timer.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class ZoomImage : MonoBehaviour
    {
        /// <summary>
        /// Fetches the RawImage on first use and caches it.
        /// </summary>
        public RawImage Image { get { if (this.image == null) { return this.image = GetComponent<RawImage>(); } else { return this.image; } } }

        private RawImage image;

        private IDisposable stream;

        [SerializeField] private ScrollRect scrollRect;

        private void Start()
        {
            // Polls about every 10 ms, and each nonzero wheel reading changes the scale by one
            // 0.02 step.
            stream = Observable.Timer(TimeSpan.FromMilliseconds(10)).Repeat().Subscribe(_ =>
            {
                if (Input.GetAxis("Mouse ScrollWheel") == 0f)
                {
                    return;
                }

                ChangeScale(Input.GetAxis("Mouse ScrollWheel"));
            });

            // Multi-touch is switched on globally here and off again in OnDestroy.
            Input.multiTouchEnabled = true;
        }

        /// <summary>
        /// Distance between the two fingers when the second one touched down; it is not updated
        /// while they move.
        /// </summary>
        private float backDist;

        /// <summary>
        /// The pinch path scales from this value, not from the current localScale, so a pinch after
        /// wheel zoom continues from the last pinch scale.
        /// </summary>
        private float touchScale = 1f;

        private void Update()
        {
            if (2 <= Input.touchCount)
            {
                Touch t1 = Input.GetTouch(0);
                Touch t2 = Input.GetTouch(1);

                if (t2.phase == TouchPhase.Began)
                {
                    this.backDist = Vector2.Distance(t1.position, t2.position);

                    if (this.scrollRect != null)
                    {
                        this.scrollRect.enabled = false;
                    }
                }

                // タッチ2点の距離
                else if (t1.phase == TouchPhase.Moved && t2.phase == TouchPhase.Moved)
                {
                    float curDist = Vector2.Distance(t1.position, t2.position);

                    // Each frame in which both fingers move adds (curDist - backDist) / 30000
                    // again. For example, a start distance of 400 and a current distance of 700
                    // add 0.01 every such frame.
                    touchScale = touchScale - ((this.backDist - curDist) / 30000);

                    // The scale is clamped to the range 0.5 to 2.
                    touchScale = Mathf.Min(2f, touchScale);
                    touchScale = Mathf.Max(0.5f, touchScale);

                    Image.transform.localScale = new Vector3(touchScale, touchScale, 1);
                }
            }
            else
            {
                if (this.scrollRect != null)
                {
                    this.scrollRect.enabled = true;
                }
            }
        }

        private void OnDestroy()
        {
            if (this.stream != null)
            {
                this.stream.Dispose();
                this.stream = null;
            }
            // Turns multi-touch off for the whole app, not just for this image.
            Input.multiTouchEnabled = false;
        }

        /// <summary>
        /// スケールを変える処理.
        /// </summary>
        /// <param name="scroll">Scroll.</param>
        private void ChangeScale(float scroll)
        {
            // Each wheel tick steps x and y by 0.02, up to 2 when zooming in and down to 0.5 when
            // zooming out. Z stays at 1.
            if (0 < scroll)
            {
                Vector3 scale = this.Image.transform.localScale;

                scale = new Vector3(Mathf.Min(2, scale.x + 0.02f), Mathf.Min(2, scale.y + 0.02f), 1);
                this.Image.transform.localScale = scale;
            }

            if (scroll < 0)
            {
                Vector3 scale = this.Image.transform.localScale;

                scale = new Vector3(Mathf.Max(0.5f, scale.x - 0.02f), Mathf.Max(0.5f, scale.y - 0.02f), 1);
                this.Image.transform.localScale = scale;
            }
        }
    }
}
