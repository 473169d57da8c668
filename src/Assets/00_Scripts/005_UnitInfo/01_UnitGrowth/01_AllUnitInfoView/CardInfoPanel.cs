/*
 * Shows one card's full detail sheet: name, level, experience, soul, combat stats, elemental
 * defences, skills, equipment, runes, job, trust, tribe and special skill. Awake wires the
 * buttons, hover areas, flick handler and page scroller, and Setup fills every widget from a Card,
 * tearing down and re-creating the spawned icon children each time. The three pages map to
 * scroller pages 1 (marksInfo), 2 (baseInfo) and 3 (abilityInfo). Tabs, arrows, flicks and drags
 * all share currentState, and CreatePanel or ChangeButtonState keep the tab sprites in step with
 * it. The skill, equipment and rune buttons open popups through ViewService. Each popup's close
 * callback writes the edited card back into cardAll, then either raises CloseWindowEvent or opens
 * the next popup. Setup must run before page 2 is reached or a popup opens, since both read
 * m_cardInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LWF;
using System;
using System.Linq;
using Quavibex;
using Quavibex.Models;
using Quavibex.Queries;

namespace Quavibex
{
    /// <summary>
    /// Awake and Setup use the serialized references below without null checks, so every slot must
    /// be assigned in the inspector.
    /// </summary>
    public class CardInfoPanel : MonoBehaviour
    {

        #region Inspector
        /// <summary>
        /// Holds one object per page. It is used twice: for the tab buttons, where each object must
        /// carry both a Button and an Image, and for the page panels themselves.
        /// </summary>
        [Serializable]
        private class Tabs
        {
            public GameObject baseInfo;
            public GameObject marksInfo;
            public GameObject abilityInfo;
        }

        /// <summary>
        /// Holds the widgets for one kind of skill. IconBase receives the spawned icons. TextBase
        /// is shown only when at least one equipped skill of that kind exists. Name and Level end
        /// up holding the last such skill in list order.
        /// </summary>
        [Serializable]
        private class SkillInfo
        {
            public GameObject IconBase;
            public GameObject TextBase;
            public Text Name;
            public Text Level;
        }

        [SerializeField]
        private AllUnitInfoView allUnitInfoView;

        /// <summary>
        /// Sprites for all three tabs come from the baseInfo button's SpriteState, so the pressed
        /// and highlighted images are shared by every tab.
        /// </summary>
        [SerializeField]
        private Tabs tabButtons;
        [SerializeField]
        private Tabs tabPanels;

        [SerializeField]
        private Button leftButton;
        [SerializeField]
        private Button rightButton;

        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Text levelText;
        [SerializeField]
        private Text expText;
        [SerializeField]
        private Text soulText;
        [SerializeField]
        private Text maxHpText;
        [SerializeField]
        private Text attackText;
        [SerializeField]
        private Text mattackText;
        [SerializeField]
        private Text defenceText;
        [SerializeField]
        private Text mdefenceText;
        [SerializeField]
        private Text criticalText;
        [SerializeField]
        private Text evasionText;
        [SerializeField]
        private Text defenceFireText;
        [SerializeField]
        private Text defenceWaterText;
        [SerializeField]
        private Text defenceWindText;
        [SerializeField]
        private Text defenceThunderText;
        [SerializeField]
        private Text defenceEarthText;
        [SerializeField]
        private Text defenceHolyText;
        [SerializeField]
        private Text defenceDarkText;

        [SerializeField]
        private Button skillButton;
        [SerializeField]
        private Button equimentsButton;
        [SerializeField]
        private Button runeButton;

        [SerializeField]
        private Button autoEquipButton;           //装備品オートボタン
        [SerializeField]
        private Button unEquipAllButton;          //全装備品を外すボタン

        /// <summary>
        /// On each Setup its children are destroyed and replaced by a single iconSetPrefab
        /// instance.
        /// </summary>
        [SerializeField]
        private GameObject attackIconBase;

        [SerializeField]
        private SkillInfo activeSkillInfos;
        [SerializeField]
        private SkillInfo passiveSkillInfos;

        /// <summary>
        /// The four slots correspond to equipment partSlot 0 to 3. They also serve as anchor points
        /// for the equipment tooltips in SetTooltip.
        /// </summary>
        [SerializeField]
        private GameObject equipmentsIconBase1;
        [SerializeField]
        private GameObject equipmentsIconBase2;
        [SerializeField]
        private GameObject equipmentsIconBase3;
        [SerializeField]
        private GameObject equipmentsIconBase4;

        /// <summary>
        /// The first rune in the card's list goes under runeIconBase1, and every later rune goes
        /// under runeIconBase2.
        /// </summary>
        [SerializeField]
        private GameObject runeIconBase1;
        [SerializeField]
        private GameObject runeIconBase2;

        [SerializeField]
        private GameObject veryIcon;

        [SerializeField]
        private GameObject mainIcon;

        [SerializeField]
        private GameObject skillActiveIconPrefab;
        [SerializeField]
        private GameObject skillPassiveIconPrefab;

        [SerializeField]
        private GameObject equipmentsIconPrefab;
        [SerializeField]
        private GameObject runeIconPrefab;

        [SerializeField]
        private GameObject iconSetPrefab;

        /// <summary>
        /// Entering or leaving this area, or the three button areas below, is forwarded to whatever
        /// handlers the owner set with SetOnPointEnterDelegate and SetOnPointExitDelegate.
        /// </summary>
        [SerializeField]
        private MouseOverArea parameterArea;

        [SerializeField]
        private MouseOverArea skillButtonArea;

        [SerializeField]
        private MouseOverArea equimentsButtonArea;

        [SerializeField]
        private MouseOverArea runeButtonArea;

        [SerializeField]
        private SquadIcon squadIcon;   //部隊アイコン

        [SerializeField]
        private GameObject leaderIcon; //リーダーアイコン

        [SerializeField]
        private GameObject jobIconBase; //ジョブアイコンの親

        /// <summary>
        /// Loaded in Awake and hidden on its first render. After that it becomes visible only on
        /// page 2, when the card's law or chaos value equals its maximum.
        /// </summary>
        [SerializeField]
        private UILWFPlayer jobIconVeyLwf;

        [SerializeField]
        private JobSeniorHolyIcon jobSeniorHolyIconPrefab; //上級ジョブのプレファブ

        [SerializeField]
        private JobSeniorDarkIcon jobSeniorDarkIconPrefab; //上級ジョブのプレファブ

        [SerializeField]
        private JobBasisIcon jobBasisIconPrefab; //基本ジョブのプレファブ

        [SerializeField]
        private TrustGuage trustGuage;

        [SerializeField]
        private ExpGuage expGuage;

        [SerializeField]
        private TribeSetIcon tribeSetIcon;

        /// <summary>
        /// There are two variants of the special skill tooltip. ConfigService's IsSP chooses
        /// between them, both when the text is filled and when the tooltip is shown or hidden.
        /// </summary>
        [SerializeField]
        private GameObject specialSkillTooltip;

        [SerializeField]
        private Text specialSkillName;

        [SerializeField]
        private Text specialSkillPoint;

        [SerializeField]
        private GameObject specialSkillTooltipSp;    //SPのとき

        [SerializeField]
        private Text specialSkillNameSp;

        [SerializeField]
        private Text specialSkillPointSp;

        [SerializeField]
        private AllUnitInfoSpecialSkillEventMouse specialSkillEventMouse;

        //装備品Tool
        [SerializeField]
        private AllUnitEquipmentsAllTooltip tooltipEquipmentsAll1;

        /// <summary>
        /// Used when the hovered equipment has an attack attribute and more than three defence
        /// attributes. tooltipEquipmentsAll1 is used when it has one to three.
        /// </summary>
        [SerializeField]
        private AllUnitEquipmentsAllTooltip tooltipEquipmentsAll2;

        [SerializeField]
        private AllUnitEquipmentsNameTooltip tooltipEquipmentsName;

        [SerializeField]
        private AllUnitEquipmentsActiveTooltip tooltipEquipmentsBattle;

        [SerializeField]
        private AllUnitEquipmentsPassiveTooltip tooltipEquipmentsSupport1;

        [SerializeField]
        private AllUnitEquipmentsPassiveTooltip tooltipEquipmentsSupport2;

        //スキルTool
        [SerializeField]
        private AllUnitSkillActiveTooltip tooltipSkillActive;

        [SerializeField]
        private AllUnitSkillPassiveTooltip tooltipSkillPassive;

        //ルーンTool
        [SerializeField]
        private AllUnitRuneTooltip tooltipRune;

        [SerializeField]
        private FlickHandler flickHandler;

        /// <summary>
        /// Pages are indexed 1 to 3. ScrollContentForcibly moves the pages directly, and
        /// afterMoveCallback reports back after a drag settles.
        /// </summary>
        [SerializeField]
        private ScrollRectFlicker pageScrollRect;

        [SerializeField]
        private RectTransform canvasRect;

        #endregion Inspector
        #region Event

        /// <summary>
        /// The popup close callback passes this back. TypeNone ends the popup chain and notifies
        /// the owner; any other value immediately opens the matching popup for the updated card.
        /// </summary>
        public enum eViewType
        {
            TypeNone = 0,
            TypeSkill = 1,
            TypeEquipments = 2,
            TypeRune = 3,
        }

        /// <summary>
        /// Starts with an empty delegate so it can be invoked without a null check. It receives the
        /// whole card list, the current card and isDirty, which is always true by the time it
        /// fires.
        /// </summary>
        public event Action<List<Card>, Card, bool> CloseWindowEvent = delegate { };
        public event Action ClickAutoEquipmentButtonEvent = delegate { };        //装備品オートボタンを押したとき
        public event Action ClickUnEquipAllButtonEvent = delegate { };           //装備品全外しボタンを押したとき

        #endregion

        /// <summary>
        /// In CreatePanel the order differs from the scroller's order: marksInfo is page 1,
        /// baseInfo is page 2 and abilityInfo is page 3.
        /// </summary>
        public enum panelStates
        {
            baseInfo,
            marksInfo,
            abilityInfo,
        }

        /// <summary>
        /// The panel opens on the left page (marksInfo) until a tab, arrow, flick or drag changes
        /// it.
        /// </summary>
        panelStates currentState = panelStates.marksInfo;

        /// <summary>
        /// The card being displayed. Setup sets it and popup closes replace it. The icon builders,
        /// ChangeButtonState's page 2 branch and every popup launch read it.
        /// </summary>
        private Card m_cardInfo;

        // カードの全リスト
        private List<Card> cardAll;

        // データが変更されたかどうか
        private bool isDirty = false;

        /// <summary>
        /// Holds a single external handler, because the setter assigns rather than adds. It fires
        /// when the pointer enters the parameter area, any of the three button areas, or any
        /// spawned skill, equipment or rune icon.
        /// </summary>
        private event Action m_eventOnPointEnter;
        private event Action m_eventOnPointExit;

        /// <summary>
        /// The order matters: handlers are attached before pageScrollRect.Init runs, so the
        /// scroller's first callbacks already reach this panel.
        /// </summary>
        void Awake()
        {
            // Each wrapper throws away UniRx's Unit argument and calls the parameterless handler.
            Action<UniRx.Unit> OnClickEquipmentsButton = delegate
            {
                OnClickEquimentsButton();
            };

            // The equipment handler is called with its optional parameter left at null.
            equimentsButton.OnClickAsObservable().Subscribe(OnClickEquipmentsButton);

            Action<UniRx.Unit> OnClickSkill = delegate
            {
                OnClickSkillButton();
            };

            skillButton.OnClickAsObservable().Subscribe(OnClickSkill);

            Action<UniRx.Unit> OnClickRune = delegate
            {
                OnClickRuneButton();
            };

            runeButton.OnClickAsObservable().Subscribe(OnClickRune);

            Action<UniRx.Unit> OnClickAutoEquip = delegate
            {
                OnClickAutoEquipButton();
            };

            autoEquipButton.OnClickAsObservable().Subscribe(OnClickAutoEquip);

            Action<UniRx.Unit> OnClickUnEquipAll = delegate
            {
                OnClickUnEquipAllButton();
            };

            unEquipAllButton.OnClickAsObservable().Subscribe(OnClickUnEquipAll);

            //パラメータエリア
            parameterArea.SetOnPointEnterDelegate(() => OnMouseOverParameterArea());
            parameterArea.SetOnPointExitDelegate(() => OnMouseExitParameterArea());

            //スキルボタンエリア
            skillButtonArea.SetOnPointEnterDelegate(() => OnMouseOverParameterArea());
            // The three button areas reuse the parameter area's handlers, so the owner cannot tell
            // from the callback which area was entered.
            skillButtonArea.SetOnPointExitDelegate(() => OnMouseExitParameterArea());

            //装備品ボタンエリア
            equimentsButtonArea.SetOnPointEnterDelegate(() => OnMouseOverParameterArea());
            equimentsButtonArea.SetOnPointExitDelegate(() => OnMouseExitParameterArea());

            //ルーンボタンエリア
            runeButtonArea.SetOnPointEnterDelegate(() => OnMouseOverParameterArea());
            runeButtonArea.SetOnPointExitDelegate(() => OnMouseExitParameterArea());

            //タブボタン
            Action<UniRx.Unit> OnClickTabs = delegate
            {
                OnClickTabButton(panelStates.baseInfo);
            };
            // Each tab button sets currentState directly, and CreatePanel then snaps the scroller
            // to that page.
            tabButtons.baseInfo.GetComponent<Button>().OnClickAsObservable().Subscribe(OnClickTabs);

            Action<UniRx.Unit> OnClickTabm = delegate
            {
                OnClickTabButton(panelStates.marksInfo);
            };
            tabButtons.marksInfo.GetComponent<Button>().OnClickAsObservable().Subscribe(OnClickTabm);

            Action<UniRx.Unit> OnClickTaba = delegate
            {
                OnClickTabButton(panelStates.abilityInfo);
            };
            tabButtons.abilityInfo.GetComponent<Button>().OnClickAsObservable().Subscribe(OnClickTaba);

            Action<UniRx.Unit> OnClickLeft = delegate
            {
                OnClickLeftButton();
            };

            leftButton.OnClickAsObservable().Subscribe(OnClickLeft);

            Action<UniRx.Unit> OnClickRight = delegate
            {
                OnClickRightButton();
            };

            rightButton.OnClickAsObservable().Subscribe(OnClickRight);

            // Hovering the special skill area shows the SP or non-SP tooltip; leaving it hides the
            // same variant.
            specialSkillEventMouse.SetEventMouseOver(OnTribeIconMouseEvent);
            specialSkillEventMouse.SetEventMouseOut(OffTribeIconMouseEvent);

            // Flicks are turned into arrow-button steps by OnFlick.
            flickHandler.SetLister(OnFlick);
            // OnLoadJobIconLwf is the load callback, and it hides the animation once it first
            // renders.
            jobIconVeyLwf.Load(OnLoadJobIconLwf);

            //パネルを表示
            tabPanels.abilityInfo.SetActive(true);
            // All three panels are switched on here and never turned off in this class. Choosing a
            // page is done purely by scrolling pageScrollRect.
            tabPanels.baseInfo.SetActive(true);
            tabPanels.marksInfo.SetActive(true);

            // Starting a drag hides the character model and the job animation. When the scroller
            // settles, ChangeButtonState reads PageIndex and restores the correct state.
            pageScrollRect.onBeginDragCallback += HideUnitModel;
            pageScrollRect.afterMoveCallback += ChangeButtonState;
            pageScrollRect.Init(flickHandler.gameObject, canvasRect, true);

        }

        /// <summary>
        /// Also registered as the scroller's drag-begin callback, so it runs on every drag start,
        /// whatever page the drag ends on.
        /// </summary>
        public void HideUnitModel()
        {

            allUnitInfoView.ShowAnimationChara(false);
            jobIconVeyLwf.OnSetVisible(false);
        }

        /// <summary>
        /// This keeps state in step with the scroller after a drag. All tabs first get the pressed
        /// sprite, then the tab for PageIndex is highlighted and currentState is updated. For
        /// example, PageIndex 3 gives abilityInfo, hides the model and the job animation, and
        /// disables the abilityInfo tab through UpdateTabButton.
        /// </summary>
        public void ChangeButtonState()
        {
            var pressed = tabButtons.baseInfo.GetComponent<Button>().spriteState.pressedSprite;
            var highlighted = tabButtons.baseInfo.GetComponent<Button>().spriteState.highlightedSprite;

            tabButtons.baseInfo.GetComponent<Image>().sprite = pressed;
            tabButtons.marksInfo.GetComponent<Image>().sprite = pressed;
            tabButtons.abilityInfo.GetComponent<Image>().sprite = pressed;

            // If PageIndex is outside 1 to 3, currentState is unchanged, all three tabs stay on
            // the pressed sprite, and UpdateTabButton still runs.
            switch (pageScrollRect.PageIndex)
            {
                //左
                case 1:
                    currentState = panelStates.marksInfo;
                    tabButtons.marksInfo.GetComponent<Image>().sprite = highlighted;
                    allUnitInfoView.ShowAnimationChara(false);
                    jobIconVeyLwf.OnSetVisible(false);

                    break;
                //真ん中(ステータス)
                case 2:

                    currentState = panelStates.baseInfo;
                    tabButtons.baseInfo.GetComponent<Image>().sprite = highlighted;
                    allUnitInfoView.ShowAnimationChara(true);
                    // Only the status page shows the animated character, so the model and its
                    // animator are set up only here.
                    allUnitInfoView.SetupUvAnimator();

                    // This reads m_cardInfo, so it needs a prior Setup call. For example, law 5
                    // with maxLaw 5 shows the job animation even if chaos is below its maximum.
                    if (m_cardInfo.law == m_cardInfo.maxLaw ||
                        m_cardInfo.chaos == m_cardInfo.maxChaos)
                    {
                        jobIconVeyLwf.OnSetVisible(true);
                    }

                    break;
                //右
                case 3:

                    currentState = panelStates.abilityInfo;
                    tabButtons.abilityInfo.GetComponent<Image>().sprite = highlighted;
                    allUnitInfoView.ShowAnimationChara(false);
                    jobIconVeyLwf.OnSetVisible(false);

                    break;

                default:
                    break;
            }

            UpdateTabButton();
        }

        /// <summary>
        /// Resets the view to the left page by routing through OnClickTabButton, which also scrolls
        /// and updates the tab sprites.
        /// </summary>
        public void Initialized()
        {
            OnClickTabButton(panelStates.marksInfo);
        }

        /// <summary>
        /// Stores the card and list first, because the icon builders called near the end read
        /// m_cardInfo instead of the parameter. Each call rebuilds every spawned icon, so it can be
        /// called again safely to redraw a different card.
        /// </summary>
        public void Setup(List<Card> cardAll, Card card)
        {

            m_cardInfo = card;

            this.cardAll = cardAll;

            nameText.text = card.cardName;

            levelText.text = card.level.ToString();

            if (card.isLvMax)
            {
                veryIcon.SetActive(true);
            }
            else
            {
                veryIcon.SetActive(false);
            }

            if (card.mainCard)
            {
                mainIcon.SetActive(true);
            }
            else
            {
                mainIcon.SetActive(false);
            }

            expText.text = card.exp.ToString();

            //ソウル量
            soulText.text = card.soul.ToString() + "/" + card.maxSoul.ToString();

            // Red is checked first, so a soul of 0 is red even when maxSoul is 0. After that, a
            // maxSoul of 0 turns yellow before any division happens. For example, 25 out of 100 is
            // 25 percent and yellow, while 26 out of 100 is 26 percent and white.
            if (card.soul == 0)
            {
                soulText.color = Color.red;
            }
            else if (card.maxSoul == 0 || (((float)card.soul / (float)card.maxSoul) * 100) < 26)
            {
                soulText.color = Color.yellow;
            }
            else
            {
                soulText.color = Color.white;
            }


            maxHpText.text = card.maxHp.ToString();
            attackText.text = card.attack.ToString();
            mattackText.text = card.mattack.ToString();
            defenceText.text = card.defense.ToString();
            mdefenceText.text = card.mdefense.ToString();

            //クリティカル,回避
            criticalText.text = card.critical.ToString() + "%";
            evasionText.text = card.evasion.ToString() + "%";

            //攻撃系統アイコン表示
            foreach (Transform child in attackIconBase.transform)
            {
                // Destroy is deferred until the end of the frame, so looping over the children
                // while destroying them does not skip any.
                GameObject.Destroy(child.gameObject);
            }

            // SetParent keeps the world transform by default, so the scale and local position are
            // reset right after parenting.
            var iconSet = Instantiate(iconSetPrefab);
            iconSet.transform.SetParent(attackIconBase.transform);
            iconSet.transform.localScale = Vector3.one;
            iconSet.transform.localPosition = Vector3.zero;
            var allunitAttributeIconSet = iconSet.GetComponent<AllUnitAttributeIconSet>();

            var attackAttribute = AllUnitComponet.GetCardAttackAttribute(card);

            // The icon set receives the card's attack attribute together with the result of
            // CheckEquipmentsWeapon for the card.
            allunitAttributeIconSet.Setup(attackAttribute, AllUnitComponet.CheckEquipmentsWeapon(card));

            var checkEquipments = AllUnitComponet.CheckEquipmentsOther(card);

            // When CheckEquipmentsOther returns false, all seven elemental defences show "0",
            // whatever values the card holds.
            if (checkEquipments)
            {
                defenceFireText.text = card.defenseFire.ToString();
                defenceWaterText.text = card.defenseWater.ToString();
                defenceWindText.text = card.defenseWind.ToString();
                defenceThunderText.text = card.defenseThunder.ToString();
                defenceEarthText.text = card.defenseEarth.ToString();
                defenceHolyText.text = card.defenseHoly.ToString();
                defenceDarkText.text = card.defenseDark.ToString();
            }
            else
            {
                defenceFireText.text = "0";
                defenceWaterText.text = "0";
                defenceWindText.text = "0";
                defenceThunderText.text = "0";
                defenceEarthText.text = "0";
                defenceDarkText.text = "0";
                defenceHolyText.text = "0";
            }
            // These builders all depend on m_cardInfo, which was assigned at the top of Setup.
            SetEquipmentsIcon();
            SetSkillIcon();
            SetRunesIcon();
            SetJobIcon();

            // Only cards at location 1 show the squad badge. The deck index is zero-based, so
            // deckIndex 0 is shown as "1".
            if (m_cardInfo.location == 1)
            {
                squadIcon.gameObject.SetActive(true);
                squadIcon.ChangeTexture((m_cardInfo.deckIndex + 1).ToString());  //部隊アイコンを部隊表示
            }
            else
            {
                squadIcon.gameObject.SetActive(false);
            }

            if (m_cardInfo.leader)
            {
                leaderIcon.SetActive(true);
            }
            else
            {
                leaderIcon.SetActive(false);
            }

            //信頼度
            trustGuage.SetTrustInfo(m_cardInfo.trustLevel, m_cardInfo.trustExp - m_cardInfo.startTrustExp, m_cardInfo.nextTrustExp - m_cardInfo.startTrustExp);
            // Both gauges receive progress within the current level, not totals. For example, exp
            // 150 with startExp 100 and nextExp 300 passes 50 out of 200. The trust gauge above is
            // computed the same way from the trust fields.
            expGuage.SetExpInfo(m_cardInfo.exp - m_cardInfo.startExp, m_cardInfo.nextExp - m_cardInfo.startExp);

            //トライブ・世代
            tribeSetIcon.SetTribeInfo(m_cardInfo.tribe.ToString(), m_cardInfo.parentTribe1.ToString(), m_cardInfo.parentTribe2.ToString(), m_cardInfo.generation.ToString());

            // Looks up the master row for the card's special skill id. List.Find returns the first
            // row whose id matches.
            var specialSkill = SingletonComponent<MasterService>.Instance.Get<SpecialSkills>().rows.Find(i => i.specialSkillId == m_cardInfo.specialSkillId);

            // Only the texts of the active variant are written, which matches the tooltip that
            // OnTribeIconMouseEvent will show.
            if (ConfigService.Instance.General.IsSP())
            {
                specialSkillNameSp.text = specialSkill.specialSkillName;
                specialSkillPointSp.text = specialSkill.specialSkillPoint.ToString() + "pt";
            }
            else
            {
                specialSkillName.text = specialSkill.specialSkillName;
                specialSkillPoint.text = specialSkill.specialSkillPoint.ToString() + "pt";
            }

            // Unequip-all is enabled whenever equipmentList is non-null, including when the list
            // is empty.
            unEquipAllButton.interactable = m_cardInfo.equipmentList != null;
        }

        public panelStates GetCurrentState()
        {
            return currentState;
        }

        #region イベント登録

        /// <summary>
        /// Assignment replaces any previously set handler instead of adding to it.
        /// </summary>
        public void SetOnPointEnterDelegate(Action eventOnPointEnter)
        {
            m_eventOnPointEnter = eventOnPointEnter;
        }

        public void SetOnPointExitDelegate(Action eventOnPointExit)
        {
            m_eventOnPointExit = eventOnPointExit;
        }

        #endregion

        #region Set

        //スキルアイコン表示
        private void SetSkillIcon()
        {

            // Both icon bases are cleared and both text bases hidden first, so a card without an
            // equipped skill of a kind shows no name or level for it.
            foreach (Transform child in activeSkillInfos.IconBase.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            foreach (Transform child in passiveSkillInfos.IconBase.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            activeSkillInfos.TextBase.SetActive(false);
            passiveSkillInfos.TextBase.SetActive(false);

            if (m_cardInfo.skillList != null)
            {
                foreach (Skill info in m_cardInfo.skillList)
                {
                    // Only skills with equipStatus 1 are drawn. The active branch is checked
                    // first, so a skill with both active and passive data is shown as active only.
                    if (info.equipStatus == 1)
                    {
                        if (info.active != null)
                        {
                            var iconPrefab = Instantiate(skillActiveIconPrefab);
                            var icon = iconPrefab.GetComponent<AllUnitSkillActiveIcon>();

                            iconPrefab.transform.SetParent(activeSkillInfos.IconBase.transform);
                            icon.Setup(info);
                            icon.SetEventMouseOver(OnSkillActiveMouseEvent);
                            icon.SetEventMouseOut(OffSkillActiveMouseEvent);
                            // Skill icons get only an enter handler from this class; their own
                            // mouse-out callbacks hide the skill tooltip.
                            icon.GetMouseOverArea().SetOnPointEnterDelegate(() => OnMouseOverParameterArea());
                            iconPrefab.transform.localScale = Vector3.one;
                            iconPrefab.transform.localPosition = Vector3.zero;

                            activeSkillInfos.TextBase.SetActive(true);
                            activeSkillInfos.Name.text = info.active.activeSkillName;
                            activeSkillInfos.Level.text = info.level.ToString();

                        }
                        else if (info.passive != null)
                        {
                            var iconPrefab = Instantiate(skillPassiveIconPrefab);
                            var icon = iconPrefab.GetComponent<AllUnitSkillPassiveIcon>();

                            iconPrefab.transform.SetParent(passiveSkillInfos.IconBase.transform);
                            icon.Setup(info);
                            icon.SetEventMouseOver(OnSkillPassiveMouseEvent);
                            icon.SetEventMouseOut(OffSkillPassiveMouseEvent);
                            icon.GetMouseOverArea().SetOnPointEnterDelegate(() => OnMouseOverParameterArea());
                            iconPrefab.transform.localScale = Vector3.one;
                            iconPrefab.transform.localPosition = Vector3.zero;

                            passiveSkillInfos.TextBase.SetActive(true);
                            passiveSkillInfos.Name.text = info.passive.passiveSkillName;
                            passiveSkillInfos.Level.text = info.level.ToString();
                        }
                    }
                }
            }
        }

        //装備品アイコン表示
        private void SetEquipmentsIcon()
        {
            // All four slot parents are emptied before rebuilding, so an unequipped slot shows
            // nothing.
            foreach (Transform child in equipmentsIconBase1.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            foreach (Transform child in equipmentsIconBase2.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            foreach (Transform child in equipmentsIconBase3.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            foreach (Transform child in equipmentsIconBase4.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            if (m_cardInfo.equipmentList != null)
            {
                // index mirrors partSlot. It is stored on each icon so OnEquipIconMouseEvent can
                // find the slot to anchor its tooltip.
                var index = 0;

                foreach (Equipments info in m_cardInfo.equipmentList)
                {
                    var iconPrefab = Instantiate(equipmentsIconPrefab);
                    switch (info.partSlot)
                    {
                        case 0:
                            iconPrefab.transform.SetParent(equipmentsIconBase1.transform);
                            index = 0;

                            break;
                        case 1:
                            iconPrefab.transform.SetParent(equipmentsIconBase2.transform);
                            index = 1;

                            break;
                        case 2:
                            iconPrefab.transform.SetParent(equipmentsIconBase3.transform);
                            index = 2;

                            break;
                        case 3:
                            iconPrefab.transform.SetParent(equipmentsIconBase4.transform);
                            index = 3;

                            break;
                        default:
                            break;
                    }

                    // Equipment icons are drawn at 92 percent of the prefab size in x and y,
                    // unlike the other icons, which use full scale.
                    iconPrefab.transform.localScale = new Vector2(0.92f, 0.92f);
                    iconPrefab.transform.localPosition = Vector3.zero;
                    var icon = iconPrefab.GetComponent<AllUnitEquipmentsIcon>();
                    icon.Setup(info);
                    icon.GetMouseOverArea().SetOnPointEnterDelegate(() => OnMouseOverParameterArea());
                    // SetupIndex runs after the switch so the icon records the slot it was
                    // parented under.
                    icon.SetupIndex(index);
                    icon.SetEventMouseOver(OnEquipIconMouseEvent);
                    icon.SetEventMouseOut(OffEquipIconMouseEvent);
                }
            }
        }

        //ルーン表示
        private void SetRunesIcon()
        {
            // For three runes, rune 0 goes to runeIconBase1, and runes 1 and 2 both go to
            // runeIconBase2. OnRuneMouseEvent uses the same 0-or-other rule to anchor its tooltip.
            foreach (Transform child in runeIconBase1.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
            foreach (Transform child in runeIconBase2.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            if (m_cardInfo.runesList != null)
            {
                var index = 0;

                foreach (Rune info in m_cardInfo.runesList)
                {
                    var iconPrefab = Instantiate(runeIconPrefab);
                    var icon = iconPrefab.GetComponent<AllUnitRuneIcon>();
                    icon.Setup(info);
                    icon.GetMouseOverArea().SetOnPointEnterDelegate(() => OnMouseOverParameterArea());
                    icon.SetEventMouseOver(OnRuneMouseEvent);
                    icon.SetEventMouseOut(OffRuneMouseEvent);
                    icon.SetupIndex(index);
                    if (index == 0)
                    {
                        iconPrefab.transform.SetParent(runeIconBase1.transform);
                    }
                    else
                    {
                        iconPrefab.transform.SetParent(runeIconBase2.transform);
                    }
                    iconPrefab.transform.localPosition = Vector3.zero;
                    iconPrefab.transform.localScale = Vector3.one;
                    index++;
                }
            }
        }

        //ジョブアイコン表示
        private void SetJobIcon()
        {

            // Job rank 1 always shows the basic icon, with a holy counter when law is above 0, or
            // otherwise a dark counter when chaos is above 0. Rank 2 shows the holy or the dark
            // senior icon, with law taking precedence. Any other rank, or rank 2 with neither
            // value above 0, leaves the base empty.
            foreach (Transform child in jobIconBase.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            if (m_cardInfo.jobRank == 1) //基本ジョブ
            {
                var prefeb = Instantiate(jobBasisIconPrefab);
                prefeb.transform.SetParent(jobIconBase.transform);
                prefeb.transform.localPosition = Vector3.zero;
                prefeb.transform.localScale = Vector3.one;
                prefeb.ChangeTexture(m_cardInfo.jobId.ToString());

                if (m_cardInfo.law > 0)
                {
                    prefeb.SetHolyNum(m_cardInfo.law, m_cardInfo.maxLaw);
                }
                else if (m_cardInfo.chaos > 0)
                {
                    prefeb.SetDarkNum(m_cardInfo.chaos, m_cardInfo.maxChaos);
                }
            }
            else if (m_cardInfo.jobRank == 2) //上級ジョブ
            {
                if (m_cardInfo.law > 0)
                {
                    var prefeb = Instantiate(jobSeniorHolyIconPrefab);
                    prefeb.transform.SetParent(jobIconBase.transform);
                    prefeb.transform.localPosition = Vector3.zero;
                    prefeb.transform.localScale = Vector3.one;
                    prefeb.ChangeTexture(m_cardInfo.jobId.ToString());
                }
                else if (m_cardInfo.chaos > 0)
                {
                    var prefeb = Instantiate(jobSeniorDarkIconPrefab);
                    prefeb.transform.SetParent(jobIconBase.transform);
                    prefeb.transform.localPosition = Vector3.zero;
                    prefeb.transform.localScale = Vector3.one;
                    prefeb.ChangeTexture(m_cardInfo.jobId.ToString());
                }
            }
        }

        //装備品ボタン押したときの表示
        private void OnClickEquimentsButton(Equipments equipInfo = null)
        {
            // Only the equipment popup also receives cardAll. Its close callback feeds into
            // OnClosePopUpView, which keeps this panel's list and current card in step with the
            // popup's edits.
            var popupContext = new AllUnitEquipmentView.Context();
            popupContext.selectCard = m_cardInfo;
            popupContext.cardAll = cardAll;
            popupContext.closeWindow = OnClosePopUpView;
            popupContext.bgKey = allUnitInfoView.BgKey;
            SingletonComponent<ViewService>.Instance.AddView(popupContext);
        }

        //スキルボタン押したときの表示
        private void OnClickSkillButton()
        {
            // The skill popup gets the current card and the shared background key. Closing it
            // returns through OnClosePopUpView.
            var popupContext = new AllUnitSkillView.Context();
            popupContext.selectCard = m_cardInfo;
            popupContext.closeWindow = OnClosePopUpView;
            popupContext.bgKey = allUnitInfoView.BgKey;
            SingletonComponent<ViewService>.Instance.AddView(popupContext);
        }

        //ルーンボタン押したときの表示
        private void OnClickRuneButton()
        {
            var popupContext = new AllUnitRuneView.Context();
            popupContext.selectCard = m_cardInfo;
            popupContext.closeWindow = OnClosePopUpView;
            popupContext.bgKey = allUnitInfoView.BgKey;
            SingletonComponent<ViewService>.Instance.AddView(popupContext);
        }

        //装備品オートボタン押したとき
        private void OnClickAutoEquipButton()
        {
            // The owner handles the auto-equip itself; this panel only forwards the click.
            ClickAutoEquipmentButtonEvent();
        }

        //装備品全外しボタン押したとき
        private void OnClickUnEquipAllButton()
        {
            ClickUnEquipAllButtonEvent();
        }

        /// <summary>
        /// This is the reverse of ChangeButtonState: it maps currentState to a page and forces the
        /// scroller there. The baseInfo case leaves the character model as it is, while the other
        /// two hide it.
        /// </summary>
        public void CreatePanel()
        {
            var pressed = tabButtons.baseInfo.GetComponent<Button>().spriteState.pressedSprite;
            var highlighted = tabButtons.baseInfo.GetComponent<Button>().spriteState.highlightedSprite;

            tabButtons.baseInfo.GetComponent<Image>().sprite = pressed;
            tabButtons.marksInfo.GetComponent<Image>().sprite = pressed;
            tabButtons.abilityInfo.GetComponent<Image>().sprite = pressed;

            switch (currentState)
            {
                case panelStates.baseInfo:
                    tabButtons.baseInfo.GetComponent<Image>().sprite = highlighted;
                    pageScrollRect.ScrollContentForcibly(2);

                    break;

                case panelStates.marksInfo:
                    tabButtons.marksInfo.GetComponent<Image>().sprite = highlighted;
                    pageScrollRect.ScrollContentForcibly(1);
                    allUnitInfoView.ShowAnimationChara(false);
                    break;

                case panelStates.abilityInfo:
                    tabButtons.abilityInfo.GetComponent<Image>().sprite = highlighted;
                    pageScrollRect.ScrollContentForcibly(3);
                    allUnitInfoView.ShowAnimationChara(false);
                    break;
            }

            //ボタン有効反映
            UpdateTabButton();
        }

        //タブボタンの状態
        public void OnClickTabButton(panelStates panelInfo)
        {
            // Only the state changes here; CreatePanel does the scrolling, the sprites and the
            // button enabling.
            currentState = panelInfo;
            CreatePanel();
        }

        //左矢印ボタン
        private void OnClickLeftButton()
        {
            // The left arrow cycles baseInfo to marksInfo, marksInfo to abilityInfo, and
            // abilityInfo back to baseInfo. In pages, that is 2 to 1, 1 to 3 and 3 to 2, wrapping
            // around.
            switch (currentState)
            {
                case panelStates.baseInfo:
                    currentState = panelStates.marksInfo;
                    break;

                case panelStates.marksInfo:
                    currentState = panelStates.abilityInfo;
                    break;

                case panelStates.abilityInfo:
                    currentState = panelStates.baseInfo;
                    break;
            }

            CreatePanel();
        }

        //右矢印ボタン
        private void OnClickRightButton()
        {
            // The right arrow is the inverse cycle: page 2 to 3, page 3 to 1, and page 1 to 2.
            switch (currentState)
            {
                case panelStates.baseInfo:
                    currentState = panelStates.abilityInfo;
                    break;

                case panelStates.marksInfo:
                    currentState = panelStates.baseInfo;
                    break;

                case panelStates.abilityInfo:
                    currentState = panelStates.marksInfo;
                    break;
            }

            CreatePanel();
        }

        /// <summary>
        /// The tab for the current page is made non-interactable, so only the other two tabs can be
        /// clicked.
        /// </summary>
        public void UpdateTabButton()
        {
            tabButtons.baseInfo.GetComponent<Button>().interactable = (currentState != panelStates.baseInfo);
            tabButtons.marksInfo.GetComponent<Button>().interactable = (currentState != panelStates.marksInfo);
            tabButtons.abilityInfo.GetComponent<Button>().interactable = (currentState != panelStates.abilityInfo);
        }
        #endregion

        #region マウスオーバー

        private void OnMouseOverParameterArea()
        {
            if (m_eventOnPointEnter != null)
                m_eventOnPointEnter();
        }

        private void OnMouseExitParameterArea()
        {
            if (m_eventOnPointExit != null)
                m_eventOnPointExit();
        }

        /// <summary>
        /// Picks one of six tooltips. With an attack attribute: one to three defence attributes use
        /// All1, more than three use All2, and none uses Battle. Without one: one to three use
        /// Support1, more than three use Support2, and none uses Name. For example, no attack
        /// attribute with four defences gives Support2.
        /// </summary>
        private void OnEquipIconMouseEvent(AllUnitEquipmentsIcon icon)
        {
            var attackAttribute = AllUnitComponet.GetEquipmentsAttackAttribute(icon.GetEquipmentsInfo());
            var defenceAttribute = AllUnitComponet.GetEquipmentsDefenceAttribute(icon.GetEquipmentsInfo());

            // The stored slot index is taken modulo 4 so it always names one of the four anchor
            // slots.
            var iconIndex = icon.GetIndex() % 4;

            if (attackAttribute.type != AllUnitComponet.eAttributeType.TypeNone)
            {
                if (0 < defenceAttribute.Count)
                {
                    if (defenceAttribute.Count <= 3)
                    {
                        tooltipEquipmentsAll1.Setup(icon.GetEquipmentsInfo());
                        SetTooltip(tooltipEquipmentsAll1.gameObject, iconIndex);
                    }
                    else
                    {
                        tooltipEquipmentsAll2.Setup(icon.GetEquipmentsInfo());
                        SetTooltip(tooltipEquipmentsAll2.gameObject, iconIndex);
                    }

                }
                else
                {
                    tooltipEquipmentsBattle.Setup(icon.GetEquipmentsInfo());
                    SetTooltip(tooltipEquipmentsBattle.gameObject, iconIndex);
                }
            }
            else
            {
                if (0 < defenceAttribute.Count)
                {
                    if (defenceAttribute.Count <= 3)
                    {
                        tooltipEquipmentsSupport1.Setup(icon.GetEquipmentsInfo());
                        SetTooltip(tooltipEquipmentsSupport1.gameObject, iconIndex);
                    }
                    else
                    {
                        tooltipEquipmentsSupport2.Setup(icon.GetEquipmentsInfo());
                        SetTooltip(tooltipEquipmentsSupport2.gameObject, iconIndex);
                    }
                }
                else
                {
                    tooltipEquipmentsName.Setup(icon.GetEquipmentsInfo());
                    SetTooltip(tooltipEquipmentsName.gameObject, iconIndex);
                }
            }
        }

        private void SetTooltip(GameObject tooltip, int x)
        {

            // Values 0, 1 and 2 select the first three slot parents; any other value falls through
            // to the fourth.
            var iconTrans = x == 0 ? equipmentsIconBase1.transform :
                            x == 1 ? equipmentsIconBase2.transform :
                           x == 2 ? equipmentsIconBase3.transform : equipmentsIconBase4.transform;
            tooltip.SetActive(true);
            // The tooltip is placed a quarter of its own width to the right of the slot, and one
            // slot height above it. Its z position is kept.
            tooltip.transform.position = new Vector3(iconTrans.position.x + tooltip.GetComponent<RectTransform>().sizeDelta.x * 0.25f,
                                                      iconTrans.position.y + iconTrans.GetComponent<RectTransform>().sizeDelta.y,
                                                      tooltip.transform.position.z);
        }

        private void OffEquipIconMouseEvent()
        {
            // Hides all six equipment tooltips, because the exit callback does not say which one
            // was shown.
            tooltipEquipmentsAll1.gameObject.SetActive(false);
            tooltipEquipmentsAll2.gameObject.SetActive(false);
            tooltipEquipmentsName.gameObject.SetActive(false);
            tooltipEquipmentsBattle.gameObject.SetActive(false);
            tooltipEquipmentsSupport1.gameObject.SetActive(false);
            tooltipEquipmentsSupport2.gameObject.SetActive(false);
        }

        private void OnSkillActiveMouseEvent(AllUnitSkillActiveIcon icon)
        {
            // The tooltip is activated before Setup fills it.
            tooltipSkillActive.gameObject.SetActive(true);
            tooltipSkillActive.Setup(icon.GetSkillInfo());
        }

        private void OffSkillActiveMouseEvent()
        {
            tooltipSkillActive.gameObject.SetActive(false);
        }

        private void OnSkillPassiveMouseEvent(AllUnitSkillPassiveIcon icon)
        {
            tooltipSkillPassive.gameObject.SetActive(true);
            tooltipSkillPassive.Setup(icon.GetSkillInfo());
        }

        private void OffSkillPassiveMouseEvent()
        {
            tooltipSkillPassive.gameObject.SetActive(false);
        }

        private void OnRuneMouseEvent(AllUnitRuneIcon icon)
        {
            tooltipRune.gameObject.SetActive(true);
            tooltipRune.Setup(icon.GetRuneInfo());

            // Rune 0 anchors to the first rune base and every other index to the second. The
            // tooltip is placed at the base's x and three quarters of its height above it.
            var iconTrans = icon.GetIndex() == 0 ? runeIconBase1.transform : runeIconBase2.transform;
            tooltipRune.gameObject.transform.position = new Vector3(iconTrans.position.x ,
                                                                      iconTrans.position.y + iconTrans.GetComponent<RectTransform>().sizeDelta.y * 0.75f,
                                                                      tooltipRune.transform.position.z);
        }

        private void OffRuneMouseEvent()
        {
            tooltipRune.gameObject.SetActive(false);
        }

        private void OnTribeIconMouseEvent()
        {
            // IsSP is checked on every hover, so this always matches the variant whose texts Setup
            // filled.
            if (ConfigService.Instance.General.IsSP())
            {
                specialSkillTooltipSp.SetActive(true);
            }
            else
            {
                specialSkillTooltip.SetActive(true);
            }
        }

        private void OffTribeIconMouseEvent()
        {
            if (ConfigService.Instance.General.IsSP())
            {
                specialSkillTooltipSp.SetActive(false);
            }
            else
            {
                specialSkillTooltip.SetActive(false);
            }

        }

        #endregion

        #region 画面閉じたときの処理

        // カードを外したまま描画させないように仕様変更
        private void OnClosePopUpView(Card selectCard, eViewType viewType = eViewType.TypeNone)
        {
            // 変更のあったカードのみ抜き出しリストを更新

            for (int i = 0; i < cardAll.Count; i++)
            {
                // Replaces the first entry that has the same cardSeqId. If nothing matches, the
                // list is unchanged, but selectCard still becomes the current card in the overload
                // below.
                if (selectCard.cardSeqId == cardAll[i].cardSeqId)
                {
                    cardAll[i] = selectCard;
                    break;
                }
            }

            OnClosePopUpView(cardAll, selectCard, viewType);
        }

        private void OnClosePopUpView(List<Card> cardAll, Card selectCard, eViewType viewType = eViewType.TypeNone)
        {
            // Set before any branch, so CloseWindowEvent always reports true once any popup has
            // closed. Nothing in this class clears it again.
            isDirty = true;

            // 全リストを保持しておく
            // ※ 戦闘ユニット選択・装備画面に戻った際にカードをはずしたまま描画されないようにするため


            this.cardAll = cardAll;
            // Setup is not re-run here, so the widgets on this panel keep their earlier values
            // until something calls Setup again.
            m_cardInfo = selectCard;

            if (viewType == eViewType.TypeNone)
            {

                // 親クラスのイベント呼び出し
                CloseWindowEvent(this.cardAll, m_cardInfo,isDirty);
                allUnitInfoView.ShowAnimationChara(currentState == panelStates.baseInfo);
                return;
            }

            // Any value other than TypeNone opens the next popup with the updated card. That popup
            // closes back into this method, so popups can chain indefinitely.
            switch (viewType)
            {
                //スキル
                case eViewType.TypeSkill:
                    var popupContext = new AllUnitSkillView.Context();
                    popupContext.selectCard = m_cardInfo;
                    popupContext.closeWindow = OnClosePopUpView;
                    popupContext.bgKey = allUnitInfoView.BgKey;
                    SingletonComponent<ViewService>.Instance.AddView(popupContext);
                    break;

                //装備品
                case eViewType.TypeEquipments:
                    var popupContextE = new AllUnitEquipmentView.Context();
                    popupContextE.selectCard = m_cardInfo;
                    popupContextE.cardAll = this.cardAll;
                    popupContextE.closeWindow = OnClosePopUpView;
                    popupContextE.bgKey = allUnitInfoView.BgKey;
                    SingletonComponent<ViewService>.Instance.AddView(popupContextE);
                    break;

                //ルーン
                case eViewType.TypeRune:
                    var popupContextS = new AllUnitRuneView.Context();
                    popupContextS.selectCard = m_cardInfo;
                    popupContextS.closeWindow = OnClosePopUpView;
                    popupContextS.bgKey = allUnitInfoView.BgKey;
                    SingletonComponent<ViewService>.Instance.AddView(popupContextS);
                    break;
            }
        }

        #endregion

        /// <summary>
        /// フリック
        /// </summary>
        /// <param name="param"></param>
        private void OnFlick(FlickHandler.Param param)
        {
            //左にフリック
            if (FlickHandler.isLeft(param))
            {
                // A left flick moves the same way as the right arrow, and a right flick the same
                // way as the left arrow. Both checks run independently of each other.
                OnClickRightButton();
            }
            //右にフリック
            if (FlickHandler.isRight(param))
            {
                OnClickLeftButton();
            }
        }

        private void OnLoadJobIconLwf(Movie movieObj)
        {
            // Registers a render handler on the root movie. On the first render it clears the
            // root's render handlers and hides the animation, so the job effect starts hidden
            // until ChangeButtonState shows it on page 2.
            jobIconVeyLwf.CurrentMovie.lwf._root.AddEventHandler("render", movie =>
            {
                movie.lwf._root.ClearEventHandler("render");
                jobIconVeyLwf.OnSetVisible(false);
            });
        }
    }
}
