using UnityEngine;

namespace Quavibex
{
	/// <summary>
	/// 印の獲得アニメロードを含んだ
	/// </summary>
	public class LoginBonusNextGetAnime : MonoBehaviour
	{
		#region Fields

		/// <summary>
		/// LWFプレイヤー
		/// </summary>
		[SerializeField]
		private UILWFPlayer lwf = null;

		#endregion

		#region Method
		/// <summary>
		///マフロード
		/// </summary>
		public void StartLoad()
		{
			this.lwf.Load(OnLoadHomeButtonLwfPlayer);
		}

		/// <summary>
		/// アニメを開始する
		/// </summary>
		public void PlayAnime()
		{
			// The load callback hid the object, so it must be reactivated before playing.
			this.lwf.gameObject.SetActive(true);
			this.lwf.Play();
		}

		/// <summary>
		/// ホームボタンのLWFプレイヤークラスのロード完了時処理
		/// </summary>
		/// <param name="movieObj">Movieオブジェクト</param>
		private void OnLoadHomeButtonLwfPlayer(LWF.Movie movieObj)
		{
			// Stopped and hidden on load so the animation stays invisible until PlayAnime.
			this.lwf.Stop();
			this.lwf.gameObject.SetActive(false);
		}
		#endregion
	}

}
