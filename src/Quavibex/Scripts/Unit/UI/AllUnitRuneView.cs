/*
 * Shows the runes equipped on one card and on its equipment, and the effects they produce.
 * OnViewDidLoad takes the card, close callback and background key from the Context and calls
 * Initialized, which gathers every rune of the card and its equipment into one lookup list, wires
 * the buttons, fills the card's own rune slots and the equipment slot sets, and builds scroll rows
 * for normal and special effects. Rows share one sequence numbering; clicking a row frames it and
 * highlights the rune icons whose ids it lists. Each button reports the card through the close
 * callback and removes the view.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Quavibex.Models;
using UniRx;
using Debug = UnityEngine.Debug;

namespace Quavibex
{
    public class AllUnitRuneView : ViewBase
    {
        [SerializeField]
        private SwitchableImage backgroundImage;
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private Button equipmentsButton;
        [SerializeField]
        private Button skillButton;
        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Text levelText;
        [SerializeField]
        private AllUnitRuneCardRune cardRune;
        [SerializeField]
        private AllUnitSmallCardIcon cardIcon;
        [SerializeField]
        private AllunitRuneEquipmentsSet setWeapon;
        [SerializeField]
        private AllunitRuneEquipmentsSet setArmor;
        [SerializeField]
        private AllunitRuneEquipmentsSet setAccesory1;
        [SerializeField]
        private AllunitRuneEquipmentsSet setAccesory2;
        [SerializeField]
        private GameObject runeEffectPrefab;
        [SerializeField]
        private GameObject runeSepecialEffectPrefab;

        [SerializeField]
        private ScrollPager scrollPager;

        private Card m_cardInfo;
        private OnCloseWindow m_onCloseWindow;

        /// <summary>
        /// Card runes first, then each equipment's runes in list order; Find in CreateRuneEffects
        /// returns the first match, so a card rune wins over an equipment rune with the same id.
        /// </summary>
        private List<Rune> m_luneInfoList;

        private List<AllUnitRuneEffectsSet> m_effectList;
        private List<AllUnitRuneSpecialEffects> m_effectSpecialList;
        /// <summary>
        /// Only the equipment sets that received an equipment, so highlight updates skip empty
        /// slots.
        /// </summary>
        private List<AllunitRuneEquipmentsSet> m_setList;

        /// <summary>
        /// Sequence of the selected effect row; 0 means none, and rows are numbered from 1, so the
        /// first click always selects.
        /// </summary>
        private int m_selectEffectSeq = 0;

        public class Context : ViewContext
        {
            public Card selectCard;
            public OnCloseWindow closeWindow;
            public string bgKey;
        }

        /// <summary>
        /// Callers that omit viewType pass TypeNone, as the close button does.
        /// </summary>
        public delegate void OnCloseWindow(Card selectCard, CardInfoPanel.eViewType viewType = CardInfoPanel.eViewType.TypeNone);

        /// <summary>
        /// The context's selectCard must not be null, as Initialized reads its fields directly.
        /// </summary>
        public override System.Collections.IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            var context = viewLoadEvent.GetContext<Context>();

            m_cardInfo = context.selectCard;
            m_onCloseWindow = context.closeWindow;
            this.backgroundImage.ChangeTexture(context.bgKey);

            Initialized();

            yield break;
        }

        private void Initialized()
        {
            m_luneInfoList = new List<Models.Rune>();
            // Null rune lists on the card or on any equipment are skipped, leaving an empty list
            // at worst.
            if(m_cardInfo.runesList != null)
            {
                m_luneInfoList.AddRange(m_cardInfo.runesList);
            }
            if(m_cardInfo.equipmentList != null)
            {
                foreach(Equipments equip in m_cardInfo.equipmentList)
                {
                    if(equip.runeList != null)
                    {
                        m_luneInfoList.AddRange(equip.runeList);
                    }
                }
            }

            closeButton.OnClickAsObservable()
                .Subscribe(_ => OnClickCloseButton());
            equipmentsButton.OnClickAsObservable()
                .Subscribe(_ => OnClickEquipmentsButton());
            skillButton.OnClickAsObservable()
                .Subscribe(_ => OnClickSkillButton());

            nameText.text = m_cardInfo.cardName;
            levelText.text = m_cardInfo.level.ToString();

            m_effectList = new List<AllUnitRuneEffectsSet>();
            m_effectSpecialList = new List<AllUnitRuneSpecialEffects>();
            m_setList = new List<AllunitRuneEquipmentsSet>();
            m_selectEffectSeq = 0;

            // The card's own runes go to cardRune and equipment runes to the slot sets; the merged
            // list only serves effect lookup.
            cardIcon.Setup(m_cardInfo);
            //装備中のルーン
            cardRune.Setup(m_cardInfo.runesList);
            //装備中の装備のルーン
            CreateEquipmentsRune();
            CreateRuneEffects();
        }

        private void CreateEquipmentsRune()
        {
            if(m_cardInfo.equipmentList!=null)
            {
                foreach(Equipments equip in m_cardInfo.equipmentList)
                {
                    //装着場所
                    switch(equip.partSlot)
                    {
                        // partSlot 0 to 3 selects weapon, armor, accessory 1 and accessory 2; any
                        // other value leaves the equipment undisplayed and out of m_setList.
                        case 0:
                            setWeapon.Setup(equip);
                            m_setList.Add(setWeapon);
                            break;
                        case 1:
                            setArmor.Setup(equip);
                            m_setList.Add(setArmor);
                            break;
                        case 2:
                            setAccesory1.Setup(equip);
                            m_setList.Add(setAccesory1);
                            break;
                        case 3:
                            setAccesory2.Setup(equip);
                            m_setList.Add(setAccesory2);
                            break;
                    }
                }
            }
        }

        private void CreateRuneEffects()
        {
            // One counter across both loops, so with two normal rows numbered 1 and 2 the first
            // special row gets 3; each registered row's number is unique for OnClickEffects.
            int effectSeq = 1;

            //装備中のカード(通常効果)
            if (m_cardInfo.runeEffctsList != null)
            {
                foreach (RuneEffects effect in m_cardInfo.runeEffctsList)
                {
                    //生成
                    GameObject instance = UnityEngine.Object.Instantiate<GameObject>(runeEffectPrefab);
                    scrollPager.SetChild(instance);
                    instance.transform.localScale = Vector3.one;

                    long[] runeIdList = new long[]{ effect.runeId1
                    ,effect.runeId2
                    ,effect.runeId3
                    ,effect.runeId4
                    ,effect.runeId5
                    ,effect.runeId6
                    ,effect.runeId7
                    ,effect.runeId8
                    ,effect.runeId9
                    ,effect.runeId10
                    ,effect.runeId11
                    ,effect.runeId12
                    ,effect.runeId13
                    ,effect.runeId14 };

                    // Only the first non-zero id is looked up, by string comparison; if all ids
                    // are zero or that id is not in m_luneInfoList, the row stays in the pager
                    // without Setup or a click handler and effectSeq does not advance.
                    Rune rune = null;
                    foreach (long runeId in runeIdList)
                    {
                        //ルーン取って来る
                        if (runeId != 0)
                        {
                            rune = m_luneInfoList.Find(i => i.runeId == runeId.ToString());
                            break;
                        }
                    }

                    if (rune != null)
                    {
                        //登録
                        AllUnitRuneEffectsSet set = instance.GetComponent<AllUnitRuneEffectsSet>();
                        set.Setup(rune, effect, effectSeq);
                        set.SetEventClick(OnClickEffects);
                        m_effectList.Add(set);
                        effectSeq++;
                    }
                }
            }
            //装備中のカード(固有効果)
            if (m_cardInfo.runeSpecialEffctsList != null)
            {
                foreach (RuneSpecialEffects special in m_cardInfo.runeSpecialEffctsList)
                {
                    //生成
                    GameObject instance = UnityEngine.Object.Instantiate<GameObject>(runeSepecialEffectPrefab);
                    scrollPager.SetChild(instance);
                    instance.transform.localScale = Vector3.one;

                    //登録
                    AllUnitRuneSpecialEffects set = instance.GetComponent<AllUnitRuneSpecialEffects>();
                    // Special rows need no rune lookup and are always registered and numbered.
                    set.Setup(m_luneInfoList, special, effectSeq);
                    set.SetEventClick(OnClickEffects);
                    m_effectSpecialList.Add(set);
                    effectSeq++;
                }
            }
        }

        private void OnClickEffects(int effectSeq, long[] idList)
        {
            // Clicking the already selected row returns before any frame changes.
            if (m_selectEffectSeq == effectSeq)
            {
                //同じやつだったら何もしない
                return;
            }

            //枠の設定
            foreach (AllUnitRuneEffectsSet effectSet in m_effectList)
            {
                // Exactly one row across both lists gets its frame on, the one whose number
                // matches; all others are turned off.
                if (effectSet.GetSeqNum() == effectSeq)
                {
                    effectSet.SetFrameActive(true);
                }
                else
                {
                    effectSet.SetFrameActive(false);
                }
            }
            foreach (AllUnitRuneSpecialEffects specialSet in m_effectSpecialList)
            {
                if (specialSet.GetSeqNum() == effectSeq)
                {
                    specialSet.SetFrameActive(true);
                }
                else
                {
                    specialSet.SetFrameActive(false);
                }
            }

            //発動ルーンのフレームの設定
            cardRune.NoActiveSelectIcon();
            foreach (AllunitRuneEquipmentsSet equipSet in m_setList)
            {
                equipSet.NoActiveSelectIcon();
            }
            // New highlights are set only after every icon was cleared above, because
            // SetActiveSelectIcon only turns frames on; in the other order icons of the previous
            // effect would stay framed.
            cardRune.SetActiveSelectIcon(idList);
            foreach (AllunitRuneEquipmentsSet equipSet in m_setList)
            {
                equipSet.SetActiveSelectIcon(idList);
            }

            m_selectEffectSeq = effectSeq;
        }

        #region OnClick

        /// <summary>
        /// The callback receives the card before the view removes itself; with no callback the view
        /// just closes.
        /// </summary>
        private void OnClickCloseButton()
        {
            if (m_onCloseWindow != null)
            {
                m_onCloseWindow(m_cardInfo);
            }
            this.RemoveSelf();
        }

        /// <summary>
        /// Passes TypeEquipments so the caller learns which panel was asked for.
        /// </summary>
        private void OnClickEquipmentsButton()
        {
            if (m_onCloseWindow != null)
            {
                m_onCloseWindow(m_cardInfo, CardInfoPanel.eViewType.TypeEquipments);
            }
            this.RemoveSelf();
        }

        /// <summary>
        /// Same as the equipments button but with TypeSkill.
        /// </summary>
        private void OnClickSkillButton()
        {
            if (m_onCloseWindow != null)
            {
                m_onCloseWindow(m_cardInfo, CardInfoPanel.eViewType.TypeSkill);
            }
            this.RemoveSelf();
        }
        #endregion
    }
}
