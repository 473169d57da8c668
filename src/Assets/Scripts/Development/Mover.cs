/*
 * Moves this object in small fixed steps along its local X and Y axes from four direction buttons,
 * each button bound to one direction when the component starts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex.Development
{
    public class Mover : MonoBehaviour
    {
        [SerializeField]
        private Button leftButton;

        [SerializeField]
        private Button rightButton;

        [SerializeField]
        private Button upButton;

        [SerializeField]
        private Button downButton;

        void Start()
        {
            // Each click shifts the position by 0.01 local units. Assigning a Vector2 to
            // localPosition converts it to a Vector3 with z 0, so every click also places the
            // object at local z 0.
            float step = 0.01f;
            leftButton.OnClickAsObservable().Repeat().Subscribe(_ => gameObject.transform.localPosition = new Vector2(gameObject.transform.localPosition.x - step, gameObject.transform.localPosition.y));
            rightButton.OnClickAsObservable().Repeat().Subscribe(_ => gameObject.transform.localPosition = new Vector2(gameObject.transform.localPosition.x + step, gameObject.transform.localPosition.y));
            upButton.OnClickAsObservable().Repeat().Subscribe(_ => gameObject.transform.localPosition = new Vector2(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y + step));
            downButton.OnClickAsObservable().Repeat().Subscribe(_ => gameObject.transform.localPosition = new Vector2(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y - step));
        }
    }
}
