/// <summary>
/// 装備一覧の詳細パネル.
/// </summary>
using UnityEngine;
using UnityEngine.UI;

using Quavibex;
using Quavibex.Commands;
using Quavibex.Models;

namespace Quavibex
{
	/// <summary>
	/// Detail panel for one piece of equipment. Setup writes the stats, attribute attack, defences
	/// and description, then rebuilds the equipment icon and one rune icon per rune slot.
	/// SetNotEquipment clears the icons and blanks every value with "--".
	/// </summary>
	public class AllUnitEquipmentsDetailPanel : MonoBehaviour
	{
		[SerializeField]
		Text hpText;			// 体力
		[SerializeField]
		Text attackText;		// 攻撃力
		[SerializeField]
		Text defenceText;		// 防御力
		[SerializeField]
		Text evasionText;		// 回避率
		[SerializeField]
		Text mattackText;		// 魔法力
		[SerializeField]
		Text mdefenceText;		// 魔防力
		[SerializeField]
		Text criticalText;		// 必殺率
		[SerializeField]
		Text attributeAttackText;// 属性攻撃力
		[SerializeField]
		Text defenceFireText;	// 炎
		[SerializeField]
		Text defenceWaterText;	// 水
		[SerializeField]
		Text defenceWindText;	// 風
		[SerializeField]
		Text defenceThunderText;// 雷
		[SerializeField]
		Text defenceEarthText;	// 地
		[SerializeField]
		Text defenceHolyText;	// 聖
		[SerializeField]
		Text defenceDarkText;	// 冥		
		[SerializeField]
		Text descriptionText;	// 説明

		[SerializeField]
		GameObject equipmentsIconBase;	// 装備アイコンのベース
		[SerializeField]
		GameObject runeIconBase1;		// ルーンアイコンのベース1
		[SerializeField]
		GameObject runeIconBase2;		// ルーンアイコンのベース2
		[SerializeField]
		GameObject runeIconBase3;		// ルーンアイコンのベース3

		[SerializeField]
		GameObject equipmentsIconPrefab;// 装備アイコンのPrefab
		[SerializeField]
		GameObject runeIconPrefab;		// ルーンアイコンのPrefab

		[SerializeField]
		GameObject attackIconBase;		// 属性アイコンのベース

		[SerializeField]
		AttributeIcon attributeIconPrefab;        // 属性アイコンのプレハブ

		[SerializeField]
		private AllUnitRuneTooltip tooltipRune;	// ルーンに当てたときの詳細

		private Equipments m_equipmentsInfo;	// 装備情報

		// ルーンアイコンベースリスト
		GameObject[] runeIconBaseList;

		/// <summary>
		/// 定数.
		/// </summary>
		private static class Constants
		{
			// ルーンツールチップデフォ位置
			public const float DefoRuneToolThipX = -33f;
			/// <summary>
			/// Tooltip position: x = DefoRuneToolThipX + index * RuneSizeX, and y stays fixed at
			/// DefoRUneToolThipY.
			/// </summary>
			public const float DefoRUneToolThipY = -56f;
			public const float RuneSizeX = 44f;
		}

		/// <summary>
		/// Awakes this instance.
		/// </summary>
		void Awake()
		{
			// The three rune bases are gathered so clearing and placement can index them by slot.
			// Setup and SetNotEquipment both rely on Awake having built this array.
			runeIconBaseList = new GameObject[]{
				runeIconBase1,
				runeIconBase2,
				runeIconBase3,
			};
		}

		/// <summary>
		/// 装備の設定.
		/// </summary>
		/// <param name="equipments">Equipments.</param>
		public void Setup( Equipments equipments )
		{
			m_equipmentsInfo = equipments;

			hpText.text = m_equipmentsInfo.hp.ToString();
			attackText.text = m_equipmentsInfo.attack.ToString();
			defenceText.text = m_equipmentsInfo.defense.ToString();
			evasionText.text = m_equipmentsInfo.evasion.ToString();
			mattackText.text = m_equipmentsInfo.mattack.ToString();
			mdefenceText.text = m_equipmentsInfo.mdefense.ToString();
			criticalText.text = m_equipmentsInfo.critical.ToString();

			// 属性攻撃力
			AllUnitComponet.AttributeData atData = AllUnitComponet.GetEquipmentsAttackAttribute( m_equipmentsInfo );
			// Type 0 means no attribute attack. Otherwise old icons are destroyed before the new
			// one is added, so repeated Setup calls don't stack icons.
			if( atData.type != 0 )
			{
				foreach( Transform child in attackIconBase.transform )
				{
					Destroy( child.gameObject );
				}
				attributeAttackText.text = atData.num.ToString();
				attackIconBase.SetActive( true );

				// 現在のアイコン表示
				AttributeIcon icon = Instantiate( attributeIconPrefab );
				icon.transform.SetParent( attackIconBase.transform );
				icon.transform.localPosition = Vector3.zero;
				icon.transform.localScale = Vector3.one;
				icon.ChangeTexture( AllUnitComponet.GetAttributeIconName(atData.type) );

			}else{
				attributeAttackText.text = "--";
				attackIconBase.SetActive( false );
			}

			defenceFireText.text = m_equipmentsInfo.defenseFire.ToString();
			defenceWaterText.text = m_equipmentsInfo.defenseWater.ToString();
			defenceWindText.text = m_equipmentsInfo.defenseWind.ToString();
			defenceThunderText.text = m_equipmentsInfo.defenseThunder.ToString();
			defenceEarthText.text = m_equipmentsInfo.defenseEarth.ToString();
			defenceHolyText.text = m_equipmentsInfo.defenseHoly.ToString();
			defenceDarkText.text = m_equipmentsInfo.defenseDark.ToString();

			// 説明
			descriptionText.text = equipments.description;

			// アイコン
			SetEquipmentsIcon();
			// Both helpers clear their bases first, so Setup can run repeatedly on the same panel.
			SetRuneIcon();
		}

		/// <summary>
		/// 装備していないステータス表示に.
		/// </summary>
		public void SetNotEquipment()
		{
			foreach( Transform child in equipmentsIconBase.transform )
			{
				Destroy( child.gameObject );
			}
			for( var i = 0; i < runeIconBaseList.Length; i++ )
			{
				foreach( Transform child in runeIconBaseList[i].transform )
				{
					Destroy( child.gameObject );
				}
			}

			hpText.text = "--";
			attackText.text = "--";
			defenceText.text = "--";
			evasionText.text = "--";
			mattackText.text = "--";
			mdefenceText.text = "--";
			criticalText.text = "--";

			// 属性攻撃力
			attributeAttackText.text = "--";
			attackIconBase.SetActive( false );
			
			defenceFireText.text = "--";
			defenceWaterText.text = "--";
			defenceWindText.text = "--";
			defenceThunderText.text = "--";
			defenceEarthText.text = "--";
			defenceHolyText.text = "--";
			defenceDarkText.text = "--";

			// 説明
			descriptionText.text = string.Empty;
		}

		/// <summary>
		/// 装備アイコンの設定.
		/// </summary>
		void SetEquipmentsIcon()
		{
			// みた目消し
			foreach( Transform child in equipmentsIconBase.transform )
			{
				Destroy( child.gameObject );
			}

			// 生成
			GameObject iconObj = GameObject.Instantiate( equipmentsIconPrefab ) as GameObject;
			iconObj.transform.SetParent( equipmentsIconBase.transform );
			// The two-argument Vector3 scales x and y to 0.72 and leaves z at 0.
			iconObj.transform.localScale = new Vector3( 0.72f, 0.72f );
			iconObj.transform.localPosition = Vector3.zero;

			AllUnitEquipmentsIcon icon = iconObj.GetComponent<AllUnitEquipmentsIcon>();
			icon.Setup( m_equipmentsInfo );
		}

		/// <summary>
		/// ルーンアイコンを設定.
		/// </summary>
		void SetRuneIcon()
		{
			// みた目消し
			for( var i = 0; i < runeIconBaseList.Length; i++ )
			{
				foreach( Transform child in runeIconBaseList[i].transform )
				{
					Destroy( child.gameObject );
				}
			}

			// アイコンの設定
			if( m_equipmentsInfo.runeList != null )
			{
				// count is both the rune's index for tooltip placement and its slot, so the n-th
				// rune in runeList goes into the n-th base.
				int count = 0;
				foreach( Rune info in m_equipmentsInfo.runeList )
				{	
					// 生成
					GameObject obj = GameObject.Instantiate( runeIconPrefab ) as GameObject;
					AllUnitRuneIcon icon = obj.GetComponent<AllUnitRuneIcon>();
					icon.Setup( info );
					icon.SetupIndex( count );
					// Every rune points at this panel's handlers, so hovering any rune drives the
					// one shared tooltip.
					icon.SetEventMouseOver( OnRuneMouseEvent );
					icon.SetEventMouseOut( OffRuneMouseEvent );

					// A null runeList leaves all slots empty.
					obj.transform.SetParent( runeIconBaseList[count].transform );
					obj.transform.localScale = Vector3.one;
					obj.transform.localPosition = Vector3.zero;

					count++;
				}
			}
		}

		/// <summary>
		/// ルーンアイコンツールチップスON.
		/// </summary>
		/// <param name="icon">Icon.</param>
		void OnRuneMouseEvent( AllUnitRuneIcon icon )
		{
			tooltipRune.gameObject.SetActive( true );
			tooltipRune.Setup( icon.GetRuneInfo() );

			// 場所調整
			int index = icon.GetIndex();
			// Shifts the tooltip right one rune width per slot, e.g. index 1 gives x = -33 + 44 =
			// 11 at y -56.
			tooltipRune.gameObject.transform.localPosition = new Vector3( Constants.DefoRuneToolThipX + index * Constants.RuneSizeX, Constants.DefoRUneToolThipY, 0f );

		}

		/// <summary>
		/// ルーンアイコンツールチップOFF.
		/// </summary>
		void OffRuneMouseEvent()
		{
			// This only hides the tooltip; the next hover fills it again.
			tooltipRune.gameObject.SetActive( false );
		}
	}
}
