/*
 * Detects a quick swipe on a UI element and reports it to a single registered callback. Drag start
 * records position and time, and drag end checks distance and duration against the public
 * thresholds. A swipe that qualifies is packed into a Param with its angle in degrees and
 * forwarded, but only when the configuration reports the SP platform. The static direction helpers
 * classify that angle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Quavibex
{
    public class FlickHandler : UIBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        public class Param {
            public float distance = 0.0f;
            public float time	  = 0.0f;
            public float angle	  = 0.0f;
            public GameObject		flickObj	= null;
        }

        public delegate void OnFlickDelegate(Param flickParam);

        public const float GestureAngle = 30.0f;

        public float distance = 50.0f;
        public float time = 0.5f;

        Vector2 m_startPosition = new Vector2();
        Vector2 m_endPosition   = new Vector2();

        float m_startTime = 0.0f;
        float m_endTime   = 0.0f;

        bool m_isFlick = false;

        OnFlickDelegate m_onFlick = null;

        public void CleanLister() {
            m_onFlick = null;
        }

        /// <summary>
        /// A null argument is ignored and keeps the current listener. Use CleanLister to remove a
        /// listener.
        /// </summary>
        public void SetLister(OnFlickDelegate onflick) {
            if (onflick == null) {
                return;
            }

            m_onFlick = null;
            m_onFlick = onflick;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if(m_onFlick == null) {
                return;
            }
                
            if(m_isFlick) {
                m_isFlick = false;
            }
                
            m_startPosition = eventData.position;
            m_startTime = Time.time;
        }

        public void OnEndDrag(PointerEventData eventData) {
            if(m_onFlick == null) {
                return;
            }
                
            m_endPosition = eventData.position;

            float distance = Vector2.Distance( m_startPosition, m_endPosition);
            // Example: start (100,100) and end (130,140) give a distance of 50, which is not below
            // the default 50, so the check passes. The duration test after it also passes at
            // exactly 0.5 s.
            if( distance < this.distance) {
                return;
            }

            m_endTime = Time.time;
            if( time < ( m_endTime - m_startTime ) ) {
                return;
            }

            m_isFlick = true;

            float moveX = m_endPosition.x - m_startPosition.x;
            float moveY = m_endPosition.y - m_startPosition.y;

            // Atan2 returns -180 to 180, with 0 pointing right and 90 pointing up. The example
            // above yields about 53.1 degrees, more than 30 from both 0 and 90, so no direction
            // helper reports it.
            float angle = Mathf.Atan2(moveY, moveX) * Mathf.Rad2Deg;

            Param param = new Param();
            param.angle		= angle;
            param.time		= m_endTime - m_startTime;
            param.distance	= distance;
            param.flickObj	= this.gameObject;

            OnFlick( param );
        }

        public void OnDrag(PointerEventData eventData) { }

        void OnFlick(Param param) {
            if( !ConfigService.Instance.General.IsSP() ) return;

            m_onFlick( param );
        }

        /// <summary>
        /// Uses the absolute angle, so both +170 and -170 count as 10 degrees from left across the
        /// ±180 wrap.
        /// </summary>
        public static bool isLeft(Param param, float angle = GestureAngle)
        {
            if (Mathf.Abs(180 - Mathf.Abs(param.angle)) <= angle)
                return true;
            return false;
        }

        public static bool isRight(Param param, float angle = GestureAngle)
        {
            if (Mathf.Abs(param.angle) <= angle)
                return true;
            return false;
        }

        public static bool isUp(Param param, float angle = GestureAngle)
        {
            if (Mathf.Abs(90 - param.angle) <= angle)
                return true;
            return false;
        }

        public static bool isDown(Param param, float angle = GestureAngle)
        {
            if (Mathf.Abs(-90 - param.angle) <= angle)
                return true;
            return false;
        }
    }
}
