/*
 * Forwards clicks on the skip button to ModalService's SkipPrologueClick. The subscription is made
 * once in Awake, so skipButton must be assigned by then.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

namespace Quavibex
{
    public class PrologueTalkWindow : MonoBehaviour
    {
        [SerializeField] private Button skipButton;

        public void Awake()
        {
            skipButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnSkipClick();
            });
        }

        private void OnSkipClick()
        {
            SingletonComponent<ModalService>.Instance.SkipPrologueClick();
        }
    }
}
