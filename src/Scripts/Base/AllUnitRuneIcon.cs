/*
 * Shows one rune as a clickable icon and hands clicks and pointer enter/exit to callbacks that its
 * owner sets. Awake hides the selection frame, subscribes to the button's click stream and
 * registers the click sound for loading. Setup then stores the rune, loads its sprite and sizes
 * the image to it. A click plays the sound and runs the click callback, but only when a callback
 * is set, so an icon without one stays silent. The stored rune and index are read back only
 * through the getters.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using UniRx;
using UnityEngine.EventSystems;

namespace Quavibex
{
	public class AllUnitRuneIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField]
		Image iconImage;

		[SerializeField]
		GameObject selectFrame;

		[SerializeField]
		private Button iconButton;

		[SerializeField]
		private MouseOverArea mouseOverArea;

		private Rune m_runeInfo;
		private int m_index;

		private event Action m_eventClick;

		private event Action<AllUnitRuneIcon> m_eventMouseOver;

		private event Action m_eventMouseOut;

		void Awake()
		{
			selectFrame.SetActive(false);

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

		public void Setup (Rune rune)
		{
			m_runeInfo = rune;
			// rune.iconId is a string parsed to int here, so a non-numeric id makes int.Parse
			// throw before any sprite is assigned.
			iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetRuneIconPath(int.Parse(rune.iconId)), BundleCacheLevel.MIN,false);
			// SetNativeSize resizes the image to the loaded sprite, so each rune keeps its own
			// pixel size instead of the layout's.
			iconImage.SetNativeSize ();
		}

		public void SetActiveFrame (bool active)
		{
			selectFrame.SetActive (active);
		}

		public Rune GetRuneInfo ()
		{
			return m_runeInfo;
		}

		public MouseOverArea GetMouseOverArea ()
		{
			return mouseOverArea;
		}

		public void SetupIndex (int index)
		{
			m_index = index;
		}

		public int GetIndex ()
		{
			return m_index;
		}

		public void SetEventClick (Action eventClick)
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

		public void SetEventMouseOver (Action<AllUnitRuneIcon> eventMouseOver)
		{
			m_eventMouseOver = eventMouseOver;
		}

		public void SetEventMouseOut (Action eventMouseOut)
		{
			m_eventMouseOut = eventMouseOut;
		}

		public void OnPointerEnter (PointerEventData eventData)
		{
			if (m_eventMouseOver != null) {
				// Passes the icon itself so the handler can read the rune, index or mouse-over
				// area of the icon under the pointer.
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
