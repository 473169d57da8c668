/*
 * When Apply is called and the Engine singleton exists, sets up canvases to render in camera space
 * with the UI camera and a 1024x576 reference resolution.
 */
using Quavibex.Models;

namespace Quavibex
{
    using UnityEngine;
    using UnityEngine.UI;

    [ExecuteInEditMode]
    public class CanvasInitializer : MonoBehaviour
    {
        [SerializeField] private Canvas[] canvasList;

        public void Apply()
        {
            if (!SingletonComponent<Engine>.Valid)
            {
                return;
            }

            // Uses the inspector list when it has entries; otherwise uses every active Canvas on
            // this object and its children.
            var canvases = (canvasList != null && canvasList.Length > 0) ? canvasList : GetComponentsInChildren<Canvas>();

            foreach (var canvas in canvases)
            {
                // Null entries and canvases whose parent is the Engine's own transform are left
                // unchanged.
                if (canvas == null || canvas.transform.parent == SingletonComponent<Engine>.Instance.transform)
                {
                    continue;
                }

                canvas.renderMode = RenderMode.ScreenSpaceCamera;
                canvas.worldCamera = SingletonComponent<CameraService>.Instance.UiCamera;
                canvas.pixelPerfect = false;

                // Windowサイズに合わせた初期値.
                var scaler = canvas.GetComponent<CanvasScaler>();
                // Each processed canvas needs a CanvasScaler component; the Expand mode scales the
                // UI so the whole 1024x576 area fits on screen.
                scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
                scaler.referenceResolution = new Vector2(1024, 576);
                scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
                scaler.referencePixelsPerUnit = 100;
            }
        }
    }
}
