/*
 * Shows a resource's current value as text and as a bar, and opens a tooltip with the current and
 * maximum values on pointer hover. Setup sets the text and scales the bar's width to 1 - now/max.
 * Once now exceeds max, the width is clamped at 0 and the limit sprite is used. isOverButton keeps
 * repeated enter events from setting up the tooltip again until an exit arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Quavibex
{
	public class ShopResourceModel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{	
		[SerializeField]
		private ExpTooltipWindow tooltip;

		[SerializeField] 
		private Text nowResourceText;

        [SerializeField]
        private GameObject barObject;

        [SerializeField]
        private Image gageImage;

        [SerializeField]
        private Sprite limitSprite;

        [SerializeField]
        private Sprite normalSprite;

        private long nowResource;
		private long maxResource;
		private bool  isOverButton;
        
		public void Awake()
		{
			isOverButton = false;
		}

		public void Setup( long maxResource, long nowResource)
		{    
			isOverButton = false;
			this.maxResource = maxResource;
            this.nowResource = nowResource;
            //現在値
            nowResourceText.text = this.nowResource.ToString();
            // 初期値
            float p = 0.0f;
            //0より大きい時は計算
            if (this.maxResource > 0)
            {
                // Worked widths: max 100 and now 25 give 0.75; now 0 gives a full bar; now 150
                // gives -0.5, which switches to the limit sprite and becomes 0. A max of 0 or less
                // leaves the bar at width 0.
                if (this.nowResource == 0 || this.maxResource == 0)
                {
                    p = 1.0f;
                }
                else
                {
                    float per = 1 - ((float) this.nowResource / (float) this.maxResource);
                    // 上限を超えた場合はリミット表示に
                    if(per < 0)
                    {
                        gageImage.sprite = limitSprite; 
                        per = 0.0f;
                    }
                    p = per;
                }
            }

            Vector3 scale = Vector3.one;
            scale.x = p;

            barObject.transform.localScale = scale;

        }

		//Tap
		public void OnPointerEnter(PointerEventData eventData)
		{
			if (isOverButton) {return;}
			isOverButton = true;
			// Only the first enter after an exit passes the guard, so the tooltip is set up once
			// per hover.
			tooltip.Setup (this.nowResource, this.maxResource);
		}
		
		//Finger Up
		public void OnPointerExit(PointerEventData eventData)
		{
			if (!isOverButton) {return;}
			isOverButton = false;
		}
}
}
