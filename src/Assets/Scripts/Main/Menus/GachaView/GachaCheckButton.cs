/*
 * Toggle button that swaps between the inspector-assigned on sprite and the sprite the button had
 * at Awake, and exposes its state through CheckIsOnButton.
 */
using UnityEngine;

using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
/// <summary>
/// ガチャチェック画面の+ボタンの処理
/// </summary>
public class GachaCheckButton : MonoBehaviour
{
    [SerializeField]
    private Button button;          // ボタン

    [SerializeField]
    private Sprite onButtonSprite;  // ONの画像

    private Sprite offButtonSprite; // OFFの画像

    private bool m_isOnButton;      // ONになっているか？

    private void Awake()
    {
        // The off sprite is captured from the button's initial image, so the button must start out
        // showing its off look.
        offButtonSprite = button.image.sprite;

        button.OnClickAsObservable().Subscribe(_ =>
        {
            OnClick();
        });

        m_isOnButton = false;
    }

    /// <summary>
    /// ボタンがONになっているかを調べる
    /// </summary>
    /// <returns></returns>
    public bool CheckIsOnButton()
    {
        return m_isOnButton;
    }

    /// <summary>
    /// クリック時の処理
    /// </summary>
    private void OnClick()
    {
        // Each click flips the state, which starts as off.
        m_isOnButton = !m_isOnButton;

        if (m_isOnButton)
        {
            button.image.sprite = onButtonSprite;
        }
        else
        {
            button.image.sprite = offButtonSprite;
        }
    }
}
}
