/*
 * Runs the equipment screen for one unit card. It shows the card's detail panel, a list of
 * equipment available for the current part slot and a 3D model, and lets the user equip, unequip,
 * swap owners or switch slots. OnViewDidLoad waits for the first weapon-slot query before
 * Initialized wires up the panels and buttons. Later actions are asynchronous RPC calls: equip and
 * unequip results go through OnEquipChange to refresh the card list, then
 * OnGetAvailableEquipmentsAtPartSlot refreshes the equipment list, then Reset redraws. Closing
 * hands the latest card list and card back through the caller's delegate, optionally naming a view
 * type for the caller to open.
 */
using Quavibex.Commands;
using Quavibex.Development;
using Quavibex.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class AllUnitEquipmentView : ViewBase
    {
        /// <summary>
        /// The close button calls this with the default TypeNone, while the skill and rune buttons
        /// pass their own view type.
        /// </summary>
        public delegate void OnCloseWindow(List<Card> cardAll, Card selectCard, CardInfoPanel.eViewType viewType = CardInfoPanel.eViewType.TypeNone);

        /// <summary>
        /// The opener fills this in. selectCard must not be null, because its cardSeqId is read
        /// straight away; closeWindow may be null, since every close path checks it first.
        /// </summary>
        public class Context : ViewContext
        {
            public Card selectCard;
            public List<Card> cardAll;
            public OnCloseWindow closeWindow;
            public string bgKey;
        }

        [SerializeField] private SwitchableImage backgroundImage;
        [SerializeField] private Button skillButton;
        [SerializeField] private Button runeButton;
        [SerializeField] private Button closeButton;
        [SerializeField] private Button changeButton;
        [SerializeField] private AllUnitEquipmentSelect slectPanel;
        [SerializeField] private AllUnitEquipmentsCharDetailPanel charDetailPanel;
        [SerializeField] private GameObject uvAnimatorPrefab;
        [SerializeField] private GameObject uvAnimatorContainer;
        [SerializeField] private GameObject camera3d;

        /// <summary>
        /// Whenever the card list is rebuilt, this is replaced by the entry with the same
        /// cardSeqId, so it always reflects the latest server data.
        /// </summary>
        private Card m_cardInfo;
        /// <summary>
        /// This holds the item the card currently wears in m_part, or null if that slot is empty.
        /// </summary>
        private Equipments m_equipmentsInfo;
        private List<Equipments> m_equipmentsList = null;
        private List<Card> m_cardList = null;
        /// <summary>
        /// The current slot starts as weapon and changes only through ChangePart. Every slot query
        /// and equip call sends it as an int.
        /// </summary>
        private AllUnitComponet.eEquimentsPartSlot m_part;
        private OnCloseWindow m_onCloseWindow;
        /// <summary>
        /// This is the list item chosen for preview but not yet equipped. ChangePart clears it, and
        /// the change button acts on it.
        /// </summary>
        private Equipments m_selectEquipmentsInfo;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            var context = viewLoadEvent.GetContext<Context>();
            m_cardInfo = context.selectCard;
            m_cardList = context.cardAll;
            m_onCloseWindow = context.closeWindow;

            backgroundImage.ChangeTexture(context.bgKey);

            m_part = AllUnitComponet.eEquimentsPartSlot.TypeWeapon;

            var rpc = SingletonComponent<RpcService>.Instance;
            var responce = rpc.ObtainResponse();
            // The view waits for this first query to finish, because Initialized hands
            // m_equipmentsList to the selection panel.
            yield return rpc.CallWait(EquipmentBox.GetAvailableEquipmentsAtPartSlot(m_cardInfo.cardSeqId, (int)m_part), responce);
            OnGetAvailableEquipmentsAtPartSlot(responce.result);

            Initialized();
        }

        private void OnRpcCardBoxGetCardsAll(JsonObject result)
        {
            m_cardList = new List<Card>();
            result.collection.ForEach(crystalDictionary =>
            {
                var cardInfo = new Card((JsonDictionary)crystalDictionary);
                m_cardList.Add(cardInfo);
                if (m_cardInfo.cardSeqId == cardInfo.cardSeqId)
                {
                    m_cardInfo = cardInfo;
                }
            });
        }

        /// <summary>
        /// The list is rebuilt from the response. The worn item is the first entry assigned to this
        /// card (non-zero cardSeqId equal to the card's) whose partSlot equals m_part. If none
        /// matches, the detail panel is told the slot is empty and m_equipmentsInfo is cleared.
        /// </summary>
        private void OnGetAvailableEquipmentsAtPartSlot(JsonObject result)
        {
            m_equipmentsList = new List<Equipments>();
            result.collection.ForEach(crystalDictionary =>
            {
                var equipmentInfo = new Equipments((JsonDictionary)crystalDictionary);
                m_equipmentsList.Add(equipmentInfo);
            });

            var isEquip = false;
            foreach (var equipmentsInfo in m_equipmentsList)
            {
                if (equipmentsInfo.cardSeqId != 0 && equipmentsInfo.cardSeqId == m_cardInfo.cardSeqId)
                {
                    if ((int)m_part == equipmentsInfo.partSlot)
                    {
                        m_equipmentsInfo = equipmentsInfo;
                        isEquip = true;
                        break;
                    }
                }
            }

            if (!isEquip)
            {
                charDetailPanel.SetUnEquipmentRune();
                m_equipmentsInfo = null;
            }
        }

        /// <summary>
        /// Equip and unequip calls answer with the full card list. The card is refreshed first, so
        /// the follow-up slot query and Reset both work from the new equipment state.
        /// </summary>
        private void OnEquipChange(JsonObject result)
        {
            m_cardList = new List<Card>();
            result.collection.ForEach(crystalDictionary =>
            {
                var cardInfo = new Card((JsonDictionary)crystalDictionary);
                if (cardInfo.cardSeqId == m_cardInfo.cardSeqId)
                {
                    m_cardInfo = cardInfo;
                }
                m_cardList.Add(cardInfo);
            });

            var rpc = SingletonComponent<RpcService>.Instance;
            rpc.Call(EquipmentBox.GetAvailableEquipmentsAtPartSlot(m_cardInfo.cardSeqId, (int)m_part), equipResult =>
            {
                OnGetAvailableEquipmentsAtPartSlot(equipResult);
                Reset();
            });
        }

        /// <summary>
        /// This must run only once per view, because each call adds another subscription to every
        /// button.
        /// </summary>
        private void Initialized()
        {
            SingletonComponent<SoundService>.Instance.AddLoadSe(new string[] { "_10660001", });

            // 詳細更新
            charDetailPanel.Setup(m_cardInfo, m_equipmentsInfo);
            charDetailPanel.SetPart(m_part);
            charDetailPanel.SetEventRemoveButtonClick(RemoveClick);
            charDetailPanel.SetEventIconClick(ChangePart);

            // リスト更新
            slectPanel.SetEventPartChenge(ChangePart);
            // The literal weapon slot matches m_part's starting value here; later redraws in Reset
            // pass m_part instead.
            slectPanel.Setup(m_equipmentsList, m_cardInfo, AllUnitComponet.eEquimentsPartSlot.TypeWeapon);
            slectPanel.SetEventIconClick(OnClickCard);
            slectPanel.SetEventRemoveButtonClick(RemoveClick);

            closeButton.OnClickAsObservable().Subscribe(_ => OnClickCloseButton());
            skillButton.OnClickAsObservable().Subscribe(_ => OnClickSkillButton());
            runeButton.OnClickAsObservable().Subscribe(_ => OnClickRuneButton());
            changeButton.OnClickAsObservable().Subscribe(_ => OnClickChangeButton());
            // The change button stays disabled until OnClickCard selects an item that the card is
            // not already wearing.
            changeButton.interactable = false;

            Create3dModel();
        }

        /// <summary>
        /// Reset redraws both panels and the model from the refreshed fields. It disables the
        /// change button but does not add subscriptions, so it can run after every RPC.
        /// </summary>
        private void Reset()
        {
            charDetailPanel.Setup(m_cardInfo, m_equipmentsInfo);
            charDetailPanel.SetNoEquipments();

            slectPanel.Setup(m_equipmentsList, m_cardInfo, m_part);

            changeButton.interactable = false;

            Create3dModel();

            charDetailPanel.SetPart(m_part);
        }

        /// <summary>
        /// The old model is destroyed and a new one spawned. The prefab's first child must carry a
        /// UVAnimationTester, since it is used without a check.
        /// </summary>
        private void Create3dModel()
        {
            foreach (Transform child in uvAnimatorContainer.transform)
            {
                Destroy(child.gameObject);
            }

            var obj = Instantiate(uvAnimatorPrefab);
            obj.transform.SetParent(uvAnimatorContainer.transform);

            obj.transform.localPosition = new Vector3(92.0f, -10.0f, 0.0f);
            obj.transform.localScale = new Vector3(1000f, 1000f, 1000f);

            var uv = obj.transform.GetChild(0).GetComponent<UVAnimationTester>();
            uv.Play(m_cardInfo, 1, "idle", 0, 30);
        }

        /// <summary>
        /// The swap confirmation view calls this when it closes, and it then equips the selected
        /// item into the current slot for this card.
        /// </summary>
        private void OnClosePopUp()
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            rpc.Call(CardBox.Equip(m_cardInfo.cardSeqId, m_selectEquipmentsInfo.equipmentSeqId, (int)m_part), result =>
            {
                OnEquipChange(result);
            });
        }

        /// <summary>
        /// The selection is cleared and the button disabled before the query, so an item picked for
        /// the previous slot cannot be equipped into the new one.
        /// </summary>
        private void ChangePart(AllUnitComponet.eEquimentsPartSlot part)
        {
            m_part = part;
            changeButton.interactable = false;
            m_selectEquipmentsInfo = null;
            charDetailPanel.SetNoEquipments();

            var rpc = SingletonComponent<RpcService>.Instance;
            rpc.Call(EquipmentBox.GetAvailableEquipmentsAtPartSlot(m_cardInfo.cardSeqId, (int)m_part), result =>
            {
                OnGetAvailableEquipmentsAtPartSlot(result);
                Reset();
            });
        }

        private void RemoveClick(Equipments equipmentsInfo)
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            rpc.Call(CardBox.Unequip(m_cardInfo.cardSeqId, equipmentsInfo.equipmentSeqId), result =>
            {
                OnEquipChange(result);
            });
        }

        private void AllRemoveClick()
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            rpc.Call(CardBox.UnequipAll(m_cardInfo.cardSeqId), result =>
            {
                OnEquipChange(result);
            });
        }

        /// <summary>
        /// Clicking an item the card already wears unequips it at once. For example, if the card
        /// wears item 12, clicking item 12 sends Unequip. Any other item is only selected for
        /// preview, and the change button is enabled.
        /// </summary>
        private void OnClickCard(Equipments equipmentsInfo)
        {
            if (null != m_cardInfo.equipmentList)
            {
                foreach (var baseEquipments in m_cardInfo.equipmentList)
                {
                    if (baseEquipments.equipmentSeqId == equipmentsInfo.equipmentSeqId)
                    {
                        var rpc = SingletonComponent<RpcService>.Instance;
                        rpc.Call(CardBox.Unequip(m_cardInfo.cardSeqId, equipmentsInfo.equipmentSeqId), result =>
                        {
                            OnEquipChange(result);
                        });
                        return;
                    }
                }
            }

            m_selectEquipmentsInfo = equipmentsInfo;
            changeButton.interactable = true;

            charDetailPanel.SetEquipments(m_selectEquipmentsInfo);
        }

        private void OnMouseOverCard(Equipments equipmentsInfo)
        {
        }

        private void OnMouseOutCard()
        {
        }

        private void OnClickCloseButton()
        {
            // The delegate runs before RemoveSelf, so the caller receives the refreshed card list
            // and card while this view still exists.
            if (null != m_onCloseWindow)
                m_onCloseWindow(m_cardList, m_cardInfo);
            RemoveSelf();
        }

        private void OnClickSkillButton()
        {
            if (null != m_onCloseWindow)
                m_onCloseWindow(m_cardList, m_cardInfo, CardInfoPanel.eViewType.TypeSkill);
            RemoveSelf();
        }

        private void OnClickRuneButton()
        {
            if (null != m_onCloseWindow)
                m_onCloseWindow(m_cardList, m_cardInfo, CardInfoPanel.eViewType.TypeRune);
            RemoveSelf();
        }

        private void OnClickChangeButton()
        {
            var soundService = SingletonComponent<SoundService>.Instance;
            soundService.PlaySe("_10660001", SoundService.AudioSourceChannel.COMMON);

            // An item that belongs to a card opens a confirmation view with both cards and both
            // items, and the equip call waits for OnClosePopUp. An item without a card is equipped
            // at once.
            if (null != m_selectEquipmentsInfo.card)
            {
                var context = new AllUnitChangeEquipmentView.Context();
                context.cardInfo = m_cardInfo;
                if (null != m_cardInfo.equipmentList)
                {
                    // There is no break in this loop, so if several worn items match m_part, the
                    // last one is used.
                    foreach (var equipments in m_cardInfo.equipmentList)
                    {
                        if ((int)m_part == equipments.partSlot)
                        {
                            context.equipmentsInfo = equipments;
                        }
                    }
                }

                // The other card is looked up by cardSeqId in the cached list. If it is not found,
                // otherCardInfo stays unset.
                for (int i = 0; i < m_cardList.Count; i++)
                {
                    if (m_selectEquipmentsInfo.card.cardSeqId == m_cardList[i].cardSeqId)
                    {
                        context.otherCardInfo = m_cardList[i];
                        break;
                    }
                }

                context.otherEquipmentsInfo = m_selectEquipmentsInfo;

                context.closeWindow = OnClosePopUp;
                var viewHost = SingletonComponent<ViewService>.Instance;
                viewHost.AddView(context, null);
            }
            else
            {
                var rpc = SingletonComponent<RpcService>.Instance;
                rpc.Call(CardBox.Equip(m_cardInfo.cardSeqId, m_selectEquipmentsInfo.equipmentSeqId, (int)m_part), result =>
                {
                    OnEquipChange(result);
                });
            }
        }

        private void OnClickEquipmentsDetailButton()
        {
            Set3DDisp(false);
        }

        private void OnClickCharDetailButton()
        {
            Set3DDisp(true);
        }

        /// <summary>
        /// This shows or hides the 3D model's camera; the equipment-detail and character-detail
        /// handlers call it with false and true.
        /// </summary>
        public void Set3DDisp(bool show)
        {
            camera3d.SetActive(show);
        }
    }
}
