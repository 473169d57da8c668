/// <summary>
/// アイコン(装備するとき用)。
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
    /// Equipment icon used when equipping. It reports clicks with its Equipments, and pointer enter
    /// and exit, to the handlers set by its owner.
    /// </summary>
    public class AllUnitEquipmentsIcon : MonoBehaviour,
								IPointerEnterHandler,
								IPointerExitHandler
	{
		[SerializeField]
		GameObject selectFrame;			// 選択時のフレーム
		[SerializeField]
		Image iconImage;				// アイコン画像
		[SerializeField]
		Button iconButton;				// アイコンボタン
		[SerializeField]
		EquipmentLevelIcon levelIcon;   // レベルアイコン
		[SerializeField]
		AttributeIcon attributeIconPrefab;        // 属性アイコンのプレハブ
		[SerializeField]
		MouseOverArea mouseOverArea;	// マウスオーバー領域
		[SerializeField]
		MouseOverArea mouseOverAreaTool;	// マウスオーバー領域(ツールチップ)

		// ボタンを押したときのイベント
		private event Action<Equipments> m_eventClick = null;

		private event Action<AllUnitEquipmentsIcon> m_eventMouseOver = null;	// マウスオーバー
		private event Action m_eventMouseOut = null;							// マウスオフ

		private Equipments m_equipmentsInfo;	// 装備情報

		private int m_index;					// インデックス

		/// <summary>
		/// 必須機能.
		/// </summary>
		void Awake()
		{
			// 選択枠を最初は非表示
			selectFrame.SetActive( false );

			// ボタン設定
			iconButton.OnClickAsObservable().Subscribe( (_) =>
			{
				this.OnClickButton();
			});

			// 一度読み込んでおく
			SingletonComponent<SoundService>.Instance.AddLoadSe(
					new string[] {
						"_10380002"
					}
				);
		}

		/// <summary>
		/// 設定.
		/// </summary>
		public void Setup( Equipments equipmentsInfo )
		{
			m_equipmentsInfo = equipmentsInfo;

			// アイコンの変更
			iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>( ImageHelper.GetEquipmentIconPath((int)equipmentsInfo.iconId), BundleCacheLevel.MIN );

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
		/// 選択枠アクティブをセット.
		/// </summary>
		/// <param name="active">If set to <c>true</c> active.</param>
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
		/// マウスオーバーエリアを返します.
		/// </summary>
		/// <returns>The mouse over area.</returns>
		public MouseOverArea GetMouseOverArea()
		{
			return mouseOverArea;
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
		/// ツールチップマウスオーバー.
		/// </summary>
		/// <param name="eventMouseOver">Event mouse over.</param>
		public void SetEventMouseOver( Action<AllUnitEquipmentsIcon> eventMouseOver )
		{
			m_eventMouseOver = eventMouseOver;
		}

		/// <summary>
		/// ツールチップマウスアウト.
		/// </summary>
		/// <param name="eventMouseOut">Event mouse out.</param>
		public void SetEventMouseOut( Action eventMouseOut )
		{
			m_eventMouseOut = eventMouseOut;
		}

		/// <summary>
		/// ボタンをクリック時.
		/// </summary>
		private void OnClickButton()
		{
			// The click sound plays only when a handler is set, so an icon without one stays
			// silent.
			if( m_eventClick != null )
			{
				// 効果音再生
				SingletonComponent<SoundService>.Instance.PlaySe( "_10380002", SoundService.AudioSourceChannel.COMMON );

				m_eventClick( m_equipmentsInfo );
			}
		}

		/// <summary>
		/// マウスポインタがUIに入った時.
		/// </summary>
		public void OnPointerEnter( PointerEventData eventData )
		{
			// マウスオーバーコールバック
			if( m_eventMouseOver != null )
			{
				// Hover callbacks come from the UI event system through the pointer handler
				// interfaces and fire whatever the button's state.
				m_eventMouseOver( this );
			}
		}

		/// <summary>
		/// マウスポインタがUIから離れた時.
		/// </summary>
		public void OnPointerExit( PointerEventData eventData )
		{
			// マウスアウトコールバック
			if( m_eventMouseOut != null )
			{
				m_eventMouseOut();
			}
		}
	}
}
