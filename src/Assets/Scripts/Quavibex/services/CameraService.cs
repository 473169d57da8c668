/*
 * Exposes the UI camera assigned in the Inspector through a read-only property on a scene
 * singleton.
 */
namespace Quavibex
{
    using UnityEngine;
    
    public class CameraService : SingletonComponent<CameraService>
    {
        [SerializeField]
        private Camera uiCamera;

        public Camera UiCamera
        {
            get { return this.uiCamera; }
        }
    }
}
