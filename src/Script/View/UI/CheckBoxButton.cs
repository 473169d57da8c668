/*
 * Wraps a Toggle as a check box whose sprites follow its state. Whenever the value changes, the
 * sprite set is swapped between checked and default, and then OnCheckChanged runs if one is set.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class CheckBoxButton : MonoBehaviour
    {
        [SerializeField]
        private SpriteState defaultSpriteState;

        [SerializeField]
        private SpriteState checkSpriteState;

        [SerializeField]
        private Toggle toggle;   // 本来のUIのチェックボックス

        [SerializeField]
        private Text text;

        public Toggle Toggle
        {
            get { return toggle; }
        }

        public Text Text
        {
            get { return text; }
        }

        /// <summary>
        /// Setting a different value fires the toggle's change event, which refreshes the sprites
        /// and calls OnCheckChanged.
        /// </summary>
        public bool Checked
        {
            get { return toggle.isOn; }
            set { toggle.isOn = value; }
        }

        public Action OnCheckChanged
        {
            get;
            set;
        }

        // Use this for initialization
        private void Awake()
        {
            // チェックされたか処理を追加
            toggle.OnValueChangedAsObservable().Subscribe(_ =>
                                              {
                                                  this.UpdateDisp();

                                                  if (this.OnCheckChanged != null)
                                                  {
                                                      this.OnCheckChanged();
                                                  }
                                              });

            // Applies the sprites once at start so the first look matches the toggle's initial
            // state without waiting for a change event.
            this.UpdateDisp();
        }

        private void UpdateDisp()
        {
            // The target graphic shows the chosen set's pressed sprite as its resting image, so
            // that sprite doubles as the normal look. The cast needs the target graphic to be an
            // Image.
            toggle.spriteState = toggle.isOn ? this.checkSpriteState : this.defaultSpriteState;
            (toggle.targetGraphic as Image).sprite = toggle.spriteState.pressedSprite;
        }
    }
}
