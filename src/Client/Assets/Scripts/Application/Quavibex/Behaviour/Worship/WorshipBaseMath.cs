/*
 * Drives a UI Image that pulses its alpha every frame and swaps between two sprites according to
 * the flag passed to SetColorChange.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class WorshipBaseMath : MonoBehaviour
    {

        [SerializeField] 
        public Image image;
        [SerializeField] 
        public Sprite okSprite;
        [SerializeField] 
        public Sprite offSprite;

        private bool m_isAble;

        private void Awake()
        {
            m_isAble = false;  
        }

        private void Update()
        {
            if(gameObject.activeSelf == false)
            {
                return;
            }

            // PingPong over 0.5 makes t rise to 0.5 and fall back once per second, so alpha swings
            // between 1 and 0.65 (1 - 0.7 × 0.5) and never reaches the 0.3 target.
            float t = Mathf.PingPong(Time.time , 0.5f);
            Color targetColor = new Color(1.0f , 1.0f , 1.0f , 0.3f);
            image.color = Color.Lerp(Color.white, targetColor, t);
        }

        public void SetColorChange(bool isAble)
        {
            m_isAble = isAble;
            if(m_isAble == true)
            {
                image.sprite = okSprite;
            }
            else
            {
                image.sprite = offSprite;
            }
        }
    }
}
