/*
 * Singleton battle camera helper that shakes, zooms, toggles a blur effect and maps world points
 * into UI space. Start stores the local position. Reset stops any iTween on this object and
 * restores that position. Shake calls Reset first, so shakes neither stack nor drift from the rest
 * position.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Quavibex.Battle
{
    public class BattleCamera : SingletonComponent<BattleCamera>
    {
        [SerializeField]
        private Camera m_targetCamera;
        [SerializeField]
        private Blur blur;

        public Camera targetCamera { get { return m_targetCamera; } }

        private Vector3 defaultPosition;

        void Start()
        {
            defaultPosition = transform.localPosition;
        }

        public void SetTarget(Transform target)
        {
        }

        public void ResetTarget()
        {
        }

		/// <summary>
		/// Stopping iTween before restoring the position keeps a running shake from moving the
		/// camera again afterwards.
		/// </summary>
		public void Reset()
		{
			iTween.Stop( gameObject );
			transform.localPosition = defaultPosition;
		}

        public void Shake(Vector3 amount, float time)
        {
			Reset();
            iTween.ShakePosition(gameObject, amount, time);
        }

        public void Zoom(float zoom)
        {
            // Moves the inner camera along its local forward axis by zoom - 1 and sets its local x
            // and y to 0. A zoom of 1 puts it at the origin, 1.5 moves it 0.5 forward and 0.5
            // moves it 0.5 back.
            targetCamera.transform.localPosition = Vector3.forward * (zoom - 1f);
        }

		/// <summary>
		/// Projects a world point through the battle camera into viewport coordinates, then back
		/// out through the UI camera. z is set to 0 so the result lies on the UI plane.
		/// </summary>
		public static Vector3 GetUIPosition( Vector3 position3D )
		{
			var viewPortPos = SingletonComponent<BattleCamera>.Instance.targetCamera.WorldToViewportPoint( position3D );
			var uiPos = SingletonComponent<CameraService>.Instance.UiCamera.ViewportToWorldPoint( viewPortPos );
			uiPos.z = 0f;

			return uiPos;
		}
		
		public void EnableBlur()
		{
			blur.enabled = true;
		}

		public void DisableBlur()
		{
			blur.enabled = false;
		}
    }
}
