/*
 * Skill icon for the gacha result screen. Setup stores the skill and loads its icon sprite.
 * StartLoad loads a hidden effect whose completion sets the flag read by CheckLoad, and PlayEffect
 * shows and plays that effect. Pointer enter and exit are forwarded to callbacks, if any are set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using Quavibex;
using Quavibex.Models;
using LWF;

namespace Quavibex
{
public class GachaSkillIcon : MonoBehaviour,IPointerEnterHandler, IPointerExitHandler  {

    [SerializeField]
    private Image iconImage;

    [SerializeField]
    private UILWFPlayer effectLwf;                  // カード背景表示用エフェクト

    /// <summary>
    /// スキル情報
    /// </summary>
    private Quavibex.Models.Skill m_skillInfo;

    /// <summary>
    /// マウスが入った時のイベント
    /// </summary>
    private Action<GachaSkillIcon> m_onMouseEvent;

    /// <summary>
    /// マウスが抜けた時のイベント
    /// </summary>
    private Action m_offMouseEvent;

    /// <summary>
    /// インデックス番号
    /// </summary>
    private int m_index;

    /// <summary>
    /// ロードが終わったか
    /// </summary>
    private bool isLoad;

    #region 初期化

    /// <summary>
    /// The effect stays hidden until PlayEffect, and the loaded flag stays false until the effect
    /// load calls back.
    /// </summary>
    void Awake(){
        isLoad = false;
        effectLwf.gameObject.SetActive(false);
    }

    /// <summary>
    /// 情報を設定
    /// </summary>
    /// <param name="skillInfo">スキル情報</param>
    public void Setup(Quavibex.Models.Skill skillInfo){
        m_skillInfo = skillInfo;
        // An active skill's icon takes priority over a passive one; with neither set, the sprite
        // is left unchanged.
        if(skillInfo.active != null){
            iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetActiveSkillIconPath((int)m_skillInfo.active.activeSkillIconId), BundleCacheLevel.MIN);
        }else if(skillInfo.passive != null){
            iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetPassiveSkillIconPath((int)m_skillInfo.passive.passiveSkillIconId), BundleCacheLevel.MIN);
        }

    }

    #endregion

    /// <summary>
    /// 表示インデックスを設定
    /// </summary>
    /// <param name="index">インデックス番号</param>
    public void SetupIndex(int index){
        m_index = index;
    }

    /// <summary>
    /// ロードを開始
    /// </summary>
    public void StartLoad(){
        // Completion is signalled through OnLoadLwfPlayer, and callers poll CheckLoad rather than
        // passing their own callback.
        effectLwf.Load(OnLoadLwfPlayer);
    }

    /// <summary>
    /// lwfの再生処理
    /// </summary>
    public void PlayEffect()
    {
        // The object must be activated first, because Awake hid it.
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
    /// スキル情報を取得
    /// </summary>
    public Quavibex.Models.Skill GetSkillInfo(){
        return m_skillInfo;
    }

    /// <summary>
    /// インデックス番号を取得
    /// </summary>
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

    /// <summary>
    /// マウスが入った時のイベントを設定
    /// </summary>
    public void SetOnMouseEvent(Action<GachaSkillIcon> onMouseEvent){
        m_onMouseEvent = onMouseEvent;
    }

    /// <summary>
    /// マウスが抜けた時のイベントを設定
    /// </summary>
    public void SetOffMouseEvent(Action offMouseEvent){
        m_offMouseEvent = offMouseEvent;
    }


    /// <summary>
    /// ロード完了処理
    /// </summary>
    void OnLoadLwfPlayer(Movie movieObj){
        // Stopping right after the load keeps the effect from running before PlayEffect starts it.
        effectLwf.Stop();
        isLoad = true;
    }

    /// <summary>
    /// マウスが入った
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData){
        // Callbacks are optional; when none are set, pointer events do nothing.
        if ( null != m_onMouseEvent )
        {
            m_onMouseEvent(this);
        }
    }

    /// <summary>
    /// マウスが抜けた
    /// </summary>
    public void OnPointerExit(PointerEventData eventData){
        if ( null != m_offMouseEvent )
        {
            m_offMouseEvent();
        }
    }
}

}
