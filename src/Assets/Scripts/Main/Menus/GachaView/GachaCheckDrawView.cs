/*
 * Confirmation modal before a gacha draw. It compares the user's magic stones with the cost from
 * its Context and enables or disables the start button. OnViewDidLoad copies the callbacks and
 * cost, then Initialized subscribes the three buttons and calls Setup to fill the texts. Buying
 * opens MagicView, and when that closes Setup runs again so the balance and button reflect the new
 * total. Starting checks the card limit first and may hand off to GachaCardLimitView, whose
 * continue path runs the same start callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UniRx;

namespace Quavibex
{
/// <summary>
/// ガチャ確認ビュー
/// </summary>
public class GachaCheckDrawView : ViewBase
{
    public class Context : ViewContext
    {
        public OnCloseWindow closeWindow;

        public OnClickStart clickStart;

        public long needMagic;
    }

    public delegate void OnCloseWindow();

    public delegate void OnClickStart();

    [SerializeField]
    private UnityEngine.UI.Button buyButton;        // 魔法石を購入する

    [SerializeField]
    private UnityEngine.UI.Button closeButton;      // カードスクロールを閉じる（戻る）

    [SerializeField]
    private UnityEngine.UI.Button startButton;      // ガチャを開始する

    [SerializeField]
    private UnityEngine.UI.Text beforeMagicText;    // 今持ってる魔法石

    [SerializeField]
    private UnityEngine.UI.Text afterMagicText;     // 使った後に残る魔法石数

    [SerializeField]
    private UnityEngine.UI.Text needMagicText;      // ガチャに必要な魔法石

    [SerializeField]
    private UnityEngine.UI.Text messageText;        // 必要魔法石が0の場合に表示されるメッセージ

    [SerializeField]
    private UnityEngine.UI.Text noMagicText;        // 魔法石が足りなかった場合の表示

    [SerializeField]
    private GameObject changeMagicPanel;            // 魔法石変更パネル

    [SerializeField]
    private UILWFPlayer arrowLwf;                   // 矢印

    private OnCloseWindow m_onCloseWindow;          // 閉じる時

    private OnClickStart m_onClickStart;            // ガチャを開始する時

    private long m_needMagic;                       // 必要な魔法石

    public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
    {
        m_onCloseWindow = ((Context)viewLoadEvent.Context).closeWindow;
        m_onClickStart = ((Context)viewLoadEvent.Context).clickStart;
        m_needMagic = ((Context)viewLoadEvent.Context).needMagic;


        Initialized();

        yield break;
    }

    private void Initialized()
    {
        closeButton.OnClickAsObservable().Subscribe(_ =>
        {
            OnClickCloseButton();
        });

        buyButton.OnClickAsObservable().Subscribe(_ =>
        {
            OnClickBuyButton();
        });

        startButton.OnClickAsObservable().Subscribe(_ =>
        {
            OnClickStartButton();
        });

        // The buy button is disabled while TutorialService.already is true.
        if (SingletonComponent<TutorialService>.Instance.already)
        {
            buyButton.interactable = false;
        }

        arrowLwf.Load(null);

        Setup();
    }

    private void Setup()
    {
        // A cost of zero hides the cost panel and shows the message instead, and start is always
        // allowed.
        if (m_needMagic == 0)
        {
            // 必要魔法石0の場合
            changeMagicPanel.SetActive(false);
            messageText.gameObject.SetActive(true);
            startButton.interactable = true;
        }
        else
        {
            // 必要魔法石が0でない場合
            changeMagicPanel.SetActive(true);
            messageText.gameObject.SetActive(false);

            needMagicText.text = m_needMagic.ToString();
            // Shows the balance followed by the cost in red rich text. For example, balance 50 and
            // cost 30 give "50" with "(-30)" in red.
            beforeMagicText.text = string.Format("{0}<color=red>(-{1})</color>", SingletonComponent<UserService>.Instance.resource.magic.ToString(), m_needMagic.ToString());

            // With balance below cost (say 20 against 30), the remaining count is hidden, the
            // shortage text shown and start disabled. A balance equal to the cost passes and
            // leaves 0.
            if (SingletonComponent<UserService>.Instance.resource.magic < m_needMagic)
            {
                // 足りない場合
                afterMagicText.gameObject.SetActive(false);

                // 足りない場合の表示
                noMagicText.gameObject.SetActive(true);

                startButton.interactable = false;
            }
            else
            {
                // 足りている場合
                afterMagicText.gameObject.SetActive(true);
                noMagicText.gameObject.SetActive(false);

                // The remainder is computed from the live balance each time Setup runs, so it
                // updates after a purchase.
                afterMagicText.text = (SingletonComponent<UserService>.Instance.resource.magic - m_needMagic).ToString();
                afterMagicText.color = Color.yellow;

                startButton.interactable = true;
            }
        }

    }

    /// <summary>
    /// 戻るを押した時
    /// </summary>
    private void OnClickCloseButton()
    {
        if (m_onCloseWindow != null)
        {
            m_onCloseWindow();
        }

        RemoveSelf();
    }

    /// <summary>
    /// 魔法石を購入するを押した時
    /// </summary>
    private void OnClickBuyButton()
    {
        MagicView.Context context = new MagicView.Context();
		// Closing the purchase popup calls Setup again through OnClickBuyPopUpCloseButton.
		context.onCloseEvent += OnClickBuyPopUpCloseButton;
        SingletonComponent<ViewService>.Instance.AddModalView(context);
    }

    /// <summary>
    /// ガチャ開始を押した時
    /// </summary>
    private void OnClickStartButton()
    {
        // 上限値を確認
        Models.UserStatus status = SingletonComponent<UserService>.Instance.status;

        // At or above the limit (for example 100 of 100 cards), the limit popup opens and this
        // view is not removed in that branch. Otherwise the start callback runs and the view
        // closes at once.
        if (status.maxCardCount <= status.cardCount)
        {
            // カードのガチャ可能上限値を超えていた場合
            // カードの上限確認を出す
            GachaCardLimitView.Context context = new GachaCardLimitView.Context();
            context.clickStart += OnClickLimitPopUpStartButton;
            SingletonComponent<ViewService>.Instance.AddModalView(context);
        }
        else
        {
            // ガチャ開始のイベントを実行
            if (m_onClickStart != null)
            {
                m_onClickStart();
            }
            RemoveSelf();
        }

        // The tutorial checkpoint is reported on both branches, including when only the limit
        // popup was opened.
        SingletonComponent<TutorialService>.Instance.OnCheckPoint();

    }

    /// <summary>
    /// ポップアップから閉じる時
    /// </summary>
    private void OnClickBuyPopUpCloseButton()
    {
        Setup();
    }

    /// <summary>
    /// カードの上限値確認ポップアップから
    /// 続けるを押した時
    /// </summary>
    private void OnClickLimitPopUpStartButton()
    {
        // ガチャ開始のイベントを実行
        if (m_onClickStart != null)
        {
            m_onClickStart();
        }

        // Closes this view after the limit popup's continue; that popup removes itself.
        RemoveSelf();
    }
}
}
