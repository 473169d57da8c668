/*
 * Stores and applies a per-platform layout for the attached transform. SetParameter writes a
 * LayoutParameter to the transform and GetParameter reads the current values back into a new one.
 * Both branch on whether the transform is a RectTransform: UI objects use anchored position, size,
 * anchors and pivot, while plain transforms use only local position, rotation and scale.
 */
using UnityEngine;
using System;

namespace Quavibex {

    /// <summary>
    /// プラットフォームに応じたオブジェクトの配置を行う
    /// </summary>
    public class PlatformLayouter : BasePlatformSwitcher<PlatformLayouter.LayoutParameter> {

        /// <summary>
        /// プラットフォーム設定
        /// </summary>
        [Serializable]
        public class LayoutParameter : SwitchParameter {
            /// <summary>
            /// The defaults match a fresh UI element, with centered anchors and pivot (0.5, 0.5)
            /// and a 100 x 100 size; Rotation holds Euler angles in degrees.
            /// </summary>
            public Vector3 Position = Vector3.zero;
            public Vector3 Rotation = Vector3.zero;
            public Vector3 Scale = Vector3.one;
            public Vector2 SizeDelta = Vector2.one * 100f;
            public Vector2 AnchorMin = Vector2.one * .5f;
            public Vector2 AnchorMax = Vector2.one * .5f;
            public Vector2 Pivot = Vector2.one * .5f;
        }

        /// <summary>
        /// このコンポーネントにプラットフォーム設定を適用する
        /// </summary>
        /// <param name="param"></param>
        public override void SetParameter(LayoutParameter param) {
            Transform t = this.transform;
            if (t is RectTransform) {
                RectTransform rt = t as RectTransform;
                rt.localRotation = Quaternion.Euler(param.Rotation);
                rt.localScale = param.Scale;

                // In this branch Position is an offset from the anchor reference point, while the
                // else branch treats it as a plain local position.
                rt.anchoredPosition3D = param.Position;
                rt.sizeDelta = param.SizeDelta;
                rt.anchorMin = param.AnchorMin;
                rt.anchorMax = param.AnchorMax;
                rt.pivot = param.Pivot;
            } else {
                t.localPosition = param.Position;
                t.localRotation = Quaternion.Euler(param.Rotation);
                t.localScale = param.Scale;
            }
        }

        /// <summary>
        /// このコンポーネントの現在値を取得する
        /// </summary>
        /// <returns></returns>
        public override LayoutParameter GetParameter()
        {
            LayoutParameter p = new LayoutParameter();
            Transform t = this.transform;
            if (t is RectTransform)
            {
                RectTransform rt = t as RectTransform;
                // Euler angles read back normalized to 0-360, so a stored Rotation of (0, 0, -90)
                // returns as (0, 0, 270).
                p.Rotation = rt.localRotation.eulerAngles;
                p.Scale = rt.localScale;

                p.Position = rt.anchoredPosition3D;
                p.SizeDelta = rt.sizeDelta;
                p.AnchorMin = rt.anchorMin;
                p.AnchorMax = rt.anchorMax;
                p.Pivot = rt.pivot;
            }
            else
            {
                // For plain transforms the returned parameter keeps the default SizeDelta, anchors
                // and pivot.
                p.Position = t.localPosition;
                p.Rotation = t.localRotation.eulerAngles;
                p.Scale = t.localScale;
            }
            return p;
        }
    }
}
