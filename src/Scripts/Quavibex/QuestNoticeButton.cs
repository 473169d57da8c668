/*
 * A button that can show a notice image and raises onClickEvent when pressed, dropping the click
 * if no handler is attached. Setup sets the flag and the image together, and GetNoticeFlag reads
 * the flag back.
 */
using UnityEngine;
using UnityEngine.UI;

using UniRx;
using UniRx.Triggers;

namespace Quavibex {
public class QuestNoticeButton : MonoBehaviour {
	
	[SerializeField]
	private Button button;	// ボタンインスタンス
	
	[SerializeField]
	private Image noticeImage;	// 通知イメージ
	
	private bool isNotice;	// ポップアップ状態

	// ボタンが押されたら
	public event System.Action onClickEvent;
	
	#region ライフサイクル
	//------------------------
	
	// コンポーネント登録時に呼ばれる
	private void Awake() {
		
		// The flag stays false until Setup is called, and the image keeps whatever active state
		// the prefab gave it until then.
		isNotice = false;
		
		// Buttonの処理を登録する 
		button.OnClickAsObservable().Subscribe(_ => {
			OnClick();
		});
	}
	#endregion

	#region セットアップ
	//--------------------------
	
	public void Setup(bool isNotice) {
		
		this.isNotice = isNotice;
		
		if( this.isNotice ) {
			noticeImage.gameObject.SetActive( true );
		} else {
			noticeImage.gameObject.SetActive( false );
		}
	}
	
	public bool GetNoticeFlag() {
		return isNotice;
	}
	
	#endregion

	#region ボタンイベント
	// ボタンを押したら
	private void OnClick() {
		
		if( onClickEvent == null ) return;
		
		onClickEvent();
	}
	
	#endregion
}

}
