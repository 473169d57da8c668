using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using Quavibex;
using Quavibex.Models;
using LWF;

namespace Quavibex
{
/// <summary>
/// Rune slot on the result screen. It counts as loaded only once its LWF load callback has fired.
/// Pointer events go to callbacks set by the owner.
/// </summary>
public class GachaRuneIcon : MonoBehaviour,IPointerEnterHandler, IPointerExitHandler {

    [SerializeField]
    private Image iconImage;

    [SerializeField]
    private UILWFPlayer effectLwf;                  // カード背景表示用エフェクト

    /// <summary>
    /// ルーン情報
    /// </summary>
    private Quavibex.Models.Rune m_runeInfo;
	
    /// <summary>
    /// マウスが入った時のイベント
    /// </summary>
    private Action<GachaRuneIcon> m_eventMouseOver;

    /// <summary>
    /// マウスが抜けた時のイベント
    /// </summary>
    private Action m_eventMouseOut;

    /// <summary>
    /// インデックス番号
    /// </summary>
    private int m_index;

    /// <summary>
    /// ロードが終わったか
    /// </summary>
    private bool isLoad;

    /// <summary>
    /// The effect stays inactive until PlayEffect is called. isLoad stays false until
    /// OnLoadLwfPlayer runs.
    /// </summary>
    void Awake(){
        isLoad = false;
        effectLwf.gameObject.SetActive(false);
    }

    /// <summary>
    /// 情報を設定
    /// </summary>
    /// <param name="rune">ルーン情報</param>
	public void Setup(Quavibex.Models.Rune rune){
		m_runeInfo = rune;
        // iconId is held as text. int.Parse throws FormatException unless it is numeric.
        iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetRuneIconPath(int.Parse(m_runeInfo.iconId)), BundleCacheLevel.MIN);
	}

    /// <summary>
    /// ロードを開始
    /// </summary>
    public void StartLoad(){
        // Completion is reported only through OnLoadLwfPlayer, which sets the flag that CheckLoad
        // returns.
        effectLwf.Load(OnLoadLwfPlayer);
    }

    /// <summary>
    /// lwfの再生処理
    /// </summary>
    public void PlayEffect()
    {
        effectLwf.gameObject.SetActive(true);
        effectLwf.Play();
    }

    /// <summary>
    /// アイコン画像を取得
    /// </summary>
    public Image GetImage(){
        return iconImage;
    }

    /// <summary>
    /// ルーン情報を取得
    /// </summary>
    public Quavibex.Models.Rune GetRuneInfo(){
        return m_runeInfo;
    }

    /// <summary>
    /// 表示インデックスを設定
    /// </summary>
    /// <param name="index">インデックス番号</param>
    public void SetupIndex(int index){
        m_index = index;
    }

    /// <summary>
    /// インデックス番号を取得
    /// </summary>
    /// <returns>インデックス番号</returns>
    public int GetIndex(){
        return m_index;
    }

    /// <summary>
    /// ロードが終わったか確認
    /// </summary>
    /// <returns>true : ロード終了, false : ロード未</returns>
    public bool CheckLoad(){
        return isLoad;
    }

    #region イベント関連

    /// <summary>
    /// マウスが入った
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData){
        // Icons without a callback ignore pointer events instead of throwing.
        if ( null != m_eventMouseOver )
        {
            m_eventMouseOver(this);
        }
    }

    /// <summary>
    /// マウスが抜けた
    /// </summary>
    public void OnPointerExit(PointerEventData eventData){
        if ( null != m_eventMouseOut )
        {
            m_eventMouseOut();
        }
    }

    /// <summary>
    /// マウスが入った時のイベントを設定
    /// </summary>
    /// <param name="eventMouseOver">マウスを入った時のイベント</param>
    public void SetEventMouseOver(Action<GachaRuneIcon> eventMouseOver){
        m_eventMouseOver = eventMouseOver;
    }

    /// <summary>
    /// マウスが抜けた時のイベントを設定
    /// </summary>
    /// <param name="eventMouseOut">マウスが抜けた時のイベント</param>
    public void SetEventMouseOut(Action eventMouseOut){
        m_eventMouseOut = eventMouseOut;
    }
    #endregion

    /// <summary>
    /// ロード完了処理
    /// </summary>
    void OnLoadLwfPlayer(Movie movieObj)
    {
        // Stopped as soon as it loads, so the first visible playback starts from PlayEffect.
        effectLwf.Stop();
        isLoad = true;
    }

}

}
