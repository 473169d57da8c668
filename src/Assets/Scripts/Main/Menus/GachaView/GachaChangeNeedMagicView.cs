/*
 * Modal that shows a magic-stone cost change as before and after numbers with an arrow animation
 * and one close button. The numbers and close callback come from the Context in OnViewDidLoad.
 * Initialized then subscribes the button and starts the arrow LWF without a load callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UniRx;

namespace Quavibex
{
/// <summary>
/// 必要魔法石変更ビュー
/// </summary>
public class GachaChangeNeedMagicView : ViewBase
{
    public class Context : ViewContext
    {
        public long beforeMagicNum;

        public long afterMagicNum;

        public OnClickClose clickClose;
    }

    public delegate void OnClickClose();

    [SerializeField]
    private UnityEngine.UI.Text beforeNumText;          // 変更前の数字

    [SerializeField]
    private UnityEngine.UI.Text afterNumText;           // 変更後の数字

    [SerializeField]
    private UnityEngine.UI.Button closeButton;      // カードスクロールを閉じる（戻る）

    [SerializeField]
    private UILWFPlayer arrowLwf;                   // 矢印

    private OnClickClose m_onClickClose;            // 戻るを押した時

    public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
    {
        m_onClickClose = ((Context)viewLoadEvent.Context).clickClose;

        // Both values are written with plain ToString, with no grouping or other formatting.
        beforeNumText.text = ((Context)viewLoadEvent.Context).beforeMagicNum.ToString();
        afterNumText.text = ((Context)viewLoadEvent.Context).afterMagicNum.ToString();

        Initialized();

        yield break;
    }

    private void Initialized()
    {
        closeButton.OnClickAsObservable().Subscribe(_ =>
        {
            OnClickCloseButton();
        });

        arrowLwf.Load(null);
    }

    /// <summary>
    /// 戻るを押した時
    /// </summary>
    private void OnClickCloseButton()
    {
        // The close callback, if any, runs before the view is removed.
        if (m_onClickClose != null)
        {
            m_onClickClose();
        }

        RemoveSelf();
    }
}
}
