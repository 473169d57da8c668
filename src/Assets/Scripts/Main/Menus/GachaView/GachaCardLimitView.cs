/*
 * Modal shown when the card count is at its limit. Continue runs the clickStart callback from its
 * Context and then closes; close only removes the view. OnViewDidLoad reads the callback before
 * Initialized subscribes the buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UniRx;

namespace Quavibex
{
/// <summary>
/// カード排出確認ビュー
/// </summary>
public class GachaCardLimitView : ViewBase
{
    public class Context : ViewContext
    {
        public OnClickStart clickStart;
    }

    public delegate void OnClickStart();

    [SerializeField]
    private UnityEngine.UI.Button startButton;      // 続ける

    [SerializeField]
    private UnityEngine.UI.Button closeButton;      // カードスクロールを閉じる（戻る）

    private OnClickStart m_onClickStart;

    public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
    {

        m_onClickStart = ((Context)viewLoadEvent.Context).clickStart;

        Initialized();

        yield break;
    }

    private void Initialized()
    {

        startButton.OnClickAsObservable().Subscribe(_ =>
        {
            OnClickStartButton();
        });

        closeButton.OnClickAsObservable().Subscribe(_ =>
        {
            OnClickCloseButton();
        });
    }

    /// <summary>
    /// ガチャ開始を押した時
    /// </summary>
    private void OnClickStartButton()
    {
        // The callback runs before the view removes itself; with a null callback, the view just
        // closes.
        if (m_onClickStart != null)
        {
            m_onClickStart.Invoke();
        }

        RemoveSelf();
    }

    /// <summary>
    /// 戻るを押した時
    /// </summary>
    private void OnClickCloseButton()
    {
        RemoveSelf();
    }
}
}
