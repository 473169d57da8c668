/*
 * Sealed view with an empty Context that opens the configured review URL on every frame in which
 * the primary mouse button goes down.
 */
using UnityEngine;

namespace Quavibex
{
    public sealed class VersionUpView : ViewBase
    {
        public class Context : ViewContext
        {
            public Context() { }
        }

        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Application.OpenURL(ConfigService.Instance.General.AppReviewUrl);
            }
        }
    }
}
