/*
 * A shop tab toggle that switches its button between a clickable look with the original sprite and
 * a disabled, selected look with changeButtonSprite, and shows or hides a new-marker object
 * through statusAnimator. On each click it plays a sound, raises onClickEvent with the state from
 * before the click and the tab type given to Setup, and then flips its own state. Setup must run
 * after Awake, because Awake stores the original sprite that ChangeButton puts back.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class ShopTabButton : MonoBehaviour
	{
		[SerializeField] Button defaultButton = default;
		[SerializeField] Sprite changeButtonSprite = default;
		[SerializeField] Animator statusAnimator = default;

		public event Action<bool, int> onClickEvent = default;
		Sprite defaultButtonSprite = default;
		int buttonType = default;
		bool isButton = false;
		bool isNew = false;

        void Awake()
        {
            // -1 marks a tab that has not yet been given a type by Setup.
            buttonType = -1;
            isButton = false;
            //成型のボタンの画像を保存しておく
            defaultButtonSprite = defaultButton.image.sprite;
            //ボタン初期化
            defaultButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClick();
            });
        }
		public void Setup(int buttonType, bool isButton,bool isNew = false)
		{
			this.isNew = isNew;
			this.buttonType = buttonType;
			this.isButton = isButton;
			if (this.isNew)
			{
				SetNewState();
			}
			SetState(this.isButton);
		}

		//成型用ボタンを処理用に変更
		public void ChangeButton()
		{
			if (isButton == true)
			{
				defaultButton.interactable = false;
				defaultButton.image.sprite = changeButtonSprite;
			}
			else
			{
				defaultButton.interactable = true;
				defaultButton.image.sprite = defaultButtonSprite;
			}
		}

		//表示状態にする
		public void SetNewState()
		{
			statusAnimator.gameObject.SetActive(true);
		}

		public void SetNotNewState()
		{
			statusAnimator.gameObject.SetActive(false);
		}

		//デフォルト状態を変更する
		public void SetState(bool isButton)
		{
			this.isButton = isButton;
			ChangeButton();
		}

		//現在の状態を取得する
		public bool GetIsButton()
		{
			return isButton;
		}

		void OnClick()
		{
			SingletonComponent<SoundService>.Instance.PlaySe("_10670001", SoundService.AudioSourceChannel.COMMON, null);
			if (onClickEvent != null)
			{
				onClickEvent(isButton,buttonType);
			}
			// Listeners receive the old value. ShopView only switches tabs when that value is
			// false, and after the switch this tab becomes selected and non-interactable.
			isButton = !isButton;
			ChangeButton();
		}
	}	
}
