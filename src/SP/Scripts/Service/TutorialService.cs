/*
 * Wraps the one ModalTutorial opened through ModalService, forwarding clicks, checkpoint and
 * resume calls and reporting its stopping point. Each forwarder does nothing until TutorialStart
 * has run, and the tutorial's end event closes the modal.
 */
using UnityEngine;
using Quavibex.Models;
using Quavibex.Tutorial;

namespace Quavibex {
	public class TutorialService : SingletonComponent<TutorialService> {

		private ModalTutorial _tutorial;

		/// <summary>
		/// チュートリアル中かどうか
		/// </summary>
		public bool already {
			get {
				// Stays true after the tutorial ends, since OnEnd closes the modal without
				// clearing _tutorial.
				return _tutorial != null;
			}
		}

		/// <summary>
		/// チュートリアルの中断地点を取得
		/// </summary>
		/// <returns></returns>
		public int GetTutorialPoint() {
			// 0 is returned when no tutorial has been started.
			int num = 0;
			if( _tutorial != null ) {
				num = _tutorial.GetTutorialPoint();
			}
			return num;
		}

		/// <summary>
		/// チュートリアルを中断地点から再開
		/// </summary>
		public void ResumeTutorial() {
			if( _tutorial != null ) {
				_tutorial.ResumeTutorial();
			}
		}

		/// <summary>
		/// チュートリアル開始（モーダル表示から）
		/// </summary>
		/// <param name="tutorialId"></param>
		public void TutorialStart( int tutorialId = 1 ) {
			// チュートリアルを表示開始
			_tutorial = SingletonComponent<ModalService>.Instance.OpenTutorial( tutorialId );
			// チュートリアル終了
			_tutorial.EndEvent += OnEnd;
		}

		/// <summary>
		/// チュートリアル終了処理
		/// </summary>
		void OnEnd() {
			SingletonComponent<ModalService>.Instance.CloseTutorial();
		}

		/// <summary>
		/// 画面をタッチした場合
		/// </summary>
		public void OnClick() {
			if( _tutorial != null ) {
				_tutorial.OnClick();
			}
		}

		/// <summary>
		/// チュートリアルの指定箇所を通過した場合に中断地点を記録
		/// </summary>
		public void OnCheckPoint() {
			if( _tutorial != null ) {
				_tutorial.OnCheckPoint();
			}
		}

	}
}
