/*
 * Shows a confirmation popup for swapping equipment between two cards. The left side shows the own
 * card and its equipment, or "装備なし" when it has none. The right side shows the other equipment and
 * the card that carries it. Setup checks the swap rules; when a rule fails it disables the Yes
 * button and sets the tooltip message, and the Yes button shows that tooltip on hover only while
 * it is disabled. Yes invokes the close callback and then removes the view, while No only removes
 * it.
 */
using System.Collections;
using System.Timers;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class AllUnitChangeEquipmentView : ViewBase
    {
        /// <summary>
        /// Filled by the caller before the view loads, and OnViewDidLoad copies each field into the
        /// matching m_ field. closeWindow may be null, in which case Yes only closes the popup.
        /// </summary>
        public class Context : ViewContext
        {
            public Quavibex.Models.Card cardInfo;
            public Quavibex.Models.Card otherCardInfo;
            public Quavibex.Models.Equipments equipmentsInfo;
            public Quavibex.Models.Equipments otherEquipmentsInfo;
            public OnCloseWindow closeWindow;
        }

        public delegate void OnCloseWindow();//処理終了コールバック

        [SerializeField]
        AllUnitChangeEquipmentYesButton yesButton;// 装飾入れ替えの確認ウィンドウのYesボタン

        [SerializeField]
        Button noButton;// 装飾入れ替えの確認ウィンドウのNoボタン

        [SerializeField]
        GameObject selfCardIconBase;// 装飾入れ替え時の英傑アイコン左側のアイコン置き場

        [SerializeField]
        GameObject selfEquipmentsIconBase;// 装飾入れ替え時の装飾アイコン左側のアイコン置き場

        [SerializeField]
        Text selfCardNameText;// 装飾入れ替え時の英傑アイコン左側の名前

        [SerializeField]
        Text selfCardLevelText;// 装飾入れ替え時の英傑アイコン左側のレベル

        [SerializeField]
        Text selfCardSoulText;// 装飾入れ替え時の英傑アイコン左側のソウル

        [SerializeField]
        Text selfEquipmentsText;// 装飾入れ替え時の装飾名左側

        [SerializeField]
        GameObject otherCardIconBase;// 装飾入れ替え時の英傑アイコン右側のアイコン置き場

        [SerializeField]
        GameObject otherEquipmentsIconBase;// 装飾入れ替え時の装飾アイコン右側のアイコン置き場

        [SerializeField]
        Text otherCardNameText; // 装飾入れ替え時の英傑アイコン右側の名前

        [SerializeField]
        Text otherCardLevelText; // 装飾入れ替え時の英傑アイコン右側のレベル

        [SerializeField]
        Text otherCardSoulText; // 装飾入れ替え時の英傑アイコン右側のソウル

        [SerializeField]
        Text otherEquipmentsText; // 装飾入れ替え時の装飾名右側

        /// <summary>
        /// Shown and hidden only through the Yes button's pointer enter and exit callbacks, which
        /// fire only while that button is not interactable.
        /// </summary>
        [SerializeField]
        GameObject tooltip; // 装飾入れ替えの際にYesボタンが無効状態の時に表示される情報ウィンドウ

        /// <summary>
        /// Keeps its scene text unless a rule in Setup fails. When several rules fail, the message
        /// from the last failing check in Setup is the one shown.
        /// </summary>
        [SerializeField]
        Text tooltipMessageText;

        [SerializeField]
        GameObject equipmentsIconPrefab;

        [SerializeField]
        AllUnitSmallCardIcon cardIconPrefab;

        Quavibex.Models.Card m_cardInfo;
        Quavibex.Models.Card m_otherCardInfo;
        Quavibex.Models.Equipments m_equipmentsInfo;
        Quavibex.Models.Equipments m_otherEquipmentsInfo;
        OnCloseWindow m_onCloseWindow;

        private static class Constants
        {
            public const string MessageSamePart = "<color=red>入れ替え先の英傑が既に同系統の装飾を装備しています！</color>\n" +
                "同系統の装飾は<color=red>2つ装備することは出来ません。</color>";
            public const string MessageOnlyEquipment = "専用装飾は <color=red>指定されている英傑</color> 以外装備することが出来ません";
        }

        Vector3 EquipIconScale = Vector3.one; // 表示する装飾のサイズを設定(通常より大きくしない)

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // The cast assumes the load event carries this view's own Context type. The fields
            // must be stored before Initialized runs, because Setup reads them.
            m_cardInfo = ((Context)viewLoadEvent.Context).cardInfo;
            m_otherCardInfo = ((Context)viewLoadEvent.Context).otherCardInfo;
            m_equipmentsInfo = ((Context)viewLoadEvent.Context).equipmentsInfo;
            m_otherEquipmentsInfo = ((Context)viewLoadEvent.Context).otherEquipmentsInfo;
            m_onCloseWindow = ((Context)viewLoadEvent.Context).closeWindow;

            Initialized();
            yield break;
        }

        void Initialized()
        {
            // The Yes button calls these only while it is not interactable, so the tooltip appears
            // only after Setup has blocked the swap.
            yesButton.SetOnMouseEvent(OnMouseEvent);
            yesButton.SetOffMouseEvent(OffMouseEvent);

            //Yesボタンの押した時のイベント登録
            yesButton.GetButton().OnClickAsObservable().Subscribe(_ =>
            {
                OnClickYesButton();
            });
            //Noボタンの押した時のイベント登録
            noButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickNoButton();
            });
            Setup();
        }

        /// <summary>
        /// 装飾交換ポップアップ
        /// </summary>
        public void Setup()
        {
            //SettingText
            selfCardNameText.text = (m_cardInfo.cardName);
            selfCardLevelText.text = (m_cardInfo.level.ToString());
            selfCardSoulText.text = (m_cardInfo.soul.ToString() + "/" + m_cardInfo.maxSoul.ToString());
            // Each call to Setup instantiates new icons under the bases and does not remove icons
            // made earlier.
            var iconPrefabSelf = Instantiate(cardIconPrefab);
            iconPrefabSelf.transform.SetParent(selfCardIconBase.transform);
            iconPrefabSelf.transform.localPosition = Vector3.zero;
            iconPrefabSelf.transform.localScale = Vector3.one;
            iconPrefabSelf.Setup(m_cardInfo); // Cardの設定

            // A null own equipment leaves the left equipment icon base empty. The first two rule
            // checks below are also skipped in that case.
            if (m_equipmentsInfo != null)
            {
                selfEquipmentsText.text = (m_equipmentsInfo.equipmentName);
                var iconSelfEquip = Instantiate(equipmentsIconPrefab);
                iconSelfEquip.transform.SetParent(selfEquipmentsIconBase.transform);
                iconSelfEquip.transform.localScale = EquipIconScale;
                iconSelfEquip.transform.localPosition = Vector3.zero;
                var iconSelfEquipInfo = iconSelfEquip.GetComponent<AllUnitEquipmentsIcon>();
                iconSelfEquipInfo.Setup(m_equipmentsInfo);
            }
            else
            {
                selfEquipmentsText.text = "装備なし";
            }

            // The right-hand card is taken from the other equipment's card field, not from
            // otherCardInfo, which the rule checks below use.
            otherCardNameText.text = (m_otherEquipmentsInfo.card.cardName);
            otherCardLevelText.text = (m_otherEquipmentsInfo.card.level.ToString());
            otherCardSoulText.text = (m_otherEquipmentsInfo.card.soul.ToString() + "/" + m_otherEquipmentsInfo.card.maxSoul.ToString());
            var iconPrefabOther = Instantiate(cardIconPrefab);
            iconPrefabOther.transform.SetParent(otherCardIconBase.transform);
            iconPrefabOther.transform.localPosition = Vector3.zero;
            iconPrefabOther.transform.localScale = Vector3.one;
            iconPrefabOther.Setup(m_otherEquipmentsInfo.card); // Cardの設定

            otherEquipmentsText.text = (m_otherEquipmentsInfo.equipmentName);
            var iconOtherEquip = Instantiate(equipmentsIconPrefab);
            iconOtherEquip.transform.SetParent(otherEquipmentsIconBase.transform);
            iconOtherEquip.transform.localScale = EquipIconScale;
            iconOtherEquip.transform.localPosition = Vector3.zero;
            var iconOtherEquipInfo = iconOtherEquip.GetComponent<AllUnitEquipmentsIcon>();
            iconOtherEquipInfo.Setup(m_otherEquipmentsInfo);

            // 装飾がある場合、入れ替える予定の英傑に入れ替える装飾と同部位の装飾を装備しているか判定
            // 部位が一致する装飾を装備していたらフラグを立てる
            if (m_equipmentsInfo != null && m_equipmentsInfo.partType == (int)EquipmentHelper.PartType.Human)
            {
                // Maps the other item's slot to its counterpart: Hat gives Accessories,
                // Accessories gives Hat, and any other slot leaves 0. The loop then looks on the
                // other card for an item in that counterpart slot with the same equipmentType as
                // the own item. Example: the other item is in Hat and the other card wears an
                // Accessories item of equal type, so Yes is disabled.
                long otherEquipParts = 0;
                if (m_otherEquipmentsInfo.partSlot == (int)EquipmentHelper.PartSlot.Hat)
                {
                    otherEquipParts = (int)EquipmentHelper.PartSlot.Accessories;
                }
                else if (m_otherEquipmentsInfo.partSlot == (int)EquipmentHelper.PartSlot.Accessories)
                {
                    otherEquipParts = (int)EquipmentHelper.PartSlot.Hat;
                }

                // The loop does not stop at the first match; each match repeats the same disable
                // and message.
                for (var i = 0; i < m_otherCardInfo.equipmentList.Count; i++)
                {
                    if (otherEquipParts == m_otherCardInfo.equipmentList[i].partSlot
                        && m_equipmentsInfo.equipmentType == m_otherCardInfo.equipmentList[i].equipmentType)
                    {
                        yesButton.GetButton().interactable = false;

                        tooltipMessageText.text = Constants.MessageSamePart;
                    }
                }
            }

            // 装飾が専用装飾で、入れ替える英傑と装飾が指定している英傑が異なる場合不可とする
            if (m_equipmentsInfo != null && m_equipmentsInfo.cardId != m_otherCardInfo.cardId && m_equipmentsInfo.cardId != 0)
            {
                yesButton.GetButton().interactable = false;

                tooltipMessageText.text = Constants.MessageOnlyEquipment;
            }

            // 入れ替える予定の英傑の装飾が専用装飾で入れ替え先と装飾が指定している英傑が異なる場合不可とする
            if (m_otherEquipmentsInfo != null && m_otherEquipmentsInfo.cardId != 0 && m_otherEquipmentsInfo.cardId != m_cardInfo.cardId)
            {
                yesButton.GetButton().interactable = false;

                tooltipMessageText.text = Constants.MessageOnlyEquipment;
            }
        }

        /// <summary>
        /// The callback runs before RemoveSelf, so it executes while this view is still present.
        /// </summary>
        void OnClickYesButton()
        {
            if (m_onCloseWindow != null)
            {
                m_onCloseWindow();
            }
            RemoveSelf();
        }
        /// <summary>
        /// Closes without invoking the callback, so the caller is not notified.
        /// </summary>
        void OnClickNoButton()
        {
            RemoveSelf();
        }

        void OnMouseEvent()
        {
            tooltip.SetActive(true);
        }
        void OffMouseEvent()
        {
            tooltip.SetActive(false);
        }
    }
}
