/*
 * Runs the login bonus screen. OnViewDidLoad fetches the unread bonus info over RPC, builds the
 * five-day icon grid and today's icon from it, and then Initialized wires the next button and
 * starts loading the title, jewel and character animations. Each press of next advances a
 * three-step sequence counted by m_nextClickCount. The first claims today's reward; the second
 * announces the next one, rolling to a new page of icons when today was the fifth shown day; the
 * third passes the special bonuses and event id to the close callback and removes the view.
 * Presses are ignored until the character movie has rendered once and its face movie has been
 * found.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Uween;

namespace Quavibex
{
	/// <summary>
	/// 御先祝資金解放画面のビュクラス
	/// </summary>
	public class LoginBonusView : ViewBase
	{
		#region Embed.
		/// <summary>
		/// ビューコンテキスト
		/// </summary>
		public class Context : ViewContext
		{
			/// <summary>
			/// ホーム画面に戻るデリゲード
			/// </summary>
			public OnCloseWindow closeWindow = null;
		}

		/// <summary>
		/// ボーナスセット
		/// </summary>
		public class BonusSet
		{
			/// <summary>
			/// 名前
			/// </summary>
			public string name;
			/// <summary>
			/// 個数
			/// </summary>
			public long quantity;
		}

		/// <summary>
		/// 定数クラス
		/// </summary>
		private static class Constants
		{
			/// <summary>
			/// 最大表示アイコン数
			/// </summary>
			public const int MaxShowIcon = 5;

			/// <summary>
			/// フラッシュアニメのフレームレート
			/// </summary>
			public const int FlashFrameRate = 30;

			/// <summary>
			/// 最初のバルーンメッセージ
			/// </summary>
			public const string BalloonMessage1 = "主様！\nご入界ありがとうございます!\n本日の奉納品です！お納め下さい！";

			/// <summary>
			/// 2回目クリック時のバルーンメッセージ
			/// </summary>
			public const string BalloonMessage2 = "今回は\n<color=yellow>{0}</color>\nが奉納されました！";

			/// <summary>
			/// 3回目クリック時のバルーンメッセージ
			/// </summary>
			public const string BalloonMessage3 = "次回は\n<color=yellow>{0}</color>\nが奉納されます！\n明日もご入界をお待ちしております！";
		}

		/// <summary>
		/// ボーナス情報ウインドウを閉じる時のデリゲード
		/// </summary>
		/// <param name="specialBonusList">スペシャルボーナス情報</param>
		/// <param name="eventId">イベントID</param>
		public delegate void OnCloseWindow(List<Models.LoginBonus.SpecialBonus> specialBonusList, string eventId);
		#endregion

		#region Fields

		/// <summary>
		/// 総日数テキスト
		/// </summary>
		[SerializeField]
		private Text totalCountText = null;

		/// <summary>
		/// 連続日数テキスト
		/// </summary>
		[SerializeField]
		private Text seqCountText = null;

		/// <summary>
		/// バルーンテキスト
		/// </summary>
		[SerializeField]
		private Text balloonText = null;
		
		/// <summary>
		/// 本日受け取るテキスト
		/// </summary>
		[SerializeField]
		private Text todayItemText;
		
		/// <summary>
		/// Separate, larger icon for today's reward; its BonusSet supplies the balloon text on the
		/// first press.
		/// </summary>
		[SerializeField]
		private LoginBonusTodayGetIcon getIcon;
		
		/// <summary>
		/// アイコングリッド1
		/// </summary>
		[SerializeField]
		private GameObject bonusIconGrid1 = null;
		
		/// <summary>
		/// アイコングリッド2
		/// </summary>
		[SerializeField]
		private GameObject bonusIconGrid2 = null;

		/// <summary>
		/// ボーナスアイコン雛形
		/// </summary>
		[SerializeField]
		private LoginBonusIcon bonusIconPrefab = null;

		/// <summary>
		/// 寄念ボタン
		/// </summary>
		[SerializeField]
		private Button nextButton = null;

		/// <summary>
		/// タイトルLWFプレイヤー
		/// </summary>
		[SerializeField]
		private UILWFPlayer titleLwf = null;

		/// <summary>
		/// 角君LWFプレイヤー
		/// </summary>
		[SerializeField]
		private UILWFPlayer kaakunLwf = null;

		/// <summary>
		/// Played on the second press only when the claimed day was the last of the five shown.
		/// </summary>
		[SerializeField]
		private LoginBonusJewelsAnime jewelsAnime = null;

		/// <summary>
		/// 角君のムービー
		/// </summary>
		private LWF.Movie m_kaakunEmotion;

		/// <summary>
		/// 角君ロードチェック
		/// </summary>
		private bool m_isKaakunLoad;

		/// <summary>
		/// ログインボーナス情報
		/// </summary>
		private Models.LoginBonus m_loginBonusInfo;

		/// <summary>
		/// The five icons built by CreateBonusInfo, indexed by position 0–4. SetNextDayBonus does
		/// not refill it, so the second-press branch always works on this first page.
		/// </summary>
		private List<LoginBonusIcon> m_iconList;

		/// <summary>
		/// ホームウインドウを閉じるデリゲート
		/// </summary>
		private OnCloseWindow m_onCloseWindow;

		/// <summary>
		/// 「次へ」クリック数
		/// </summary>
		private int m_nextClickCount;

		/// <summary>
		/// 見た目上の受け取ってない番号
		/// </summary>
		private int m_noGetDex;

		#endregion

		#region MonoBehaviour
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="viewLoadEvent">ビューのロード時のイベント</param>
		/// <returns>ローダー</returns>
		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			// The context must be this view's Context; otherwise `as` yields null and reading
			// closeWindow throws.
			this.m_onCloseWindow = (viewLoadEvent.Context as Context).closeWindow;

			// 未読獲得情報取得
			RpcService rpc = SingletonComponent<RpcService>.Instance;
			RpcService.Response responce = rpc.ObtainResponse();
			// Waits for the RPC before anything is built, so the grid and today's text exist
			// before the button is wired.
			yield return rpc.CallWait(Commands.LoginBonus.GetUnreadInfo(), responce);

			// The model and icons are built before Initialized subscribes the button, so
			// OnClickNextButton can rely on m_loginBonusInfo and m_iconList.
			this.OnRpcLoginBonusUnreadInfo(responce.result);

			// 初期化
			this.Initialized();
		}
		#endregion

		#region Method
		/// <summary>
		/// 初期化
		/// </summary>
		private void Initialized()
		{
			// m_isKaakunLoad starts false so presses are ignored until OnLoadKaakunLwfPlayer's
			// render handler sets it.
			this.m_nextClickCount = 0;
			this.m_isKaakunLoad = false;
			this.balloonText.text = Constants.BalloonMessage1;

			this.nextButton.OnClickAsObservable().Subscribe(_ => OnClickNextButton());
			this.titleLwf.Load(null);
			this.jewelsAnime.StartLoad();
			// Its load callback finds the face movie whose frames the first two presses switch.
			this.kaakunLwf.Load(OnLoadKaakunLwfPlayer);
		}

		// 先注入獲得情報取得のレスポンス受信時の処理
		private void OnRpcLoginBonusUnreadInfo(JsonObject result)
		{
			JsonDictionary dictionary = result.dictionary;
			m_loginBonusInfo = new Models.LoginBonus(dictionary);
			this.CreateBonusInfo();
			
		}

		private void CreateBonusInfo()
		{
			this.totalCountText.text = m_loginBonusInfo.totalCount.ToString();
			this.seqCountText.text = m_loginBonusInfo.seqCount.ToString();
			// If no day has state 1, m_noGetDex stays 0 and the first day is treated as today's.
			this.m_noGetDex = 0;

			m_iconList = new List<LoginBonusIcon>();

			// With a null list, no icons, no today's icon and no today text are built.
			if(m_loginBonusInfo.legularBonusList != null)
			{
				// Always builds five icons, so the list must hold at least five entries.
				for(int i = 0; i < Constants.MaxShowIcon; i++)
				{
					LoginBonusIcon bonusIcon = Instantiate(this.bonusIconPrefab);

					// Positions 0, 1 and 2 go into the first grid and positions 3 and 4 into the
					// second.
					if(i < 3)
					{
						bonusIcon.transform.SetParent(this.bonusIconGrid1.transform, false);
					}
					else
					{
						bonusIcon.transform.SetParent(this.bonusIconGrid2.transform, false);
					}
					bonusIcon.SetupInfo(m_loginBonusInfo.legularBonusList[i]);
					m_iconList.Add(bonusIcon);

					// The last state-1 entry wins. For example, states [2, 2, 1, 0, 0] give
					// m_noGetDex 2.
					if(m_loginBonusInfo.legularBonusList[i].state == 1)
					{
						this.m_noGetDex = i;
					}
				}

				// Today's icon is built from the same entry that the grid marks as unclaimed.
				getIcon.SetupInfo(m_loginBonusInfo.legularBonusList[m_noGetDex]);
				getIcon.StartLoad();
				BonusSet bonusSet = GetBonusSet(m_loginBonusInfo.legularBonusList[m_noGetDex]);
				todayItemText.text = bonusSet.name;
				// The suffix appears only for a positive count. For example, money 300 gives the
				// currency name followed by "×300", while a recipe shows its name alone.
				if(0 < bonusSet.quantity)
				{
					todayItemText.text += "×" + bonusSet.quantity.ToString();
				}
			}
		}

		/// <summary>
		/// Replaces the grid with the five days after today and fades them in. It runs 0.8 seconds
		/// after the second press when today was the fifth shown day.
		/// </summary>
		private void SetNextDayBonus()
		{
			// Unity's Destroy takes effect at the end of the frame, so the old children are
			// removed after the new icons have been parented.
			foreach(Transform transform in bonusIconGrid1.transform)
			{
				Destroy(transform.gameObject);
			}
			foreach(Transform transform in bonusIconGrid2.transform)
			{
				Destroy(transform.gameObject);
			}
			if(m_loginBonusInfo.legularBonusList != null)
			{
				int j = 0;
				// With m_noGetDex 4 this reads entries 5 to 9, so the list must hold at least ten
				// entries. j is the position 0–4 on the new page and decides which grid each icon
				// goes into.
				for(int i = m_noGetDex + 1; i < m_noGetDex + 1 + Constants.MaxShowIcon; i++)
				{
					LoginBonusIcon bonusIcon = Instantiate(this.bonusIconPrefab);

					if(j < 3)
					{
						bonusIcon.transform.SetParent(this.bonusIconGrid1.transform, false);
					}
					else
					{
						bonusIcon.transform.SetParent(this.bonusIconGrid2.transform, false);
					}
					bonusIcon.SetupInfo(m_loginBonusInfo.legularBonusList[i]);
					
					// GetGameObject also hides each icon's stamp; the icon and label are then
					// tweened to alpha 1 over about 0.57 seconds.
					foreach(GameObject go in bonusIcon.GetGameObject())
					{
						TweenA.Add(go, 0.56666666f, 1f);
					}

					// The first icon of the new page is the next day to claim, so it gets the
					// highlight.
					if(j == 0)
					{
						bonusIcon.PlayNextGetAnime();
					}
					j++;
				}
			}
		}

		/// <summary>
		/// Uses the same priority order as the icons' SetupInfo, so the text matches the icon
		/// shown. With no match, name is null and quantity is 0.
		/// </summary>
		private BonusSet GetBonusSet(Models.LoginBonus.Bonus bonusInfo)
		{
			BonusSet bonusSet = new BonusSet();
			if(bonusInfo.money != 0)
			{
				bonusSet.name = "界貨";
				bonusSet.quantity = bonusInfo.money;
			}
			else if(bonusInfo.magic != 0)
			{
				bonusSet.name = "御統珠";
				bonusSet.quantity = bonusInfo.magic;
			}
			else if(bonusInfo.battleCoin != 0)
			{
				bonusSet.name = "戦貨";
				bonusSet.quantity = bonusInfo.battleCoin;
			}
			else if(bonusInfo.recipe != null)
			{
				bonusSet.name = bonusInfo.recipe.equipmentName;
				bonusSet.quantity = 0;
			}
			else if(bonusInfo.quantity != 0)
			{
				bonusSet.name = bonusInfo.item.itemName;
				bonusSet.quantity = bonusInfo.quantity;
			}
			else if(bonusInfo.card != null)
			{
				bonusSet.name = bonusInfo.card.cardName;
				bonusSet.quantity = 0;
			}
			return bonusSet;
		}
		
		// 角君のLWFプレイヤークラスのロード完了時処理
		private void OnLoadKaakunLwfPlayer(LWF.Movie movieObj)
		{
			// Child movies are searched only after the first render, and the handler removes
			// itself so it runs once. The face movie is nested inside the head movie.
			this.kaakunLwf.CurrentMovie.lwf._root.AddEventHandler("render", (LWF.Movie movie) =>
			{
				movie.lwf._root.ClearEventHandler("render");
				var _backMovie = movie.lwf.SearchMovieInstance("head");
				this.m_kaakunEmotion = _backMovie.lwf.SearchMovieInstance("face");
				this.m_isKaakunLoad = true;
			});
		}

		private void OnClickNextButton()
		{
			if(!this.m_isKaakunLoad)
			{
				return;
			}

			this.m_nextClickCount++;

			// On the first press the character turns happy, the balloon names today's reward, and
			// both the grid icon and today's icon play their get animations.
			if(this.m_nextClickCount == 1)
			{
				this.m_kaakunEmotion.GotoAndStop("happy");
				string itemName = getIcon.GetBonusSet().name;
				if(0 < getIcon.GetBonusSet().quantity)
				{
					itemName += "×" + getIcon.GetBonusSet().quantity.ToString();
				}
				this.balloonText.text = string.Format(Constants.BalloonMessage2, itemName);
				m_iconList[this.m_noGetDex].PlayStampAnime();
				this.getIcon.PlayAnime();
			}
			else if(this.m_nextClickCount == 2)
			{
				// On the second press the character returns to normal and the balloon names the
				// reward of the day after today.
				this.m_kaakunEmotion.GotoAndStop("normal");

				// Reads entry m_noGetDex + 1. When today is the fifth shown day (index 4), this is
				// the sixth entry, the first day of the next page.
				BonusSet bonusSet = GetBonusSet(m_loginBonusInfo.legularBonusList[m_noGetDex + 1]);
				string itemName = bonusSet.name;
				if(0 < bonusSet.quantity)
				{
					itemName += "×" + bonusSet.quantity.ToString();
				}
				this.balloonText.text = string.Format(Constants.BalloonMessage3,itemName);
				// True only when today is the fifth shown icon. All five icons fade to alpha 0
				// over about 0.57 seconds, and after 0.8 seconds SetNextDayBonus builds the next
				// page.
				if(this.m_noGetDex + 1 == Constants.MaxShowIcon)
				{
					jewelsAnime.PlayAnime();
					foreach(LoginBonusIcon loginBonusIcon in m_iconList)
					{
						foreach(GameObject go in loginBonusIcon.GetGameObject())
						{
							TweenA.Add(go, 0.56666666f, 0f);
						}
					}
					TweenNull.Add(gameObject, 0.8f).Then(SetNextDayBonus);
				}
				else
				{
					// Otherwise the following icon on the current page is highlighted as the next
					// day.
					m_iconList[this.m_noGetDex + 1].PlayNextGetAnime();
				}
			}
			else if(this.m_nextClickCount == 3)
			{
				// The close callback is optional; the view is removed whether or not it is set.
				if(null != this.m_onCloseWindow)
				{
					this.m_onCloseWindow(m_loginBonusInfo.specialBonusList, m_loginBonusInfo.eventId);
				}
				this.RemoveSelf();
			}
		}
		#endregion
	}
}
