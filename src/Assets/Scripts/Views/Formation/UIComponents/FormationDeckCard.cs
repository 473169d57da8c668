/*
 * Controls one deck slot's frame in the formation view and tints the matching 3D character to
 * match. Setup stores the Card, looks up the FormationView and resets the frame; every frame
 * change that recolors the model needs that view, so Setup must run before any of them. A click
 * toggles a selected state, and pointer enter and exit switch between the normal and mouse-over
 * frames unless the card is selected. Each of these is forwarded to a handler carrying the card,
 * the slot number or this component. A separate pulsing tint overlay runs in Update while Tint is
 * on.
 */
using Quavibex.Development;
using Quavibex.Models;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// カードの詳細画面
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class FormationDeckCard : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>Button</summary>
        private Button button;
        public Button Button
        {
            get
            {
                return button == null ? button = GetComponent<Button>() : button;
            }
        }

        /// <summary>背景の画像</summary>
        [SerializeField] private Image image = default;
        [SerializeField] private Sprite disableFrame = default;
        [SerializeField] private Sprite normalFrame = default;
        [SerializeField] private Sprite mouseOverFrame = default;
        [SerializeField] private Sprite selectedFrame = default;
        [SerializeField] private Image tintFrame = default;
        Color color = Color.white;
        private bool isTint;
        /// <summary>
        /// Phase of the pulse, kept between 0 and 1.
        /// </summary>
        private float delta;

        private Quavibex.Models.Card m_cardInfo;     // カードの情報
        private int m_slot;                         // カードのスロットの番号
        private bool isSelected = false;
        private FormationView view;
        private IDisposable stream;

        private void Update()
        {
            if (isTint)
            {
                // delta advances 0.8 per second and wraps at 1, so one pulse takes 1.25 seconds;
                // alpha is 1 at delta 0, 0.5 at 0.25 and 0 at 0.5.
                delta += Time.deltaTime * 0.8f;
                if (delta > 1f) delta--;
                color.a = 0.5f + 0.5f * Mathf.Cos(delta*2f*Mathf.PI);
                tintFrame.color = color;
            }
        }

        public void ResetTint()
        {
            isTint = false;
            // Zeroing alpha hides the overlay at once, and zeroing delta makes the next Tint start
            // at full alpha.
            color.a = 0f;
            tintFrame.color = color;
            delta = 0f;
         }

        public void Tint()
        {
            isTint = true;
        }

        public void SetSlot(int slot)
        {
            // The slot picks the 3D model in Set3DColor and is passed to the mouse-over and
            // mouse-out handlers.
            m_slot = slot;
        }

        public int GetSlot()
        {
            return m_slot;
        }

        public void Setup(Quavibex.Models.Card info)
        {
            // Re-enables the button, undoing an earlier SetActiveFullImage(true).
            Button.interactable = true;
            m_cardInfo = info;
            view = SingletonComponent<ViewService>.Instance.GetView<FormationView>();

            Initialize();
        }

        public Quavibex.Models.Card GetCardInfo()
        {
            return m_cardInfo;
        }

        // 初期化
        public void Initialize()
        {
            // Only the sprite and the flag are reset; the 3D color is not touched here, so view
            // need not be set yet.
            image.sprite = normalFrame;
            isSelected = false;
        }

        // マウスオーバー時の画像を出すかどうか
        public void SetActiveMouseOverFrame(bool isActive)
        {
            // 選択フレームでマウスオーバーされた場合はそのままにしておく
            if (isSelected) return;

            // Ignored while selected, so hover never replaces the selected frame.
            if (isActive)
            {
                SetMouseOver();
            }
            else
            {
                SetNormal();
            }
        }

        // 選択フレームの画像を出すかどうか
        public void SetActiveSelectFrame(bool isActive)
        {
            // Changes the frame only; isSelected keeps its value, so hover handling still follows
            // the old state.
            if (isActive)
            {
                SetSelected();
            }
            else
            {
                SetNormal();
            }
        }

        // カードを出すかどうか
        public void SetActiveFullImage(bool isFull)
        {
            // A full slot is locked and shows the disabled frame; the pointer handlers return
            // early on a non-interactable button, so hover then changes nothing.
            Button.interactable = isFull ? false : true;
            if (isFull)
            {
                SetDisabled();
            }
            else
            {
                SetNormal();
            }
        }

        #region Event
        private event Action<FormationDeckCard> m_eventClick;

        public void SetEventClick(Action<FormationDeckCard> eventClick)
        {
            m_eventClick = eventClick;

            // The click stream is subscribed only once; later calls just swap the handler.
            if(stream == null)
            {
                stream = Button.OnClickAsObservable().Subscribe(_ =>
                     {
                         OnClickButton();
                     }).AddTo(this);
            }
        }

        private event Action<Quavibex.Models.Card, int> m_eventMouseOver;
        public void SetEventMouseOver(Action<Quavibex.Models.Card, int> eventMouseOver)
        {
            m_eventMouseOver = eventMouseOver;
        }

        private event Action<int> m_eventMouseOut;

        public void SetEventMouseOut(Action<int> eventMouseOut)
        {
            m_eventMouseOut = eventMouseOut;
        }

        // クリックした時のイベント
        public void OnClickButton()
        {
            // Deselecting shows the mouse-over frame because the pointer is on the card at click
            // time.
            isSelected = !isSelected;
            if (isSelected)
            {
                SetSelected();
            }
            else
            {
                SetMouseOver();
            }
            // The frame is updated before the handler runs, so the handler sees the new state.
            if (m_eventClick != null)
            {
                m_eventClick(this);
            }
        }

        // マウスをカードの上にのせた時に表示する処理
        public void OnPointerEnter(PointerEventData eventData)
        {
            //  解放されていない場合は表示しない
            if (!Button.interactable) return;

            // A selected card keeps its selected frame but still reports the hover.
            if (!isSelected) SetMouseOver();
            if (m_eventMouseOver != null)
            {
                m_eventMouseOver(m_cardInfo, m_slot);
            }
        }

        // マウスにカーソルを合わせるのをやめた時に表示を消す
        public void OnPointerExit(PointerEventData eventData)
        {
            //  解放されていない場合は表示しない
            if (!Button.interactable) return;

            if (!isSelected) SetNormal();
            if (m_eventMouseOut != null)
            {
                m_eventMouseOut(m_slot);
            }
        }
        #endregion

        public void Select()
        {
            // Marks the slot selected while showing the normal frame, so hover leaves the frame
            // alone until Release or another click.
            isSelected = true;
            SetNormal();
        }

        public void Release()
        {
            isSelected = false;
            SetNormal();
        }

        // 通常画像をセットする
        private void SetNormal()
        {
            image.sprite = normalFrame;
            // The normal frame sets the model tint to black; the mouse-over, selected and disabled
            // frames use the view's Selected3DColor.
            Set3DColor(Color.black);
        }

        // マウスオーバー画像をセットする
        private void SetMouseOver()
        {
            image.sprite = mouseOverFrame;
            Set3DColor(view.Selected3DColor);
        }

        // 選択画像をセットする
        private void SetSelected()
        {
            image.sprite = selectedFrame;
            Set3DColor(view.Selected3DColor);
        }

        // 枠画像をセットする
        private void SetDisabled()
        {
            image.sprite = disableFrame;
            Set3DColor(view.Selected3DColor);
        }

        // 3Dキャラの色を変更する
        private void Set3DColor(Color c)
        {
            GameObject go = view.GetUVAnimator(m_slot);
            // With no model for this slot, only the frame changes.
            if (go == null) return;

            UVAnimationTester[] animationTesters = go.GetComponentsInChildren<UVAnimationTester>();
            for (int i = 0; i < animationTesters.Length; ++i)
            {
                // Every UVAnimationTester under the model receives the same tint.
                animationTesters[i].SetAnimatorsTint(c);
            }
        }
    }
}
