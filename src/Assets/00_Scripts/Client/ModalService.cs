/*
 * Manages full-screen overlays: four loading screens, a tutorial and a prologue talk window, each
 * built from a prefab set in the inspector. Each loading screen keeps an open count, so nested
 * callers share one instance, and it is destroyed only when the count falls back to zero or a
 * close is forced. The tutorial and prologue windows are parented under this object's canvas
 * instead, and the prologue keeps a skip callback for its button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// Unity adds these components when this one is added in the editor, giving child windows a
    /// canvas to render into and receive clicks.
    /// </summary>
    [RequireComponent(typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster))]
    public class ModalService : SingletonComponent<ModalService>
    {
        [SerializeField]
        GameObject prefab;

        [SerializeField]
        GameObject loadingLightPrefab;

        [SerializeField]
        LoadingTipsWindow loadingTipsPrefab;

        [SerializeField]
        LoadingLogoLight loadingFirstPrefab;

        [SerializeField]
        Quavibex.Tutorial.ModalTutorial tutorialPrefab;

        [SerializeField]
        PrologueTalkWindow prologueTalkPrefab;

        /// <summary>
        /// Each overlay pairs an instance with a count of opens not yet closed.
        /// </summary>
        GameObject loading;
        int loadingCount = 0;

        GameObject loadingLight;
        int loadingLightCount = 0;

        LoadingTipsWindow loadingTips;
        int loadingTipsCount = 0;

        LoadingLogoLight loadingFirst;
        int loadingFirstCount = 0;

        /// <summary>
        /// While false, OpenLoadingTips and CloseLoadingTips return at once and leave their count
        /// untouched.
        /// </summary>
        public bool LoadedTips { get; set; } = false;

        Quavibex.Tutorial.ModalTutorial tutorial;
        PrologueTalkWindow prologueTalkWindow;

        System.Action skipEvent;

        /// <summary>
        /// The count always rises, but no plain loading screen is created while a tips window is
        /// showing. A later CloseLoading then only lowers the count.
        /// </summary>
        public void OpenLoading()
        {
            ++loadingCount;
            if (loadingTips == null && loading == null)
                loading = (GameObject)Instantiate(prefab);
        }

        public void OpenLoadingLight()
        {
            ++loadingLightCount;
            if (loadingLight == null)
                loadingLight = (GameObject)Instantiate(loadingLightPrefab);
        }

        public void OpenLoadingTips()
        {
            if (!LoadedTips)
            {
                return;
            }

            ++loadingTipsCount;
            if (loadingTips == null)
                loadingTips = (LoadingTipsWindow)Instantiate(loadingTipsPrefab);
        }

        /// <summary>
        /// NoJP is called only when the instance is first created, not on later nested opens.
        /// </summary>
        public void OpenLoadingFirst()
        {
            ++loadingFirstCount;
            if (loadingFirst == null)
            {
                loadingFirst = (LoadingLogoLight)Instantiate(loadingFirstPrefab);
                loadingFirst.NoJP();
            }
        }

        /// <summary>
        /// For example, two opens and one close leave the count at 1 and the overlay up; the next
        /// close reaches 0 and destroys it. A close with no open drops to -1, is clamped to 0 and
        /// destroys nothing, and force jumps straight to 0. DestroyImmediate removes the overlay in
        /// the same frame instead of at frame end.
        /// </summary>
        public void CloseLoading(bool force = false)
        {
            --loadingCount;
            if (loadingCount < 0 || force)
                loadingCount = 0;

            if (loadingCount == 0 && loading != null)
            {
                DestroyImmediate(loading);
                loading = null;
            }
        }

        public void CloseLoadingLight(bool force = false)
        {
            --loadingLightCount;
            if (loadingLightCount < 0 || force)
                loadingLightCount = 0;

            if (loadingLightCount == 0 && loadingLight != null)
            {
                DestroyImmediate(loadingLight);
                loadingLight = null;
            }
        }

        public void CloseLoadingTips(bool force = false)
        {
            if (!LoadedTips)
            {
                return;
            }

            --loadingTipsCount;
            if (loadingTipsCount < 0 || force)
                loadingTipsCount = 0;

            if (loadingTipsCount == 0 && loadingTips != null)
            {
                DestroyImmediate(loadingTips.gameObject);
                loadingTips = null;
            }
        }

        public void CloseLoadingFirst(bool force = false)
        {
            --loadingFirstCount;
            if (loadingFirstCount < 0 || force)
                loadingFirstCount = 0;

            if (loadingFirstCount == 0 && loadingFirst != null)
            {
                DestroyImmediate(loadingFirst.gameObject);
                loadingFirst = null;
            }
        }

        /// <summary>
        /// Each call creates a new tutorial and the field keeps only the latest, which is the one
        /// CloseTutorial destroys. Scale and position are set after SetParent so the window sits at
        /// the canvas origin at unit scale.
        /// </summary>
        public Quavibex.Tutorial.ModalTutorial OpenTutorial(int tutorialId = 1)
        {
            tutorial = Instantiate(tutorialPrefab);
            tutorial.transform.SetParent(transform);
            tutorial.transform.localScale = Vector3.one;
            tutorial.transform.localPosition = Vector3.zero;
            tutorial.StartTutorial(tutorialId);

            return tutorial;
        }

        public void CloseTutorial()
        {
            if (tutorial != null)
            {
                Destroy(tutorial.gameObject);
            }
            tutorial = null;
        }

        /// <summary>
        /// A second call while a window is open does nothing, including keeping the earlier skip
        /// callback.
        /// </summary>
        public void SetPrologueWindow(System.Action skipEvent = null)
        {
            if (prologueTalkWindow != null)
            {
                return;
            }

            this.skipEvent = skipEvent;

            prologueTalkWindow = Instantiate(prologueTalkPrefab);
            prologueTalkWindow.transform.SetParent(transform);
            prologueTalkWindow.transform.localScale = Vector3.one;
            prologueTalkWindow.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// The skip callback is not cleared here, so SkipPrologueClick can still invoke it after
        /// the window is gone.
        /// </summary>
        public void ClosePrologueWindow()
        {
            if (prologueTalkWindow == null)
            {
                return;
            }

            Destroy(prologueTalkWindow.gameObject);
            prologueTalkWindow = null;
        }

        /// <summary>
        /// Does nothing when no callback was given.
        /// </summary>
        public void SkipPrologueClick()
        {
            skipEvent?.Invoke();
        }

    }
}
