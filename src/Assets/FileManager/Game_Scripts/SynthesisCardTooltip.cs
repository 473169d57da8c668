/*
 * Fills a tooltip panel from one Card, then shows it. Setup stores the card in m_cardInfo and
 * writes the name, level, max-level marker, colored soul count and tribe info. It then calls the
 * private Set* helpers, which read that stored card, so the field must be assigned before they
 * run. Each helper destroys the current children of its anchor objects and instantiates fresh
 * prefabs under them, so a later Setup replaces the previous card's icons rather than adding to
 * them. The panel is activated only after everything is filled in.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using System.Collections.Generic;

namespace Quavibex
{
    public class SynthesisCardTooltip : MonoBehaviour
    {
        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Text levelText;
        [SerializeField]
        private GameObject veryIcon;
        [SerializeField]
        private Text soulText;
        [SerializeField]
        private GameObject expGuageBase;
        [SerializeField]
        private ExpGuage expGuage;
        [SerializeField]
        private GameObject trustGuageBase;
        [SerializeField]
        private TrustGuage trustGuage;
        [SerializeField]
        private TribeSetIcon tribeSetIcon;
        [SerializeField]
        private GameObject jobIconBase;
        [SerializeField]
        private JobSeniorHolyIcon jobSeniorHolyIconPrefab;
        [SerializeField]
        private JobSeniorDarkIcon jobSeniorDarkIconPrefab;
        [SerializeField]
        private JobBasisIcon jobBasisIconPrefab;
        [SerializeField]
        private GameObject runeIconBase1;
        [SerializeField]
        private GameObject runeIconBase2;
        [SerializeField]
        private GameObject runeIconPrefab;
        [SerializeField]
        private GameObject equipmentsIconBase1;
        [SerializeField]
        private GameObject equipmentsIconBase2;
        [SerializeField]
        private GameObject equipmentsIconBase3;
        [SerializeField]
        private GameObject equipmentsIconBase4;
        [SerializeField]
        private GameObject equipmentsIconPrefab;

        /// <summary>
        /// Card passed to the last Setup call; every Set* helper reads it instead of taking a
        /// parameter.
        /// </summary>
        private Card m_cardInfo;

        public void Setup(Card card)
        {
            m_cardInfo = card;
            nameText.text = card.cardName;
            levelText.text = card.level.ToString();
            // The marker is shown only for a card at maximum level and is explicitly hidden
            // otherwise, because the same panel is reused for different cards.
            if (card.isLvMax)
            {
                veryIcon.SetActive(true);
            }
            else
            {
                veryIcon.SetActive(false);
            }
            soulText.text = card.soul.ToString() + "/" + card.maxSoul.ToString();
            // Color thresholds: zero soul is red, even when maxSoul is also zero. Below 26 percent
            // is yellow: soul 25 of 100 gives 25 and is yellow, while 26 of 100 gives 26 and is
            // white. A zero maxSoul is tested before the division and counts as yellow.
            if (card.soul == 0)
            {
                soulText.color = Color.red;
            }
            else if (card.maxSoul == 0 || ((float)card.soul / (float)card.maxSoul) * 100f < 26f)
            {
                soulText.color = Color.yellow;
            }
            else
            {
                soulText.color = Color.white;
            }

            // Tribe, both parent tribes and generation are all passed as strings.
            tribeSetIcon.SetTribeInfo(m_cardInfo.tribe.ToString(), m_cardInfo.parentTribe1.ToString(), m_cardInfo.parentTribe2.ToString(), m_cardInfo.generation.ToString());

            SetExpGuage();
            SetTrustGuage();
            SetJobIcon();
            SetEquipmentsIcon();
            SetRunesIcon();

            gameObject.SetActive(true);
        }

        /// <summary>
        /// Shows progress within the current level, not total experience: with startExp 100, exp
        /// 150 and nextExp 300, the gauge receives 50 of 200.
        /// </summary>
        private void SetExpGuage()
        {
            // バーが残る様なので、Destroyする
            foreach (Transform child in expGuageBase.transform)
            {
                Destroy(child.gameObject);
            }
            // The instance is created without a parent and then reparented. SetParent keeps the
            // world position by default, so local position and scale are reset afterwards to place
            // it exactly on the anchor.
            var expGuageBar = Instantiate(expGuage);
            expGuageBar.transform.SetParent(expGuageBase.transform);
            expGuageBar.transform.localPosition = Vector3.zero;
            expGuageBar.transform.localScale = Vector3.one;
            expGuageBar.SetExpInfo(m_cardInfo.exp - m_cardInfo.startExp, m_cardInfo.nextExp - m_cardInfo.startExp);
        }

        private void SetTrustGuage()
        {
            // バーが残る様なので、Destroyする
            foreach (Transform child in trustGuageBase.transform)
            {
                Destroy(child.gameObject);
            }
            var trustGuageBar = Instantiate(trustGuage);
            trustGuageBar.transform.SetParent(trustGuageBase.transform);
            trustGuageBar.transform.localPosition = Vector3.zero;
            // Trust bar is drawn at 80 percent size; the Vector2 converts to a Vector3 whose z is
            // 0.
            trustGuageBar.transform.localScale = new Vector2(0.8f, 0.8f);
            // Same within-level scheme as experience: the current trust level, then progress
            // measured from startTrustExp toward nextTrustExp.
            trustGuageBar.SetTrustInfo(m_cardInfo.trustLevel, m_cardInfo.trustExp - m_cardInfo.startTrustExp, m_cardInfo.nextTrustExp - m_cardInfo.startTrustExp);
        }

        /// <summary>
        /// Rank 1 always gets the basic icon, with a holy count when law is positive or else a dark
        /// count when chaos is positive. Law is checked first, so it wins if both are positive.
        /// Rank 2 gets the holy or dark senior icon by the same test. Any other rank, or rank 2
        /// with neither value positive, leaves the anchor empty.
        /// </summary>
        private void SetJobIcon()
        {
            foreach (Transform child in jobIconBase.transform)
            {
                Destroy(child.gameObject);
            }
            if (m_cardInfo.jobRank == 1)
            {
                // 基本職アイコンを実装
                var prefab = Instantiate(jobBasisIconPrefab);
                prefab.transform.SetParent(jobIconBase.transform);
                prefab.transform.localPosition = Vector3.zero;
                prefab.transform.localScale = Vector3.one;
                prefab.ChangeTexture(m_cardInfo.jobId.ToString());

                if (0 < m_cardInfo.law)
                {
                    prefab.SetHolyNum(m_cardInfo.law, m_cardInfo.maxLaw);
                }
                else if (0 < m_cardInfo.chaos)
                {
                    prefab.SetDarkNum(m_cardInfo.chaos, m_cardInfo.maxChaos);
                }
            }
            else if (m_cardInfo.jobRank == 2)
            {
                if (0 < m_cardInfo.law)
                {
                    // 神聖２次職アイコンを実装
                    var prefab = Instantiate(jobSeniorHolyIconPrefab);
                    prefab.transform.SetParent(jobIconBase.transform);
                    prefab.transform.localPosition = Vector3.zero;
                    prefab.transform.localScale = Vector3.one;
                    prefab.ChangeTexture(m_cardInfo.jobId.ToString());
                }
                else if (0 < m_cardInfo.chaos)
                {
                    // 闇２次職アイコンを実装
                    var prefab = Instantiate(jobSeniorDarkIconPrefab);
                    prefab.transform.SetParent(jobIconBase.transform);
                    prefab.transform.localPosition = Vector3.zero;
                    prefab.transform.localScale = Vector3.one;
                    prefab.ChangeTexture(m_cardInfo.jobId.ToString());
                }
            }
        }

        /// <summary>
        /// Clears all four equipment anchors, then places one icon per equipped item under the
        /// anchor matching its partSlot: weapon, sub, protect or accessories in that order.
        /// </summary>
        private void SetEquipmentsIcon()
        {
            // The four anchors are gathered into one list so they can be cleared in a single loop.
            var itemList = new List<Transform>()
            {
                equipmentsIconBase1.transform, equipmentsIconBase2.transform, equipmentsIconBase3.transform, equipmentsIconBase4.transform,
            };
            foreach (var child in itemList)
            {
                foreach (Transform item in child)
                {
                    Destroy(item.gameObject);
                }
            }

            // カードが持っている装備品
            if (m_cardInfo.equipmentList != null)
            {
                // Several items with the same slot all go to the same anchor at the same local
                // position.
                foreach (var equipment in m_cardInfo.equipmentList)
                {
                    GameObject obj = Instantiate(equipmentsIconPrefab);

                    // partSlot is an int, so each enum case is cast for comparison. A value
                    // matching none of the four leaves the icon unparented.
                    switch (equipment.partSlot)
                    {
                        case (int)Model.Enums.EquipmentsType.Weapon:
                            obj.transform.SetParent(equipmentsIconBase1.transform);
                            break;
                        case (int)Model.Enums.EquipmentsType.Sub:
                            obj.transform.SetParent(equipmentsIconBase2.transform);
                            break;
                        case (int)Model.Enums.EquipmentsType.Protect:
                            obj.transform.SetParent(equipmentsIconBase3.transform);
                            break;
                        case (int)Model.Enums.EquipmentsType.Accessories:
                            obj.transform.SetParent(equipmentsIconBase4.transform);
                            break;
                        default:
                            break;
                    }
                    // Scale and position are set after parenting so they are local to the slot
                    // anchor.
                    obj.transform.localScale = new Vector2(0.65f, 0.65f);
                    obj.transform.localPosition = Vector3.zero;

					var icon = obj.GetComponent<AllUnitEquipmentsIcon>();
                    icon.Setup(equipment);
                }
            }
        }

        /// <summary>
        /// Clears both rune anchors. The first rune in the list goes to the first anchor and every
        /// later rune goes to the second. With three runes, the second and third share the second
        /// anchor at the same position.
        /// </summary>
        private void SetRunesIcon()
        {
            var itemList = new List<Transform>()
            {
                runeIconBase1.transform, runeIconBase2.transform
            };
            foreach (var child in itemList)
            {
                foreach (Transform item in child)
                {
                    Destroy(item.gameObject);
                }
            }

            // カードが持っているルーン
            if (m_cardInfo.runesList != null)
            {
                // Counts runes already placed; only whether it is zero matters.
                var check = 0;
                foreach (var rune in m_cardInfo.runesList)
                {
                    GameObject obj = Instantiate(runeIconPrefab);
                    var icon = obj.GetComponent<AllUnitRuneIcon>();
                    // The icon is filled before it is parented, so its data does not depend on the
                    // anchor.
                    icon.Setup(rune);

                    if (check == 0)
                    {
                        obj.transform.SetParent(runeIconBase1.transform);
                    }
                    else
                    {
                        obj.transform.SetParent(runeIconBase2.transform);
                    }
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = Vector3.zero;
                    check++;
                }
            }
        }
    }
}
