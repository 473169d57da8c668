/*
 * Shows a passive skill's icon and hands clicks and pointer enter/exit to callbacks set by the
 * owner. Awake wires the button's click stream and registers the click sound for loading. A click
 * plays it and runs the click callback only if one is assigned. Graying depends on a loaded
 * sprite, so Setup must run before SetGrayScale.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using UniRx;
using UnityEngine.EventSystems;

namespace Quavibex
{
	public class AllUnitSkillPassiveIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField]
		Image iconImage;

		[SerializeField]
		Material grayScaleMaterial;

		[SerializeField]
		private Button iconButton;

		[SerializeField]
		private MouseOverArea mouseOverArea;

		private Skill m_skillInfo;

		private event System.Action m_eventClick;

		private event System.Action<AllUnitSkillPassiveIcon> m_eventMouseOver;

		private event System.Action m_eventMouseOut;

		void Awake()
		{
			iconButton
			.OnClickAsObservable ()
			.Subscribe ((_) =>
		    {
				OnClickButton();
		    });

			SingletonComponent<SoundService>.Instance.AddLoadSe(new string[] {
				"_10380002"
			});
		}

		public void Setup (Skill skillInfo)
		{
			m_skillInfo = skillInfo;
			// Needs skillInfo.passive to be non-null. The icon id is cast to int to build the
			// asset path.
			iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetPassiveSkillIconPath((int)skillInfo.passive.passiveSkillIconId), BundleCacheLevel.MIN, false);
		}

		public void SetGrayScale ()
		{
			// Skipped when no sprite is loaded, so a gray call made before Setup is lost rather
			// than applied later.
			if (iconImage.sprite != null)
			{
				iconImage.material = grayScaleMaterial;
			}
		}

		public void SetIconEnabled (bool enabled)
		{
			iconImage.enabled = enabled;
		}

		public Skill GetSkillInfo ()
		{
			return m_skillInfo;
		}

		public MouseOverArea GetMouseOverArea ()
		{
			return mouseOverArea;
		}

		public void SetEventClick (System.Action eventClick)
		{
			m_eventClick = eventClick;
		}

		void OnClickButton () 
		{
			if(m_eventClick != null){
				SingletonComponent<SoundService>.Instance.PlaySe("_10380002", SoundService.AudioSourceChannel.COMMON, null);
				m_eventClick();
			}
		}

		public void SetEventMouseOver (System.Action<AllUnitSkillPassiveIcon> eventMouseOver)
		{
			m_eventMouseOver = eventMouseOver;
		}

		public void SetEventMouseOut (System.Action eventMouseOut)
		{
			m_eventMouseOut = eventMouseOut;
		}

		public void OnPointerEnter (PointerEventData eventData)
		{
			if (m_eventMouseOver != null) {
				// Hands over this icon so the listener can read its skill and mouse-over area.
				m_eventMouseOver (this);
			}
		}

        public void OnPointerExit(PointerEventData eventData)
		{
			if (m_eventMouseOut != null) {
				m_eventMouseOut ();
			}
		}
	}
}
