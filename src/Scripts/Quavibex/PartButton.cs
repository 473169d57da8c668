/*
 * A quest part button shows the part's icon and a status badge (new, success or great). It
 * highlights while the pointer is over it and raises onClickEvent with its part when clicked.
 * setup supplies the part, and Start wires the click.
 */
using UnityEngine;
using UnityEngine.UI;

using Quavibex;
using Quavibex.Models;

using UniRx;
using UniRx.Triggers;

using UnityEngine.EventSystems;

namespace Quavibex {
	public class PartButton : MonoBehaviour, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler {	// イベントシナリオ部分ボタン
		
		[SerializeField]
		private Button button;	// ボタン

		[SerializeField]
		private GameObject statusObject;	// 状態表示するオブジェクト
		
		[SerializeField]
		private BadgeLwf statusPrefab;	// 状態表示プレハブ
		
		[SerializeField]
		private GameObject selectObject;	// ボタン押下中に表示する


		//---------------------
		
		private QuestPart info;		// シナリオ部分情報
		
		/// <summary>
		/// Guards the highlight so that enter and exit each toggle it only once.
		/// </summary>
		private bool isOverButton;	// ポインターオーバー


		private static class Constants {
			public const int STATUS_TYPE_CLEAR = 0;		// 状態表示タイプクリア
			public const int STATUS_TYPE_PLAYING = 1;	// 状態表示タイププレイ中
			public const int STATUS_TYPE_NEW = 2;		// 状態表示タイプNEW
		}
		
		#region ライフサイクル

		// 初期化処理
		private void Start() {
			
			// PartWindow calls setup right after Instantiate, before Start runs, so Start only
			// resets the hover flag and subscribes without touching what setup built.
			isOverButton = false;
			
			// Buttonの処理を登録する 
			button.OnClickAsObservable().Subscribe(_ => {
				OnClick();
			});
		}

		//--------------
		public void setup( QuestPart info ) {
			
			this.info = info;
			
			// partId must parse as an int, or int.Parse throws before any badge is created.
			button.image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(
				ImageHelper.GetPartButtonIconPath( int.Parse(this.info.partId) ),
				BundleCacheLevel.MIN );
			
			// New takes priority over rank. A rank outside 0 to 2 creates no badge and leaves
			// statusObject as the prefab had it.
			if( this.info.isNew ) {
				statusObject.gameObject.SetActive(true);
				var lwfObj = (BadgeLwf)Instantiate(statusPrefab);
				lwfObj.transform.SetParent(statusObject.transform, false);
				
				lwfObj.ChangeAnimation("new");
			}else {
				// 状態表示のオンオフ
				switch(this.info.rank) {
				case 0: // どの評価もなければ何も表示しない
					statusObject.gameObject.SetActive(false);
					break;
				case 1: // 成功評価
					statusObject.gameObject.SetActive(true);
					var lwfObj1 = (BadgeLwf)Instantiate(statusPrefab);
					lwfObj1.transform.SetParent(statusObject.transform, false);
					
					lwfObj1.ChangeAnimation("success");
					break;
					
				case 2: // 大成功評価
					statusObject.gameObject.SetActive(true);
					var lwfObj2 = (BadgeLwf)Instantiate(statusPrefab);
					lwfObj2.transform.SetParent(statusObject.transform, false);
					
					lwfObj2.ChangeAnimation("great");
					break;
				}
			}
			
		}
		
		#endregion

		// ボタンが押されたら
		public event System.Action<QuestPart> onClickEvent;

		private void OnClick() {
			// イベント
			onClickEvent(info);
		}
		
		#region イベント

		// 重なっているかどうか
		public void OnPointerEnter(PointerEventData eventData) {
			if( isOverButton ) return;
			
			selectObject.SetActive(true);
			isOverButton = true;
		}
		
		public void OnPointerExit(PointerEventData eventData) {
			if( ! isOverButton ) return;
			
			selectObject.SetActive(false);
			isOverButton = false;
		}
		
		public void OnPointerUp(PointerEventData eventData) {
			
			// Pointer-up clears the highlight only when IsSP reports true; otherwise the highlight
			// stays until the pointer exits.
			if( ! ConfigService.Instance.General.IsSP() ) return;
			
			if(  ! isOverButton ) return;
			
			selectObject.SetActive(false);
			isOverButton = false;
		}

		#endregion
	}

}
