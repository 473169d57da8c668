/*
 * A Unity panel that shows a character card's name, level, stats, attribute values and runes, with
 * a second "change" column for a candidate piece of equipment. Awake gathers the scene references
 * into arrays and wires the buttons and flick input, so Setup must run after it. Setup stores the
 * card and equipment, rebuilds the slot icons and fills the base column. SetEquipments then fills
 * the change column by comparing the stored card with equipments.simulateCard, and SetNoEquipments
 * or SetUnEquipmentRune clear it again. Clicks are reported outward only through the callbacks
 * registered with the SetEvent methods, and a three-page pager switches between the ability,
 * attribute and rune frames.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using LWF;

namespace Quavibex
{
	/// <summary>
	/// キャラ詳細：装備情報パネル.
	/// </summary>
	public class AllUnitEquipmentsCharDetailPanel : MonoBehaviour
	{
		#region イベント
		/// <summary>
		/// Called by the remove button with the equipment of the currently selected icon; the
		/// button is only made interactable by SetPart once an equipped slot is chosen.
		/// </summary>
		event Action<Equipments> m_eventRemoveButtonClick;
		/// <summary>
		/// Called with no arguments by OnClickAllRemoveButton when a handler is set.
		/// </summary>
		event Action m_eventAllRemoveClick;
		/// <summary>
		/// Called with the slot of a clicked equipment icon, unless that icon's equipment is
		/// already the selected one.
		/// </summary>
		event Action<AllUnitComponet.eEquimentsPartSlot> m_eventIconClick;
		#endregion

		#region 定数
		static class Constants
		{
			public const float DefoRuneToolThipX = 340.9f;
			public const float DefoRuneToolThipEquipmentX = 460.9f;
			public const float DefoRUneToolThipY = -42f;
			public const float RuneSizeX = 44f;
			public const float RuneSizeY = 60f;
		}
		#endregion

		#region コンポーネント

		[SerializeField] Text nameText = null;
		[SerializeField] Text levelText = null;

		[SerializeField] Button removeButton = null;

		#region アイコン

		/// <summary>
		/// One parent per equipment slot: CreateIcon puts partSlot 0 under base 1 through partSlot
		/// 3 under base 4.
		/// </summary>
		[SerializeField] GameObject equipmentsIconBase1 = null;
		[SerializeField] GameObject equipmentsIconBase2 = null;
		[SerializeField] GameObject equipmentsIconBase3 = null;
		[SerializeField] GameObject equipmentsIconBase4 = null;

		/// <summary>
		/// Empty-slot highlights, indexed by the slot number in SetPart and shown only when that
		/// slot has no equipped icon.
		/// </summary>
		[SerializeField] GameObject equipmentsIcon1Slect = null;
		[SerializeField] GameObject equipmentsIcon2Slect = null;
		[SerializeField] GameObject equipmentsIcon3Slect = null;
		[SerializeField] GameObject equipmentsIcon4Slect = null;

		#endregion

		#region パラメータ

		#region 現在

		[SerializeField] Text hpText = null;
		[SerializeField] Text attackText = null;
		[SerializeField] Text defenceText = null;
		[SerializeField] Text evasionText = null;
		[SerializeField] Text mattackText = null;
		[SerializeField] Text mdefenceText = null;
		[SerializeField] Text criticalText = null;

		/// <summary>
		/// Filled by SetAbilityEquipments and cleared to empty by SetupAbility, so they show text
		/// only while a candidate equipment is being compared.
		/// </summary>
		[SerializeField] Text changeHpText = null;
		[SerializeField] Text changeAttackText = null;
		[SerializeField] Text changeDefenceText = null;
		[SerializeField] Text changeEvasionText = null;
		[SerializeField] Text changeMattackText = null;
		[SerializeField] Text changeMdefenceText = null;
		[SerializeField] Text changeCriticalText = null;

		[SerializeField] Text attributeAttackText = null;
		[SerializeField] Text defenceFireText = null;
		[SerializeField] Text defenceWaterText = null;
		[SerializeField] Text defenceWindText = null;
		[SerializeField] Text defenceThunderText = null;
		[SerializeField] Text defenceEarthText = null;
		[SerializeField] Text defenceHolyText = null;
		[SerializeField] Text defenceDarkText = null;

		[SerializeField] Text changeAttributeAttackText = null;
		[SerializeField] Text changeDefenceFireText = null;
		[SerializeField] Text changeDefenceWaterText = null;
		[SerializeField] Text changeDefenceWindText = null;
		[SerializeField] Text changeDefenceThunderText = null;
		[SerializeField] Text changeDefenceEarthText = null;
		[SerializeField] Text changeDefenceHolyText = null;
		[SerializeField] Text changeDefenceDarkText = null;

		/// <summary>
		/// The attack-attribute icon is rebuilt under these holders each time an attribute is
		/// shown; they are hidden when there is none.
		/// </summary>
		[SerializeField] GameObject attackIconBase = null;
		[SerializeField] GameObject changeAttackIconBase = null;

		#endregion

		#endregion

		#region ルーン

		// 基礎アイコン
		[SerializeField] GameObject runeIconBase1 = null;
		[SerializeField] GameObject runeIconBase2 = null;
		[SerializeField] GameObject runeIconBase3 = null;

		/// <summary>
		/// Hold the candidate equipment's runes; rune i of a list is always parented under the i-th
		/// base of the matching array.
		/// </summary>
		[SerializeField] GameObject changeRuneIconBase1 = null;
		[SerializeField] GameObject changeRuneIconBase2 = null;
		[SerializeField] GameObject changeRuneIconBase3 = null;

		/// <summary>
		/// Shown on rune mouse-over and hidden on mouse-out.
		/// </summary>
		[SerializeField] AllUnitRuneTooltip tooltipRune = null;
		[SerializeField] GameObject runeIconPrefab = null;

		/// <summary>
		/// Built in Awake, so the rune methods only work after Awake has run.
		/// </summary>
		GameObject[] runeIconBaseList;
		GameObject[] changeRuneIconBaseList;

		// ページャー
		[SerializeField] GameObject attributeFrame = null;
		[SerializeField] GameObject abilityFrame = null;
		[SerializeField] GameObject runeFrame = null;
		/// <summary>
		/// Ordered ability, attribute, rune in Awake, which is the paging order; index 0 is the
		/// ability frame.
		/// </summary>
		GameObject[] frameList;
		/// <summary>
		/// Starts at 0 and is kept within 0..frameList.Length-1 by wrapping in both pager handlers.
		/// </summary>
		int currentFrameNum;
		[SerializeField] Button pagerLeftButton = null;
		[SerializeField] Button pagerRightButton = null;

		#endregion

		[SerializeField] AttributeIcon attributeIconPrefab = null;
		[SerializeField] GameObject iconPrefab = null;
		[SerializeField] UILWFPlayer arrowLwf = null;
		[SerializeField] UILWFPlayer arrowLwf2 = null;
		[SerializeField] FlickHandler flick = null;
		#endregion

		#region 変数

		// カード情報(装備含む)
		Card m_cardInfo = null;
		// クリックしたアイコン
		AllUnitEquipmentsIcon m_clickIcon = null;
		// アイコンリスト
		List<AllUnitEquipmentsIcon> m_iconList = null;

		#endregion

		/// <summary>
		/// Equipment passed to Setup; its runes are what SetRuneIcon places in the base rune slots.
		/// </summary>
		Equipments m_equipmentsInfo = null;
		GameObject[] selectFrameList;

		#region フレームワーク

		void Awake()
		{
			// Subscriptions run first, but the handlers only read the arrays below when clicked,
			// so building them afterwards is fine.
			Initialized();

			// リスト化
			runeIconBaseList = new GameObject[] { runeIconBase1, runeIconBase2, runeIconBase3 };
			changeRuneIconBaseList = new GameObject[] { changeRuneIconBase1, changeRuneIconBase2, changeRuneIconBase3 };
			frameList = new GameObject[] { abilityFrame, attributeFrame, runeFrame };
			selectFrameList = new GameObject[] { equipmentsIcon1Slect, equipmentsIcon2Slect, equipmentsIcon3Slect, equipmentsIcon4Slect };
		}

		#endregion

		#region 初期化

		/// <summary>
		/// Loads both arrow animations and routes the remove button, both pager buttons and
		/// horizontal flicks to their handlers.
		/// </summary>
		void Initialized()
		{
			// アニメーション読込
			arrowLwf.Load(null);
			arrowLwf2.Load(null);

			// はずすボタン
			removeButton.OnClickAsObservable().Subscribe(_ =>
				{
					OnClickRemoveButton();
				});

			// フレーム送りボタン
			pagerLeftButton.OnClickAsObservable().Subscribe(_ =>
				{
					OnClickPagerLeftButton();
				});
			pagerRightButton.OnClickAsObservable().Subscribe(_ =>
				{
					OnClickPagerRightButton();
				});

			// スワイプ処理初期化
			flick.SetLister(OnFlick);

		}
		#endregion

		#region セットアップ

		/// <summary>
		/// セットアップ.
		/// </summary>
		public void Setup(Card card, Equipments equipments)
		{
			// Stored before anything else, because every step below reads these fields.
			m_cardInfo = card;
			m_equipmentsInfo = equipments;

			// カード名
			nameText.text = m_cardInfo.cardName;
			// レベル
			levelText.text = m_cardInfo.level.ToString();
			// ボタン
			removeButton.interactable = false;

			// アイコン生成
			CreateIcon();

			// 能力値の生成
			SetupAbility();
			// 属性の生成
			SetupAttribute();
			// ルーンの設定
			SetRuneIcon();
		}

		/// <summary>
		/// Requires a prior Setup, because each value is compared against the stored card; only the
		/// change column and change rune slots are rewritten.
		/// </summary>
		public void SetEquipments(Equipments equipments)
		{
			// 能力値設定
			SetAbilityEquipments(equipments);
			// 属性設定
			SetEquipmentsAttribute(equipments);
			// ルーンの設定
			SetEquipmentRuneIcon(equipments);
		}

		/// <summary>
		/// Restores the base values, clears the change texts and removes the change rune icons.
		/// </summary>
		public void SetNoEquipments()
		{
			SetupAbility();
			SetupAttribute();

			// ルーンの設定
			SetupRune(changeRuneIconBaseList);
		}

		public void SetUnEquipmentRune()
		{
			// ルーンの設定
			SetupRune(runeIconBaseList);
		}

		/// <summary>
		/// Hides every empty-slot highlight, then either selects the equipped icon in that slot and
		/// enables removal, or shows the empty highlight; for example, part 2 with no equipped icon
		/// shows selectFrameList[2].
		/// </summary>
		public void SetPart(AllUnitComponet.eEquimentsPartSlot part)
		{
			// 最初にフレームを全部非表示
			for (var i = 0; i < selectFrameList.Length; i++)
			{
				selectFrameList[i].SetActive(false);
			}

			// 選択されたアイコンが装備しているアイコンか
			var isEquipmentIcon = false;
			for (var i = 0; i < m_iconList.Count; i++)
			{
				// The numeric partSlot is cast straight to the enum, so the enum values must equal
				// the slot numbers 0 to 3 used by CreateIcon.
				var partSrot = (AllUnitComponet.eEquimentsPartSlot)m_iconList[i].GetEquipmentsInfo().partSlot;
				if (partSrot == part) {
					m_clickIcon = m_iconList[i];
					m_clickIcon.SetActiveSelectFrame(true);
					removeButton.interactable = true;
					isEquipmentIcon = true;
					break;
				}
			}
			if (!isEquipmentIcon) {
				// The enum is cast back to an index into the four highlights.
				selectFrameList[(int)part].SetActive(true);
			}
		}
		#endregion

		#region ルーンツールチップ

		/// <summary>
		/// ルーンマウスオーバーイベント.
		/// </summary>
		void OnRuneMouseEvent(AllUnitRuneIcon icon)
		{
			SetTooltipRune(icon);
		}

		/// <summary>
		/// 装備ルーンマウスオーバーイベント.
		/// </summary>
		void OnEquipmentRuneMouseEvent(AllUnitRuneIcon icon)
		{
			SetTooltipRune(icon);
		}

		/// <summary>
		/// ツールチップセットアップ.
		/// </summary>
		void SetTooltipRune(AllUnitRuneIcon icon)
		{
			// Fills the tooltip with the hovered rune, then puts it 50 world units above the icon;
			// the world position set last overrides the local reset.
			tooltipRune.gameObject.SetActive(true);
			tooltipRune.Setup(icon.GetRuneInfo());
			tooltipRune.gameObject.transform.localPosition = Vector3.zero;
			var pos = icon.gameObject.transform.position;
			tooltipRune.gameObject.transform.position = new Vector3(pos.x, pos.y + 50f, pos.z);
		}

		/// <summary>
		/// ルーンマウスアウトイベント.
		/// </summary>
		void OffRuneMouseEvent()
		{
			tooltipRune.gameObject.SetActive(false);
		}
		#endregion

		#region イベント

		/// <summary>
		/// はずすボタンイベント設置.
		/// </summary>
		public void SetEventRemoveButtonClick(Action<Equipments> eventClick)
		{
			m_eventRemoveButtonClick = eventClick;
		}
		/// <summary>
		/// 全て外すボタンイベント設置.
		/// </summary>
		public void SetEventAllRemoveButtonClick(Action eventClick)
		{
			m_eventAllRemoveClick = eventClick;
		}

		/// <summary>
		/// 装備アイコンクリックイベント設置.
		/// </summary>
		public void SetEventIconClick(Action<AllUnitComponet.eEquimentsPartSlot> eventClick)
		{
			m_eventIconClick = eventClick;

		}
		#endregion

		#region アイコン

		/// <summary>
		/// Clears the old icons from all four slot bases, then creates one icon per equipment in
		/// the card's list and registers it in a fresh m_iconList. Unity's Destroy takes effect at
		/// the end of the frame, so old children may still exist briefly.
		/// </summary>
		void CreateIcon()
		{
			m_iconList = new List<AllUnitEquipmentsIcon>();

			// 既に表示しているアイコンの削除
			foreach (Transform tf in equipmentsIconBase1.transform)
			{
				Destroy(tf.gameObject);
			}
			foreach (Transform tf in equipmentsIconBase2.transform)
			{
				Destroy(tf.gameObject);
			}
			foreach (Transform tf in equipmentsIconBase3.transform)
			{
				Destroy(tf.gameObject);
			}
			foreach (Transform tf in equipmentsIconBase4.transform)
			{
				Destroy(tf.gameObject);
			}

			// With no list, m_iconList stays empty and SetPart will treat every slot as empty.
			if (m_cardInfo.equipmentList != null)
			{
				// 生成＆登録

				foreach (var equipmentsInfo in m_cardInfo.equipmentList)
				{
					var card = GameObject.Instantiate(iconPrefab) as GameObject;
					switch (equipmentsInfo.partSlot)
					{
						case 0:
							card.transform.SetParent(equipmentsIconBase1.transform);
							break;
						case 1:
							card.transform.SetParent(equipmentsIconBase2.transform);
							break;
						case 2:
							card.transform.SetParent(equipmentsIconBase3.transform);
							break;
						case 3:
							card.transform.SetParent(equipmentsIconBase4.transform);
							break;
						// A slot number outside 0 to 3 leaves the icon without a parent, yet it is
						// still set up and registered.
						default:
							break;
					}
					// Each icon is scaled to 1.16 and centred in its slot base.
					card.transform.localScale = new Vector2(1.16f, 1.16f);
					card.transform.localPosition = Vector3.zero;
					AllUnitEquipmentsIcon icon = card.GetComponent<AllUnitEquipmentsIcon>();
					// セットアップ
					icon.Setup(equipmentsInfo);
					// カードクリック設置
					icon.SetEventClick(OnClickCard);
					// 登録
					m_iconList.Add(icon);
				}
			}
		}

		/// <summary>
		/// 装備カードクリックイベント
		/// 自身のアイコンが押されたときは処理を返す
		/// </summary>
		void OnClickCard(Equipments equipmentsInfo)
		{
			// Clicking the already selected equipment, matched by equipmentSeqId, does nothing.
			if (m_clickIcon != null && m_clickIcon.GetEquipmentsInfo().equipmentSeqId == equipmentsInfo.equipmentSeqId) return;

			if (m_eventIconClick != null)
			{
				m_eventIconClick((AllUnitComponet.eEquimentsPartSlot)equipmentsInfo.partSlot);
			}
		}

		#endregion

		#region パラメータ

		/// <summary>
		/// Shows the card's own stats, with evasion and critical followed by a percent sign, blanks
		/// every change text and resets every base text to white.
		/// </summary>
		void SetupAbility()
		{
			hpText.text = m_cardInfo.maxHp.ToString();
			attackText.text = m_cardInfo.attack.ToString();
			defenceText.text = m_cardInfo.defense.ToString();
			evasionText.text = m_cardInfo.evasion.ToString() + "%";
			mattackText.text = m_cardInfo.mattack.ToString();
			mdefenceText.text = m_cardInfo.mdefense.ToString();
			criticalText.text = m_cardInfo.critical.ToString() + "%";

			changeHpText.text = string.Empty;
			changeAttackText.text = string.Empty;
			changeDefenceText.text = string.Empty;
			changeEvasionText.text = string.Empty;
			changeMattackText.text = string.Empty;
			changeMdefenceText.text = string.Empty;
			changeCriticalText.text = string.Empty;

			hpText.color = Color.white;
			attackText.color = Color.white;
			defenceText.color = Color.white;
			evasionText.color = Color.white;
			mattackText.color = Color.white;
			mdefenceText.color = Color.white;
			criticalText.color = Color.white;
		}

		/// <summary>
		/// Each helper is given the card's current value and the simulateCard value so the change
		/// text can show the difference, for example 120 against 135 for attack.
		/// </summary>
		void SetAbilityEquipments(Equipments equipments)
		{
			// それぞれの数値が変化してるようなら変化用のテキストに増減した値を表示
			AllUnitComponet.SetChangeParamBaseText(changeHpText, m_cardInfo.maxHp, equipments.simulateCard.maxHp);
			AllUnitComponet.SetChangeParamBaseText(changeAttackText, m_cardInfo.attack, equipments.simulateCard.attack);
			AllUnitComponet.SetChangeParamBaseText(changeDefenceText, m_cardInfo.defense, equipments.simulateCard.defense);
			AllUnitComponet.SetChangeParamBaseText(changeEvasionText, m_cardInfo.evasion, equipments.simulateCard.evasion);
			AllUnitComponet.SetChangeParamBaseText(changeMattackText, m_cardInfo.mattack, equipments.simulateCard.mattack);
			AllUnitComponet.SetChangeParamBaseText(changeMdefenceText, m_cardInfo.mdefense, equipments.simulateCard.mdefense);
			AllUnitComponet.SetChangeParamBaseText(changeCriticalText, m_cardInfo.critical, equipments.simulateCard.critical);
		}
		#endregion

		#region 属性

		/// <summary>
		/// Shows the attack attribute only when a weapon is equipped and its attribute is not
		/// TypeNone, otherwise "--" with the icon hidden; defence values come from the card only
		/// when CheckEquipmentsOther passes, otherwise "0". The change column is then reset.
		/// </summary>
		void SetupAttribute()
		{
			if (AllUnitComponet.CheckEquipmentsWeapon(m_cardInfo))
			{
				var data = AllUnitComponet.GetCardAttackAttribute(m_cardInfo);
				// 武器に属性が付いているか
				if (data.type != AllUnitComponet.eAttributeType.TypeNone)
				{
					attributeAttackText.text = data.num.ToString();
					attackIconBase.SetActive(true);
					// 既に表示しているアイコンの削除
					foreach (Transform tf in attackIconBase.transform)
					{
						Destroy(tf.gameObject);
					}
					// The base-column attribute icon is drawn at 0.85 scale, larger than the 0.72
					// used in the change column.
					var attr = GameObject.Instantiate(attributeIconPrefab) as AttributeIcon;
					attr.transform.SetParent(attackIconBase.transform);
					attr.transform.localPosition = Vector3.zero;
					attr.transform.localScale = new Vector2(0.85f, 0.85f);
					attr.ChangeTexture(AllUnitComponet.GetAttributeIconName(data.type));

				}
				else
				{
					attributeAttackText.text = "--";
					attackIconBase.SetActive(false);
				}
			}
			else
			{
				attributeAttackText.text = "--";
				attackIconBase.SetActive(false);
			}

			// 防御属性
			if (AllUnitComponet.CheckEquipmentsOther(m_cardInfo))
			{
				defenceFireText.text = m_cardInfo.defenseFire.ToString();
				defenceWaterText.text = m_cardInfo.defenseWater.ToString();
				defenceWindText.text = m_cardInfo.defenseWind.ToString();
				defenceThunderText.text = m_cardInfo.defenseThunder.ToString();
				defenceEarthText.text = m_cardInfo.defenseEarth.ToString();
				defenceHolyText.text = m_cardInfo.defenseHoly.ToString();
				defenceDarkText.text = m_cardInfo.defenseDark.ToString();
			}
			else
			{
				defenceFireText.text = "0";
				defenceWaterText.text = "0";
				defenceWindText.text = "0";
				defenceThunderText.text = "0";
				defenceEarthText.text = "0";
				defenceHolyText.text = "0";
				defenceDarkText.text = "0";
			}

			// 変化用
			changeAttackIconBase.SetActive(false);
			changeAttributeAttackText.text = "--";
			changeDefenceFireText.text = string.Empty;
			changeDefenceWaterText.text = string.Empty;
			changeDefenceWindText.text = string.Empty;
			changeDefenceThunderText.text = string.Empty;
			changeDefenceEarthText.text = string.Empty;
			changeDefenceHolyText.text = string.Empty;
			changeDefenceDarkText.text = string.Empty;

			defenceFireText.color = Color.white;
			defenceWaterText.color = Color.white;
			defenceWindText.color = Color.white;
			defenceThunderText.color = Color.white;
			defenceEarthText.color = Color.white;
			defenceHolyText.color = Color.white;
			defenceDarkText.color = Color.white;
		}

		/// <summary>
		/// Replaces the change-column attack attribute with the candidate equipment's, or "--" when
		/// it has none, then writes each defence difference with SetChangeParamText, a different
		/// helper from the one used for the ability stats.
		/// </summary>
		public void SetEquipmentsAttribute(Equipments equipments)
		{
			// 攻撃属性
			var data = AllUnitComponet.GetEquipmentsAttackAttribute(equipments);
			if (data.type != AllUnitComponet.eAttributeType.TypeNone)
			{
				changeAttackIconBase.SetActive(true);
				changeAttributeAttackText.text = data.num.ToString();
				// 既に表示しているアイコンの削除
				foreach (Transform tf in changeAttackIconBase.transform)
				{
					Destroy(tf.gameObject);
				}
				var attr = GameObject.Instantiate(attributeIconPrefab) as AttributeIcon;
				attr.transform.SetParent(changeAttackIconBase.transform);
				attr.transform.localPosition = Vector3.zero;
				attr.transform.localScale = new Vector2(0.72f, 0.72f);
				attr.ChangeTexture(AllUnitComponet.GetAttributeIconName(data.type));
			}
			else
			{
				changeAttackIconBase.SetActive(false);
				changeAttributeAttackText.text = "--";
			}

			// 防御属性
			AllUnitComponet.SetChangeParamText(changeDefenceFireText, m_cardInfo.defenseFire, equipments.simulateCard.defenseFire);
			AllUnitComponet.SetChangeParamText(changeDefenceWaterText, m_cardInfo.defenseWater, equipments.simulateCard.defenseWater);
			AllUnitComponet.SetChangeParamText(changeDefenceWindText, m_cardInfo.defenseWind, equipments.simulateCard.defenseWind);
			AllUnitComponet.SetChangeParamText(changeDefenceThunderText, m_cardInfo.defenseThunder, equipments.simulateCard.defenseThunder);
			AllUnitComponet.SetChangeParamText(changeDefenceEarthText, m_cardInfo.defenseEarth, equipments.simulateCard.defenseEarth);
			AllUnitComponet.SetChangeParamText(changeDefenceHolyText, m_cardInfo.defenseHoly, equipments.simulateCard.defenseHoly);
			AllUnitComponet.SetChangeParamText(changeDefenceDarkText, m_cardInfo.defenseDark, equipments.simulateCard.defenseDark);
		}
		#endregion

		#region ルーン

		// キャラルーン所持
		void SetRuneIcon()
		{
			// Clears the base rune slots first so a repeated Setup does not stack icons, then
			// places the Setup equipment's runes by index.
			SetupRune(runeIconBaseList);

			if (m_equipmentsInfo != null && m_equipmentsInfo.runeList != null)
			{
				for (var i = 0; i < m_equipmentsInfo.runeList.Count; i++)
				{
					CreateRuneIcon(runeIconBaseList, m_equipmentsInfo.runeList[i], i);
				}
			}
		}

		// セットアップ
		void SetupRune(GameObject[] runeList)
		{
			// Removes every child icon from each given rune base but keeps the bases.
			for (var i = 0; i < runeList.Length; i++)
			{
				// アイコンを一旦全削除
				foreach (Transform tf in runeList[i].transform)
				{
					Destroy(tf.gameObject);
				}
			}
		}

		// 装備している装備ルーン
		void SetEquipmentRuneIcon(Equipments equipments)
		{
			// Clearing first means a null equipment or rune list leaves the change rune slots
			// empty.
			SetupRune(changeRuneIconBaseList);

			if (equipments != null && equipments.runeList != null)
			{
				for (var i = 0; i < equipments.runeList.Count; i++)
				{
					CreateRuneIcon(changeRuneIconBaseList, equipments.runeList[i], i);
				}
			}
		}

		// ルーンアイコン作成
		void CreateRuneIcon(GameObject[] runeList, Rune rune, int count, bool isEquipment = false)
		{
			// Both mouse-over handlers call SetTooltipRune, so isEquipment only selects which
			// handler is attached, not how the tooltip looks.
			var card = (GameObject.Instantiate(runeIconPrefab)) as GameObject;
			var icon = card.GetComponent<AllUnitRuneIcon>();
			// 初期化
			icon.Setup(rune);
			icon.SetupIndex(count);

			if (isEquipment)
			{
				icon.SetEventMouseOver(OnEquipmentRuneMouseEvent);
			}
			else
			{
				icon.SetEventMouseOver(OnRuneMouseEvent);
			}
			icon.SetEventMouseOut(OffRuneMouseEvent);

			// The rune's index selects the parent base, so rune 0 goes in the first slot.
			card.transform.SetParent(runeList[count].transform);
			card.transform.localScale = Vector3.one;
			card.transform.localPosition = Vector3.zero;
		}
		#endregion

		#region ボタンイベント

		/// <summary>
		/// 装備を外すボタンイベント.
		/// </summary>
		void OnClickRemoveButton()
		{
			if (m_eventRemoveButtonClick != null)
			{
				// Reports the equipment of the icon chosen in SetPart.
				m_eventRemoveButtonClick(m_clickIcon.GetEquipmentsInfo());
			}
		}

		/// <summary>
		/// 装備を全て外すボタンイベント.
		/// </summary>
		void OnClickAllRemoveButton()
		{
			if (m_eventAllRemoveClick != null)
			{
				m_eventAllRemoveClick();
			}
		}

		/// <summary>
		/// 左送り.
		/// </summary>
		void OnClickPagerLeftButton()
		{
			// Hides all frames, then steps back with wrap-around: from frame 0 it goes to the
			// last, the rune frame.
			for (var i = 0; i < frameList.Length; i++)
			{
				frameList[i].SetActive(false);
			}
			currentFrameNum--;
			if (currentFrameNum < 0)
			{
				currentFrameNum = frameList.Length - 1;
			}
			frameList[currentFrameNum].SetActive(true);
		}

		/// <summary>
		/// 右送り.
		/// </summary>
		void OnClickPagerRightButton()
		{
			for (var i = 0; i < frameList.Length; i++)
			{
				frameList[i].SetActive(false);
			}
			// Steps forward with wrap-around: from index 2 the value becomes 3, which is reset to
			// 0, the ability frame.
			currentFrameNum++;
			if (currentFrameNum >= frameList.Length)
			{
				currentFrameNum = 0;
			}
			frameList[currentFrameNum].SetActive(true);
		}

		/// <summary>
		/// フリック処理
		/// </summary>
		void OnFlick(FlickHandler.Param param)
		{
			// 左
			if (FlickHandler.isLeft(param, 30))
			{
				OnClickPagerRightButton();
			}
			// 右
			if (FlickHandler.isRight(param, 30))
			{
				OnClickPagerLeftButton();
			}
		}

		#endregion
	}
}
