/*
 * Shows every skill of one card as a scrollable list of icons beside the detail panel, and lets
 * the player pick one to preview, equip it, or unequip an equipped one. OnViewDidLoad takes the
 * card, close callback and background key from the context; Initialized then subscribes the
 * buttons once and Setup builds the list. Selecting a skill stores its sequence id and drives the
 * detail panel's preview. The change button and clicks on equipped skills send RPCs whose result
 * replaces the card and reruns Setup. The close, equipment and rune buttons hand the current card
 * to the callback before the view removes itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Commands;
using Quavibex.Models;
using Skill = Quavibex.Models.Skill;

namespace Quavibex
{
    public class AllUnitSkillView : ViewBase
    {
        public class Context : ViewContext
        {
            public Card selectCard;
            public OnCloseWindow closeWindow;
            public string bgKey;
        }

        static class Constants
        {
            public const int PeculiarIconNum = 4;
            public const int InheritIconNum = 2;
            /// <summary>
            /// Tooltip x is fixed at -236 and its y is 75 plus the icon's world y. For example, an
            /// icon at world y -20 puts the tooltip at local y 55.
            /// </summary>
            public const float DefaultToolTipX = -236f;
            public const float IconSizeY = 75f;
        }

        /// <summary>
        /// viewType defaults to TypeNone, which the close button uses; the equipment and rune
        /// buttons pass their own type.
        /// </summary>
        public delegate void OnCloseWindow(Card selectCard, CardInfoPanel.eViewType viewType = CardInfoPanel.eViewType.TypeNone);

        [SerializeField]
        private SwitchableImage backgroundImage;

        [SerializeField]
        private Button equipmetsButton;
        [SerializeField]
        private Button runeButton;

        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private Button changeButton;

        [SerializeField]
        private AllUnitSkillCharDetailPanel charDetailPanel;

        [SerializeField]
        private GameObject setIconPrefab;

        [SerializeField]
        private ScrollPager scrollPager;

        [SerializeField]
        private ScrollRect scrollRect;

        [SerializeField]
        private AllUnitSkillActiveTooltipForChange tooltipActiveSkill;
        [SerializeField]
        private AllUnitSkillPassiveTooltipForChange tooltipPassiveSkill;

        [SerializeField]
        private AllUnitSmallCardIcon cardIcon;

        private Card m_cardInfo;

        /// <summary>
        /// Sequence id of the selected skill. Setup resets it to 0, and OnClickChangeButton sends
        /// it as the skill to equip.
        /// </summary>
        private long m_selectSkillSeq;

        /// <summary>
        /// Equipped passive skill found while the icons are built. It is the skill being replaced
        /// when a passive is previewed, and null when none is equipped.
        /// </summary>
        private Skill m_equipmentPassive = null;

        private OnCloseWindow m_onCloseWindow = null;

        /// <summary>
        /// Icons in the order they were added, searched by skill sequence id to find the icon for a
        /// clicked or hovered skill. Setup replaces it with an empty list.
        /// </summary>
        private List<AllUnitSkillSetIcon> m_setIconList;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // The context fields are stored before Initialized runs, because Initialized and Setup
            // both read m_cardInfo.
            var context = viewLoadEvent.GetContext<Context>();
            m_cardInfo = context.selectCard;
            m_onCloseWindow = context.closeWindow;
            backgroundImage.ChangeTexture(context.bgKey);

            Initialized();

            yield break;
        }

        // スキル変更
        private void OnSkillChange(JsonObject result)
        {
            // Rebuilds the card from the RPC result dictionary and redraws the whole view,
            // dropping any selection or preview. The small card icon set in Initialized is not set
            // up again here.
            var dic = result.dictionary;

            m_cardInfo = new Card(dic);

            Setup();
        }

        private void Initialized()
        {            
            // 閉じる
            closeButton.OnClickAsObservable().Subscribe(_ => OnClickCloseButton());

            // 装備
            equipmetsButton.OnClickAsObservable().Subscribe(_ => OnClickEquipmentsButton());

            // ルーン
            runeButton.OnClickAsObservable().Subscribe(_ => OnClickRuneButton());

            // 変更
            changeButton.OnClickAsObservable().Subscribe(_ => OnClickChangeButton());

            // スクロールさせた場合にツールチップを消す
            scrollRect.OnValueChangedAsObservable().Subscribe(_ => OnScrollSkill());

            // The subscriptions above are made once per load and not in Setup, because Setup
            // reruns after each skill change.
            cardIcon.Setup(m_cardInfo);

            Setup();
        }

        // カード一覧生成
        private void Setup()
        {
            // Cleared first because CreateIcon sets it again only if an equipped passive is found.
            // The detail panel is then reset to the card, and all icons are destroyed before the
            // new list is built.
            m_equipmentPassive = null;

            charDetailPanel.Setup(m_cardInfo);

            // 初期化は選択しない状態
            changeButton.interactable = false;

            m_setIconList = new List<AllUnitSkillSetIcon>();

            m_selectSkillSeq = 0;

            scrollPager.AllChildDestroy();

            tooltipActiveSkill.SetActive(false);
            tooltipPassiveSkill.SetActive(false);

            CreateIcon();
        }

        private void CreateIcon()
        {
            // Intrinsic skills (inheritanceType other than 1) are added first in list order, then
            // inherited ones. For example, [A inherited, B, C inherited, D] shows B, D, A, C.
            // skillList must be non-null here.
            var inheritSkillList = new List<Skill>();
            foreach (var skill in m_cardInfo.skillList)
            {
                // 引き継ぎスキル
                if (skill.inheritanceType == 1)
                {
                    inheritSkillList.Add(skill);
                }
                // 固有スキル
                else
                {
                    SetSkillIcon(skill);
                }
            }

            foreach (var skill in inheritSkillList)
            {
                SetSkillIcon(skill);
            }
        }

        private void SetSkillIcon(Skill skill)
        {
            // Creates one icon under the pager and registers it in m_setIconList. If more than one
            // equipped skill has a passive part, the last one added becomes m_equipmentPassive.
            var iconObj = Instantiate(setIconPrefab);
            scrollPager.SetChild(iconObj);
            iconObj.transform.localScale = Vector3.one;

            var setIcon = iconObj.GetComponent<AllUnitSkillSetIcon>();

            // アイコン初期化
            setIcon.Setup(skill);

            // 装備されているスキル
            if (skill.equipStatus == 1)
            {
                setIcon.SetShowEquipmentsFrame();

                // パッシブスキルだったら保持
                if(skill.passive != null)
                {
                    m_equipmentPassive = skill;
                }
            }

            // クリックイベント
            setIcon.SetEventClick(OnClickCard);

            // Hover tooltips are wired only when IsSP is false. With IsSP true, OnClickCard shows
            // the tooltip when an already selected icon is clicked again.
            if(!ConfigService.Instance.General.IsSP() )
            {
                // マウスオーバーイベント
                setIcon.SetEventMouseOver(OnMouceOverSkill);

                // マウスオーバーアウトイベント
                setIcon.SetEventMouseOut(OnMouceOutSkill);
            }

            // 今解放していないスキルだったら
            if (skill.releaseStatus == 0)
            {
                setIcon.SetShowReleaseStatusFrame(skill);
            }

            m_setIconList.Add(setIcon);
        }

        // 星アイコンクリック
        private void OnClickCard(Skill skillInfo, bool isNoRelease)
        {
            // 装備スキル
            if (m_cardInfo.skillList != null)
            {
                // A click on a currently equipped skill asks the server to unequip it and returns.
                // The view is rebuilt from the response, so no selection is made.
                foreach (var skill in m_cardInfo.skillList)
                {
                    // 装備しているスキルと同じ時
                    if (skill.equipStatus == 1 && skill.skillSeqId == skillInfo.skillSeqId)
                    {
                        RpcCommand json = Quavibex.Commands.Skill.UnsetSkill(m_cardInfo.cardSeqId, skillInfo.skillSeqId);
                        var rpc = SingletonComponent<RpcService>.Instance;
                        rpc.Call(json, (JsonObject result) => OnSkillChange(result));
                        return;
                    }
                }
            }

            // キャラ詳細表示は常にスキル入れ替え前
            charDetailPanel.Setup(m_cardInfo);

            // The panel was just reset to the unchanged card, so clicking the selected skill again
            // drops any passive preview. The change button is enabled only when isNoRelease is
            // false.
            changeButton.interactable = !isNoRelease;
            
            // 選択中のスキルだったら
            if (m_selectSkillSeq == skillInfo.skillSeqId)
            {
                // Clicking the selected skill again toggles its frame through SwithSelectFrame and
                // keeps m_selectSkillSeq. With IsSP true, the matching tooltip is shown or hidden
                // to follow IsSelect; in both modes its position is refreshed.
                foreach( var selectSkillIcon in m_setIconList )
                {
                    if (m_selectSkillSeq == selectSkillIcon.GetSkillInfo().skillSeqId)
                    {
                        selectSkillIcon.SwithSelectFrame();

                        if (skillInfo.active != null)
                        {
                            if (ConfigService.Instance.General.IsSP())
                            {
                                if (selectSkillIcon.IsSelect)
                                {
                                    tooltipActiveSkill.SetActive(true);
                                    // ツールチップにスキル表示
                                    tooltipActiveSkill.Setup(skillInfo);
                                }
                                else
                                {
                                    tooltipActiveSkill.SetActive(false);
                                }
                            }

                            SetTooltipActivePosition(selectSkillIcon);
                        }
                        else if (skillInfo.passive != null)
                        {
                            if (ConfigService.Instance.General.IsSP())
                            {
                                if (selectSkillIcon.IsSelect)
                                {
                                    tooltipPassiveSkill.SetActive(true);
                                    // ツールチップにスキル表示
                                    tooltipPassiveSkill.Setup(skillInfo);
                                }
                                else
                                {
                                    tooltipPassiveSkill.SetActive(false);
                                }
                            }

                            SetTooltipPassivePosition(selectSkillIcon);
                        }
                        break;
                    }
                }
                return;
            }

            // 選択中のスキルから選択スキルへ変更
            foreach (var selectSkillIcon in m_setIconList)
            {
                // The previously selected icon is forced back to the normal frame before the new
                // id is stored.
                if (m_selectSkillSeq == selectSkillIcon.GetSkillInfo().skillSeqId)
                {
                    selectSkillIcon.SetNormalFrameForce();
                    break;
                }
            }

            m_selectSkillSeq = skillInfo.skillSeqId;

            foreach( var selectSkillIcon in m_setIconList )
            {
                if (m_selectSkillSeq == selectSkillIcon.GetSkillInfo().skillSeqId)
                {
                    selectSkillIcon.SwithSelectFrame();

                    // An active skill shows the card's plain values. A passive skill previews
                    // swapping the equipped passive, or nothing, for the clicked skill.
                    if (skillInfo.active != null)
                    {
                        charDetailPanel.SetPassiveDefault();

                        SetTooltipActiveSkill(skillInfo, selectSkillIcon);
                    }
                    else if (skillInfo.passive != null)
                    {
                        if(m_equipmentPassive != null)
                        {
                            charDetailPanel.SetPassiveSkill(m_equipmentPassive ,skillInfo);
                        }
                        else
                        {
                            charDetailPanel.SetPassiveSkill(null, skillInfo);
                        }

                        SetTooltipPassiveSkill(skillInfo, selectSkillIcon);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Places and fills the active tooltip and hides the passive one, so only one tooltip shows
        /// at a time; SetTooltipPassiveSkill mirrors this.
        /// </summary>
        private void SetTooltipActiveSkill(Skill skillInfo, AllUnitSkillSetIcon icon)
        {
            SetTooltipActivePosition(icon);
            tooltipActiveSkill.SetActive(true);
            // ツールチップにスキル表示
            tooltipActiveSkill.Setup(skillInfo);
            tooltipPassiveSkill.SetActive(false);
        }

        private void SetTooltipPassiveSkill(Skill skillInfo, AllUnitSkillSetIcon icon)
        {
            SetTooltipPassivePosition(icon);
            tooltipPassiveSkill.SetActive(true);
            // ツールチップにスキル表示
            tooltipPassiveSkill.Setup(skillInfo);
            tooltipActiveSkill.SetActive(false);
        }

        private void SetTooltipActivePosition(AllUnitSkillSetIcon icon)
        {
            tooltipActiveSkill.transform.localPosition = new Vector3(Constants.DefaultToolTipX, Constants.IconSizeY + icon.transform.position.y);
        }

        private void SetTooltipPassivePosition(AllUnitSkillSetIcon icon)
        {
            tooltipPassiveSkill.transform.localPosition = new Vector3(Constants.DefaultToolTipX, Constants.IconSizeY + icon.transform.position.y);
        }

        // スキル星アイコンにマウスオーバー
        private void OnMouceOverSkill(Skill skillInfo)
        {
            // Finds the hovered skill's icon by sequence id to place the tooltip next to it.
            // Hovering does not change the selection.
            foreach (var selectSkillIcon in m_setIconList)
            {
                if (skillInfo.skillSeqId == selectSkillIcon.GetSkillInfo().skillSeqId)
                {
                    if (skillInfo.active != null)
                    {
                        SetTooltipActiveSkill(skillInfo, selectSkillIcon);
                        SetTooltipActivePosition(selectSkillIcon);
                    }
                    else if (skillInfo.passive != null)
                    {
                        SetTooltipPassiveSkill(skillInfo, selectSkillIcon);
                        SetTooltipPassivePosition(selectSkillIcon);
                    }
                    break;
                }
            }
        }

        // スキル星アイコンから離れた
        private void OnMouceOutSkill()
        {
            tooltipActiveSkill.SetActive(false);
            tooltipPassiveSkill.SetActive(false);
        }

        // 閉じる
        private void OnClickCloseButton()
        {
            // The callback receives m_cardInfo, which holds the server's latest card after any
            // equip or unequip. It is skipped when the context gave none, and the view is removed
            // either way.
            if (m_onCloseWindow != null)
            {
                m_onCloseWindow(m_cardInfo);
            }

            RemoveSelf();
        }

        // 装備ボタン
        private void OnClickEquipmentsButton()
        {
            if (m_onCloseWindow != null)
            {
                m_onCloseWindow(m_cardInfo, CardInfoPanel.eViewType.TypeEquipments);
            }

            RemoveSelf();
        }

        // ルーンボタン
        private void OnClickRuneButton()
        {
            if (m_onCloseWindow != null)
            {
                m_onCloseWindow(m_cardInfo, CardInfoPanel.eViewType.TypeRune);
            }

            RemoveSelf();
        }

        // 変更
        private void OnClickChangeButton()
        {
            // Sends the stored selection. The button becomes interactable only in OnClickCard
            // after a click on a skill that is not equipped, so m_selectSkillSeq has been set by
            // then.
            RpcCommand json = Quavibex.Commands.Skill.SetSkill(m_cardInfo.cardSeqId, m_selectSkillSeq);
            var rpc = SingletonComponent<RpcService>.Instance;
            rpc.Call(json, (JsonObject result) => OnSkillChange(result));
        }

        /// <summary>
        /// スクロールしたらツールチップを消す
        /// </summary>
        private void OnScrollSkill()
        {
            // Tooltip positions are computed only when a tooltip is shown, so after scrolling they
            // would no longer sit beside their icons.
            tooltipActiveSkill.SetActive(false);
            tooltipPassiveSkill.SetActive(false);
        }
    }
}
