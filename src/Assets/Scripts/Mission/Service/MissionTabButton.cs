/*
 * Drives one tab button that toggles between a normal look and a selected look. When isButton is
 * true the tab counts as selected: the button is made non-interactable and shows the changed
 * sprite and its underline. When it is false, the sprite cached in Awake is restored. Setup
 * assigns the tab's type and initial state, and each click raises onClickEvent with the state
 * before flipping it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
namespace Quavibex
{
    /// <summary>
    /// タブで使うボタン.
    /// </summary>
    public class MissionTabButton : MonoBehaviour
    {
        /// <summary> 通常時タブボタン. </summary>
        [SerializeField]
        private Button defaultButton = null;

        /// <summary> 押下状態タブボタン画像. </summary>
        [SerializeField]
        private Sprite changeButtonSprite = null;

        /// <summary> 確定済みアイコン. </summary>
        [SerializeField]
        private GameObject confirmedIcon = null;

        /// <summary> 確定済みテキスト. </summary>
        [SerializeField]
        private Text confirmedText = null;

        /// <summary> タブ下線. </summary>
        [SerializeField]
        private GameObject tabLine = null;

        /// <summary> 通常時の画像. </summary>
        private Sprite defaultButtonSprite = null;

        /// <summary> 今のボタンタイプ. </summary>
        private int buttonType = -1;

        /// <summary> true:押下時 false:ボタン時. </summary>
        private bool isButton = false;


        /// <summary> 押下したときに呼ばれる動作用イベント. </summary>
        public event Action<bool, int> onClickEvent;

        /// <summary>
        /// 動作前に初期化処理.
        /// </summary>
        private void Awake()
        {
            buttonType = -1;
            isButton = false;
            // The inspector sprite is cached here because ChangeButton overwrites image.sprite and
            // needs this copy to restore the normal look.
            defaultButtonSprite = defaultButton.image.sprite;
            defaultButton
            .OnClickAsObservable()
            .Subscribe(_ => OnClick());
        }

        /// <summary>
        /// 情報をセットする.
        /// </summary>
        public void Setup(int buttonType, bool isButton)
        {
            this.buttonType = buttonType;
            this.isButton = isButton;
            SetState(this.isButton);
        }

        /// <summary>
        /// 確定アイコンの表示を変更する.
        /// </summary>
        public void SetActiveConfirmed(bool isActive)
        {
            confirmedIcon.SetActive(isActive);
        }

        /// <summary>
        /// 確定数の設定.
        /// </summary>
        public void SetConfirmedNum(int num)
        {
            confirmedText.text = num.ToString();
        }


        /// <summary>
        /// ボタンを変更する.
        /// </summary>
        public void ChangeButton()
        {
            // Because the selected state sets interactable to false, a selected tab receives no
            // clicks until SetState(false) is called.
            if (isButton)
            {
                defaultButton.interactable = false;
                defaultButton.image.sprite = changeButtonSprite;
                tabLine.SetActive(true);
            }
            else
            {
                defaultButton.interactable = true;
                defaultButton.image.sprite = defaultButtonSprite;
                tabLine.SetActive(false);
            }
        }

        /// <summary>
        /// ボタンの状態をセットする.
        /// </summary>
        public void SetState(bool isButton)
        {
            this.isButton = isButton;
            ChangeButton();
        }

        /// <summary>
        /// 押下したときに呼ばれる.
        /// </summary>
        private void OnClick()
        {
            if (onClickEvent != null)
            {
                // Subscribers get the state before the toggle. Since only a non-selected tab is
                // clickable, this is false in practice, and buttonType is -1 if Setup never ran.
                onClickEvent(isButton, buttonType);
            }
            // 押下時は反転
            isButton = !isButton;
            ChangeButton();
        }
    }
}
