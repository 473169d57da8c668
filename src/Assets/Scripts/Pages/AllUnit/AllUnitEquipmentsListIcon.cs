/// <summary>
/// アイコン(装備一覧用)。
/// </summary>
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using UniRx;

using Quavibex;
using Quavibex.Commands;
using Quavibex.Models;

namespace Quavibex
{
	/// <summary>
	/// Equipment icon for the list view. It has four frames (self, other, not selectable, equipped)
	/// and two pairs of hover callbacks, one for the tooltip and one for status.
	/// </summary>
	public class AllUnitEquipmentsListIcon : MonoBehaviour,
								IPointerEnterHandler,
								IPointerExitHandler
	{
		[SerializeField]
		GameObject selfFrame;			// 自分用の選択中のフレーム
		[SerializeField]
		GameObject otherFrame;			// 他の人が選択中のフレーム
		[SerializeField]
		GameObject noSelectFrame;		// 選択不可のフレーム
		[SerializeField]
		GameObject selectFrame;			// 選択中のフレーム
	
		[SerializeField]
		GameObject newIcon;				// New表記
		[SerializeField]
		EquipmentLevelIcon levelIcon;   // レベルアイコン
        [SerializeField]
        Image iconImage;				// アイコン画像
		[SerializeField]
		Button iconButton;				// アイコンボタン
		[SerializeField]
		AttributeIcon attributeIconPrefab;        // 属性アイコンのプレハブ

		// ボタンを押したときのイベント
		private event Action<Equipments> m_eventClick = null;

		private event Action<Equipments> m_eventMouseOver = null;			// マウスオーバー
		private event Action m_eventMouseOut = null;						// マウスオフ

		private event Action<AllUnitEquipmentsListIcon> m_eventTooltipMouseOver = null;	// ツールチップマウスオーバー
		private event Action m_eventTooltipMouseOut = null;								// ツールチップマウスオフ

		private Equipments m_equipmentsInfo;	// 装備情報

		private int m_index;					// インデックス

		/// <summary>
		/// 必須機能.
		/// </summary>
		void Awake()
		{
			// 選択枠を最初は非表示
			selfFrame.SetActive( false );

			// 初期時は他の人が選択中の物はoff
			otherFrame.SetActive( false );

			// 初期時は選択不可なものは非表示
			noSelectFrame.SetActive( false );

			// 初期時は装備中も非表示
			selectFrame.SetActive( false );

			// ボタン設定
			iconButton.OnClickAsObservable().Subscribe( (_) =>
			{
				this.OnClickButton();
			});
		}

		/// <summary>
		/// 設定.
		/// </summary>
		public void Setup( Equipments equipmentsInfo )
		{
			m_equipmentsInfo = equipmentsInfo;

			// アイコンの変更
			iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>( ImageHelper.GetEquipmentIconPath((int)equipmentsInfo.iconId), BundleCacheLevel.MIN );

			// Newアイコン
			newIcon.SetActive( m_equipmentsInfo.newFlg );

			// レベル設定
			if( 0 < m_equipmentsInfo.equipmentLevel )
			{
				// レベル調整
				levelIcon.ChangeTexture( m_equipmentsInfo.equipmentLevel.ToString() );
			}else{
				// Only a positive level shows the level icon.
				levelIcon.gameObject.SetActive( false );
			}
		}

		/// <summary>
		/// 選択不可の枠をセット.
		/// </summary>
		public void SetActiveNoSelectFrame()
		{
			// フレーム設定
			noSelectFrame.SetActive( true );

			// ボタン機能OFF
			iconButton.enabled = false;
		}

		/// <summary>
		/// 選択中の枠セット.
		/// </summary>
		/// <param name="active">If set to <c>true</c> active.</param>
		public void SetActiveSelfFrame( bool active )
		{
			selfFrame.SetActive( active );
		}

		/// <summary>
		/// 他の人が選択中の枠セット.
		/// </summary>
		/// <param name="active">If set to <c>true</c> active.</param>
		public void SetActiveOtherFrame( bool active )
		{
			otherFrame.SetActive( active );
		}

		/// <summary>
		/// マウスオーバー領域枠.
		/// </summary>
		/// <param name="active">If set to <c>true</c> active.</param>
		public void SetActiveMouseOverFrame( bool active )
		{

		}

		/// <summary>
		/// 選択枠表示.
		/// </summary>
		public void SetActiveSelectFrame( bool active )
		{
			selectFrame.SetActive( active );
		}

		/// <summary>
		/// 装備情報を返します.
		/// </summary>
		/// <returns>The equipments info.</returns>
		public Equipments GetEquipmentsInfo()
		{
			return m_equipmentsInfo;
		}

		/// <summary>
		/// 装備アイコンのオブジェクトを返す.
		/// </summary>
		/// <returns>The game object.</returns>
		public GameObject GetGameObject()
		{
			return this.gameObject;
		}

		/// <summary>
		/// インデックスのセット.
		/// </summary>
		/// <param name="index">Index.</param>
		public void SetupIndex( int index )
		{
			// The index is stored for the owner to read back through GetIndex; this class does not
			// use it.
			m_index = index;
		}

		/// <summary>
		/// インデックスの取得.
		/// </summary>
		public int GetIndex()
		{
			return m_index;
		}

		/// <summary>
		/// クリックイベントのセット.
		/// </summary>
		/// <param name="eventClick">Event click.</param>
		public void SetEventClick( Action<Equipments> eventClick )
		{
			// Each setter replaces the previous handler rather than adding to it.
			m_eventClick = eventClick;
		}

		/// <summary>
		/// ステータスマウスオーバー.
		/// </summary>
		/// <param name="eventMouseOver">Event mouse over.</param>
		public void SetEventMouseOver( Action<Equipments> eventMouseOver )
		{
			m_eventMouseOver = eventMouseOver;
		}

		/// <summary>
		/// ステータスマウスアウト.
		/// </summary>
		/// <param name="eventMouseOut">Event mouse out.</param>
		public void SetEventMouseOut( Action eventMouseOut )
		{
			m_eventMouseOut = eventMouseOut;
		}

		/// <summary>
		/// ツールチップマウスオーバー.
		/// </summary>
		/// <param name="eventMouseOver">Event mouse over.</param>
		public void SetEventTooltipMouseOver( Action<AllUnitEquipmentsListIcon> eventMouseOver )
		{
			m_eventTooltipMouseOver = eventMouseOver;
		}

		/// <summary>
		/// ツールチップマウスアウト.
		/// </summary>
		/// <param name="eventMouseOut">Event mouse out.</param>
		public void SetEventTooltipMouseOut( Action eventMouseOut )
		{
			m_eventTooltipMouseOut = eventMouseOut;
		}

		/// <summary>
		/// ボタンをクリック時.
		/// </summary>
		private void OnClickButton()
		{
			if( m_eventClick != null )
			{
				m_eventClick( m_equipmentsInfo );
			}
		}

		/// <summary>
		/// マウスポインタがUIに入った時.
		/// </summary>
		public void OnPointerEnter( PointerEventData eventData )
		{
			// マウスオーバーコールバック
			if( m_eventTooltipMouseOver != null )
			{
				// Tooltip callbacks fire for every icon. The status callbacks below are skipped
				// once SetActiveNoSelectFrame has disabled the button, which is also what makes
				// such an icon ignore clicks.
				m_eventTooltipMouseOver( this );
			}

			// 選択不可なものならここで終了
			if( !iconButton.enabled )
			{
				// Nothing in this class re-enables the button, so once an icon is marked not
				// selectable it stays that way.
				return;
			}

			// マウスオーバーコールバック
			if( m_eventMouseOver != null )
			{
				m_eventMouseOver( m_equipmentsInfo );
			}
		}

		/// <summary>
		/// マウスポインタがUIから離れた時.
		/// </summary>
		public void OnPointerExit( PointerEventData eventData )
		{
			// マウスアウトコールバック
			if( m_eventTooltipMouseOut != null )
			{
				// Exit mirrors enter: tooltip out always fires, and status out fires only while
				// the button is enabled, so each out pairs with a matching over.
				m_eventTooltipMouseOut();
			}

			// 選択不可なものならここで終了
			if( !iconButton.enabled )
			{
				return;
			}

			// マウスアウトコールバック
			if( m_eventMouseOut != null )
			{
				m_eventMouseOut();
			}
		}
	}
}
