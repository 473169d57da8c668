/*
 * Lets the player pick one card sort condition and one sort direction, marks the current picks by
 * tinting their buttons red, and reports the pair through onClickDecisionEvent when the decision
 * button is clicked. Awake gathers the buttons into two arrays and subscribes each one, so a click
 * passes a fixed enum value to a handler. Each handler clears the old highlight, stores the new
 * pick, then highlights again. The two selection fields are the shared state that both the
 * colouring and the decision event read. Setup must be called to paint the first highlight; until
 * then the fields only hold the Awake defaults.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex;

namespace Quavibex
{
	/// <summary>
	/// ソートウィンドウ.
	/// </summary>
	public class SortWindow : MonoBehaviour {

		#region Serialize

		/// <summary>
		/// 条件：取得順.
		/// </summary>
		[SerializeField]
		private Button m_getButton = null;

		/// <summary>
		/// 条件：五十音順.
		/// </summary>
		[SerializeField]
		private Button m_syllabaryButton = null;

		/// <summary>
		/// 条件：レベル.
		/// </summary>
		[SerializeField]
		private Button m_levelButton = null;

		/// <summary>
		/// 条件：クラス.
		/// </summary>
		[SerializeField]
		private Button m_classButton = null;

		/// <summary>
		/// 条件：愛情.
		/// </summary>
		[SerializeField]
		private Button m_dearButton = null;

		/// <summary>
		/// 条件：世代.
		/// </summary>
		[SerializeField]
		private Button m_generationButton = null;

		/// <summary>
		/// 条件：消費魂.
		/// </summary>
		[SerializeField]
		private Button m_maxSoulButton = null;

		/// <summary>
		/// 条件：カードの種類.
		/// </summary>
		[SerializeField]
		private Button m_typeButton = null;

		/// <summary>
		/// 条件：余剰魂.
		/// </summary>
		[SerializeField]
		private Button m_remainSoulButton = null;

		/// <summary>
		/// 条件：HP.
		/// </summary>
		[SerializeField]
		private Button m_hpButton = null;

		/// <summary>
		/// 条件：物理攻撃.
		/// </summary>
		[SerializeField]
		private Button m_atackButton = null;

		/// <summary>
		/// 条件：物理回避.
		/// </summary>
		[SerializeField]
		private Button m_evasionButton = null;

		/// <summary>
		/// 条件：特殊攻撃.
		/// </summary>
		[SerializeField]
		private Button m_atackMagicButton = null;

		/// <summary>
		/// 条件：クリティカル率.
		/// </summary>
		[SerializeField]
		private Button m_criticalButton = null;

		/// <summary>
		/// 条件：物理防御.
		/// </summary>
		[SerializeField]
		private Button m_defenseButton = null;

		/// <summary>
		/// 条件：特殊防御.
		/// </summary>
		[SerializeField]
		private Button m_defenseMagicButton = null;

		/// <summary>
		/// 条件：攻撃属性火.
		/// </summary>
		[SerializeField]
		private Button m_atackAttributeFireButton = null;

		/// <summary>
		/// 条件：攻撃属性水.
		/// </summary>
		[SerializeField]
		private Button m_atackAttributeWaterButton = null;

		/// <summary>
		/// 条件：攻撃属性木.
		/// </summary>
		[SerializeField]
		private Button m_atackAttributeWoodButton = null;

		/// <summary>
		/// 条件：攻撃属性金.
		/// </summary>
		[SerializeField]
		private Button m_atackAttributeGoldButton = null;

		/// <summary>
		/// 条件：攻撃属性土.
		/// </summary>
		[SerializeField]
		private Button m_atackAttributeSoilButton = null;

		/// <summary>
		/// 条件：攻撃属性光.
		/// </summary>
		[SerializeField]
		private Button m_atackAttributeSolarButton = null;

		/// <summary>
		/// 条件：攻撃属性闇.
		/// </summary>
		[SerializeField]
		private Button m_atackAttributeShadowButton = null;

		/// <summary>
		/// 条件：防御属性火.
		/// </summary>
		[SerializeField]
		private Button m_defenseAttributeFireButton = null;

		/// <summary>
		/// 条件：防御属性水.
		/// </summary>
		[SerializeField]
		private Button m_defenseAttributeWaterButton = null;

		/// <summary>
		/// 条件：防御属性木.
		/// </summary>
		[SerializeField]
		private Button m_defenseAttributeWoodButton = null;

		/// <summary>
		/// 条件：防御属性金.
		/// </summary>
		[SerializeField]
		private Button m_defenseAttributeGoldButton = null;

		/// <summary>
		/// 条件：防御属性土.
		/// </summary>
		[SerializeField]
		private Button m_defenseAttributeSoilButton = null;

		/// <summary>
		/// 条件：防御属性光.
		/// </summary>
		[SerializeField]
		private Button m_defenseAttributeSolarButton = null;

		/// <summary>
		/// 条件：防御属性闇.
		/// </summary>
		[SerializeField]
		private Button m_defenseAttributeShadowButton = null;

		/// <summary>
		/// 順序：昇順.
		/// </summary>
		[SerializeField]
		private Button m_ascendingButton = null;

		/// <summary>
		/// 順序：降順.
		/// </summary>
		[SerializeField]
		private Button m_descendingButton = null;

		/// <summary>
		/// 確定ボタン.
		/// </summary>
		[SerializeField]
		private Button m_decisionButton = null;

		#endregion

		#region Local Enum

		/// <summary>
		/// プロセスタイプ.
		/// </summary>
		private enum eProcessType
		{
			/// <summary>
			/// 条件と順序の両方.
			/// </summary>
			ALL,
			
			/// <summary>
			/// 条件.
			/// </summary>
			CONDITION,
			
			/// <summary>
			/// 順序.
			/// </summary>
			ORDER,
		}

		#endregion

		/// <summary>
		/// Condition buttons, indexed by the integer value of CardSort.eSortCondition. The button
		/// at index i must be the one whose click sends the member with value i. A mismatch tints
		/// the wrong button, and a value at or past the array length throws when highlighting.
		/// </summary>
		private Button[] m_conditionButtons;

		/// <summary>
		/// Order buttons, indexed by the integer value of CardSort.eSortOrder in the same way as
		/// the condition buttons.
		/// </summary>
		private Button[] m_orderButtons;

		/// <summary>
		/// Currently chosen condition, which is also the index of the button shown red. It may only
		/// change between a release call and a select call, or the highlight loses track of it.
		/// </summary>
		private CardSort.eSortCondition m_eSelectCondition;

		/// <summary>
		/// Currently chosen direction, kept under the same rule as the condition field.
		/// </summary>
		private CardSort.eSortOrder m_eSelectOrder;

		/// <summary>
		/// 変更アクション.
		/// </summary>
		public event Action<CardSort.eSortCondition, CardSort.eSortOrder> onClickDecisionEvent = null;

		#region Unity's Function

		/// <summary>
		/// 初期化.
		/// </summary>
		private void Awake()
		{
			// These defaults give clicks made before Setup a known pick to compare against. No
			// button is tinted here.
			m_eSelectCondition = CardSort.eSortCondition.GET;
			
			m_eSelectOrder = CardSort.eSortOrder.ASCENDING;
			
			// This element order is what links a button to its enum value for tinting. Moving or
			// inserting a button here without matching the enum's values breaks highlighting,
			// while the click subscriptions below still send the right values.
			m_conditionButtons = new Button[]
			{
				m_getButton,
				m_syllabaryButton,
				m_levelButton,
				m_classButton,
				m_dearButton,
				m_generationButton,
				m_maxSoulButton,
				m_typeButton,
				m_remainSoulButton,
				m_hpButton,
				m_atackButton,
				m_evasionButton,
				m_atackMagicButton,
				m_criticalButton,
				m_defenseButton,
				m_defenseMagicButton,
				m_atackAttributeFireButton,
				m_atackAttributeWaterButton,
				m_atackAttributeWoodButton,
				m_atackAttributeGoldButton,
				m_atackAttributeSoilButton,
				m_atackAttributeSolarButton,
				m_atackAttributeShadowButton,
				m_defenseAttributeFireButton,
				m_defenseAttributeWaterButton,
				m_defenseAttributeWoodButton,
				m_defenseAttributeGoldButton,
				m_defenseAttributeSoilButton,
				m_defenseAttributeSolarButton,
				m_defenseAttributeShadowButton,
			};
			
			// Only indices 0 and 1 exist here, so an order value outside that range throws when it
			// is highlighted or released.
			m_orderButtons = new Button[]
			{
				m_ascendingButton,
				m_descendingButton,
			};

			// The decision button only reports the stored pair; it changes neither the selection
			// nor any colours.
			m_decisionButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonDecisionClick(); });
			
			// Each subscription captures a constant enum member, so this list, not the array
			// above, decides which value a button sends. Both must agree on which button belongs
			// to which value.
			m_getButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.GET); });

			m_syllabaryButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.SYLLABARY); });

			m_levelButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.LEVEL); });

			m_classButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.CLASS); });

			m_dearButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.DEAR); });

			m_generationButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.GENERATION); });

			m_maxSoulButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.MAX_SOUL); });

			m_typeButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.TYPE); });

			m_remainSoulButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.REMAIN_SOUL); });

			m_hpButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.HP); });

			m_atackButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.ATTACK); });

			m_evasionButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.EVASION); });

			m_atackMagicButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.ATTACK_MAGIC); });

			m_criticalButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.CRITICAL); });

			m_defenseButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.DEFENSE); });

			m_defenseMagicButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.DEFENSE_MAGIC); });

			m_atackAttributeFireButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.ATTRIBUTE_ATTACK_FIRE); });

			m_atackAttributeWaterButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.ATTRIBUTE_ATTACK_WATER); });

			m_atackAttributeWoodButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.ATTRIBUTE_ATTACK_WOOD); });

			m_atackAttributeGoldButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.ATTRIBUTE_ATTACK_GOLD); });

			m_atackAttributeSoilButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.ATTRIBUTE_ATTACK_SOIL); });

			m_atackAttributeSolarButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.ATTRIBUTE_ATTACK_SOLAR); });

			m_atackAttributeShadowButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.ATTRIBUTE_ATTACK_SHADOW); });

			m_defenseAttributeFireButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.DEFENSE_ATTACK_FIRE); });

			m_defenseAttributeWaterButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.DEFENSE_ATTACK_WATER); });

			m_defenseAttributeWoodButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.DEFENSE_ATTACK_WOOD); });

			m_defenseAttributeGoldButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.DEFENSE_ATTACK_GOLD); });

			m_defenseAttributeSoilButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.DEFENSE_ATTACK_SOIL); });

			m_defenseAttributeSolarButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.DEFENSE_ATTACK_SOLAR); });

			m_defenseAttributeShadowButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonContditionClick(CardSort.eSortCondition.DEFENSE_ATTACK_SHADOW); });

			// Order buttons go to their own handler, so a direction change never touches the
			// condition highlight.
			m_ascendingButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonOrderClick(CardSort.eSortOrder.ASCENDING); });

			m_descendingButton.OnClickAsObservable().Subscribe(_ => { this.OnButtonOrderClick(CardSort.eSortOrder.DESCENDING); });
		}

		#endregion
		
		/// <summary>
		/// 初期化処理.
		/// </summary>
		public void Setup()
		{
			// Resets to the same pair Awake uses: GET and ASCENDING.
			Setup(CardSort.eSortCondition.GET, CardSort.eSortOrder.ASCENDING);
		}
		
		/// <summary>
		/// ウィンドウを設定する.
		/// </summary>
		/// <param name="eSelectCondition">選択している条件.</param>
		/// <param name="eSelectOrder">選択している順序.</param>
		public void Setup(CardSort.eSortCondition eSelectCondition, CardSort.eSortOrder eSelectOrder)
		{
			m_eSelectCondition = eSelectCondition;
			
			m_eSelectOrder = eSelectOrder;
			
			// Paints the buttons for both stored picks red in one pass, using the ALL case.
			SelectButton(eProcessType.ALL);
		}
		
		/// <summary>
		/// ボタンを選択する.
		/// </summary>
		/// <param name="type">プロセスタイプ.</param>
		private void SelectButton(eProcessType type)
		{
			// A selected button is shown by setting its Image colour to red. ALL paints both
			// groups; the other two cases paint one group each.
			switch (type)
			{
			case eProcessType.ALL:
				// 条件
				if (m_conditionButtons[(int)m_eSelectCondition] != null)
				{
					// The null check skips an unassigned slot, but it does not guard the index
					// itself.
					m_conditionButtons[(int)m_eSelectCondition].image.color = Color.red;
				}
				
				// 順序
				if (m_orderButtons[(int)m_eSelectOrder] != null)
				{
					m_orderButtons[(int)m_eSelectOrder].image.color = Color.red;
				}
				break;
			case eProcessType.CONDITION:
				// 条件
				if (m_conditionButtons[(int)m_eSelectCondition] != null)
				{
					// The condition handler uses this case, so the order highlight is left as it
					// is.
					m_conditionButtons[(int)m_eSelectCondition].image.color = Color.red;
				}
				break;
			case eProcessType.ORDER:
				// 順序
				if (m_orderButtons[(int)m_eSelectOrder] != null)
				{
					// The order handler uses this case, so the condition highlight is left as it
					// is.
					m_orderButtons[(int)m_eSelectOrder].image.color = Color.red;
				}
				break;
			}
		}
		
		/// <summary>
		/// ボタン選択解除
		/// </summary>
		/// <param name="type">プロセスタイプ.</param>
		private void ReleaseSelectButton(eProcessType type)
		{
			// Mirrors SelectButton but paints black. It finds the button through the stored
			// fields, so it must run before they change. Only the previously selected button is
			// ever painted black, so buttons never picked keep their editor colour.
			switch (type)
			{
			// 条件と順序の両方消す
			case eProcessType.ALL:
				// 条件
				if (m_conditionButtons[(int)m_eSelectCondition] != null)
				{
					// Black marks a button as no longer selected.
					m_conditionButtons[(int)m_eSelectCondition].image.color = Color.black;
				}
				
				// 順序
				if (m_orderButtons[(int)m_eSelectOrder] != null)
				{
					m_orderButtons[(int)m_eSelectOrder].image.color = Color.black;
				}
				break;
			case eProcessType.CONDITION:
				// 条件
				if (m_conditionButtons[(int)m_eSelectCondition] != null)
				{
					// Clears only the condition highlight, for use by the condition handler.
					m_conditionButtons[(int)m_eSelectCondition].image.color = Color.black;
				}
				break;
			case eProcessType.ORDER:
				// 順序
				if (m_orderButtons[(int)m_eSelectOrder] != null)
				{
					m_orderButtons[(int)m_eSelectOrder].image.color = Color.black;
				}
				break;
			}
		}
		
		/// <summary>
		/// 条件ボタンをクリックする.
		/// </summary>
		/// <param name="sortCondition">ソート条件.</param>
		private void OnButtonContditionClick(CardSort.eSortCondition sortCondition)
		{
			// 変更なしならば何もしない
			if (m_eSelectCondition == sortCondition)
			{
				// Clicking the button that is already selected leaves both the state and the
				// colours unchanged.
				return;
			}

			// This runs while the field still holds the old value, so the old button is the one
			// turned black. For example, with LEVEL selected and HP clicked, LEVEL's button goes
			// black, the field becomes HP, then HP's button goes red. Swapping these steps would
			// turn HP black and then red, leaving LEVEL red.
			ReleaseSelectButton(eProcessType.CONDITION);

			// 条件変更
			m_eSelectCondition = sortCondition;

			// Paints the new pick, found through the updated field.
			SelectButton(eProcessType.CONDITION);
		}
		
		/// <summary>
		/// 順序ボタンをクリックする.
		/// </summary>
		/// <param name="sortOrder">ソート順序.</param>
		private void OnButtonOrderClick(CardSort.eSortOrder sortOrder)
		{
			// 変更なしならば何もしない
			if (m_eSelectOrder == sortOrder)
			{
				return;
			}

			// Uses the same release, store, select order as the condition handler, applied to the
			// two order buttons.
			ReleaseSelectButton(eProcessType.ORDER);

			// 順序変更
			m_eSelectOrder = sortOrder;
			
			SelectButton(eProcessType.ORDER);
		}
		
		/// <summary>
		/// 決定ボタンをクリックする.
		/// </summary>
		private void OnButtonDecisionClick()
		{
			// Passes the stored condition and direction to the subscribers; no sorting is done in
			// this class.
			onClickDecisionEvent(m_eSelectCondition, m_eSelectOrder);
		}
	}
}
