/*
 * Drives one building button on a house screen: it plays the building's LWF animation, shows its
 * level and a renovation or mission countdown, and reports clicks and the end of a countdown
 * through two events. Setup (first time) or UpdateBuilding (later refreshes) reads the server
 * state and the remaining seconds into the state, endTime and restTime fields. The caller then
 * runs the countdown by calling UpdateTime with the current time, or ends it at once with
 * CompleteTime. Hover frames and completion animations run only after the LWF's first render has
 * set isRoad, and hover is ignored while isAnimation is set.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using UniRx;

using Quavibex.Models;

namespace Quavibex
{

public class BuildingHouseButton : MonoBehaviour, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
{
	/// <summary>
	/// Values for the state field. The server's state string is read as 0 for normal, 1 for
	/// renovation and 2 for a mission count. The switch statements map server 2 onto
	/// BuildintStateOniwaban or BuildintStateOniwabanEnd, so BuildintStateRenovationEnd is set only
	/// from server state 1.
	/// </summary>
	private static class Constants
	{
		public const int BuildintStateNormal			= 0;
		public const int BuildintStateRenovation		= 1;
		public const int BuildintStateRenovationEnd		= 2;
		public const int BuildintStateOniwaban			= 3;
		public const int BuildintStateOniwabanEnd		= 4;


		//ー数字が小さい程アニメーションが早くなる
		public const int WaitFrameStart					= 95;
		/// <summary>
		/// Frame numbers at which UpdateAnimation stops tracking the start and end animations and
		/// releases the hover lock.
		/// </summary>
		public const int WaitFrameEnd					= 168;
	}


	[SerializeField]
	private Button					buildingButton;

	[SerializeField]
	private Text					restTimeText;

	[SerializeField]
	private UILWFPlayer				informationLwf;

	[SerializeField]
	private Text					levelText;

	[SerializeField]
	private HouseLwf				lwfPlayer;


	//---------------
	//Prvate

	private bool						isEnd;				// 修理が終了したか

	private string						stateStr;			// LWFによって違って来る表示

	private bool						isRoad;				// データの読み込みが完了したか

	private bool						isAnimation;		// アニメーション中か

	private int							state;				// 状態　0:通常 1:改装中 2: 改装完了

	private bool						isOverButton;		// マウスが乗っているか

	/// <summary>
	/// Frame number that UpdateAnimation waits for; it is set to WaitFrameStart or WaitFrameEnd
	/// just before the matching animation is played.
	/// </summary>
	private int							waitFrame;

	/// <summary>
	/// Season value passed as a string to HouseLwf.ChangeAnimation; it defaults to 1.
	/// </summary>
	private long						seasonsType;

	private System.DateTime				endTime;			// 改装修理完了時間

	private System.DateTime				startTime;			// カウント始めた時間

	/// <summary>
	/// Remaining seconds of the current countdown; UpdateTime lowers it and formats it into
	/// restTimeText.
	/// </summary>
	private double						restTime;			//登録分

	private FacilityBuilding			buildingData;		// Data

	public event Action<FacilityBuilding> onClickEvent;
	/// <summary>
	/// Raised by CompProcess only when UpdateTime sees the count reach zero. When Setup or
	/// UpdateBuilding find a count that is already over, they call CompCountDown directly and do
	/// not raise this event.
	/// </summary>
	public event Action<FacilityBuilding> onCountEndEvent;

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		restTime						= 0.0;

		isAnimation						= false;

		isRoad							= false;

		// Starting at true makes UpdateTime and CompleteTime do nothing until Setup finds a
		// running countdown.
		isEnd							= true;

		stateStr						= string.Empty;

		buildingButton.OnClickAsObservable().Subscribe(
			_=>
			{
				OnClick();
			}
		);
	}

	/// <summary>
	/// 初期設定
	/// </summary>
	public void Setup(FacilityBuilding buildingData, DateTime startTime, long seasonsType = 1)
	{
		this.startTime					= startTime;
		this.seasonsType				= seasonsType;
		this.buildingData				= buildingData;

		if(this.buildingData == null)
		{
			gameObject.SetActive(false);

			return;
		}

		// The LWF loads asynchronously. OnLoadLwfPlayer applies the frame for whatever state is
		// set below once the LWF has rendered.
		lwfPlayer.ChangeAnimation( this.buildingData.buildingId,
								   this.seasonsType.ToString( ),
								   OnLoadLwfPlayer );

		// Only these three building ids have levels and countdowns. A pavilion only toggles the
		// information LWF, and any other id just loads its animation.
		if(this.buildingData.buildingId == "garden" ||
			buildingData.buildingId == "strategy" ||
			buildingData.buildingId == "smithy")
		{
			if(this.buildingData.current == null)
			{
				return;
			}

			var displayLevel			= this.buildingData.current.level.ToString( );

			// endTime is startTime plus the remaining seconds; for example, a start of 12:00:00
			// with restTime "90" gives 12:01:30. If there is no restTime, endTime keeps its
			// previous value.
			if(this.buildingData.current.restTime != null)
			{
				restTime				= double.Parse(this.buildingData.current.restTime);
				endTime					= this.startTime.AddSeconds( restTime );
			}

			//---
			if(buildingData.current.state != null)
			{
				// The state string must parse as an integer. A value not listed here leaves state
				// and the text objects as they were, but the level text is still written.
				switch(int.Parse(buildingData.current.state))
				{
					case (int)Constants.BuildintStateRenovation:
					{
						var over			= true;

						// A count that is missing or not above zero is treated as already over.
						// restTime must be a whole-number string for this check.
						if(buildingData.current.restTime != null &&
						   int.Parse(buildingData.current.restTime) > 0)
						{
							over				= false;
						}

						if(!over)
						{
							state				= (int)Constants.BuildintStateRenovation;
							isEnd				= false;

							restTimeText.gameObject.SetActive(true);
							informationLwf.gameObject.SetActive(false);

							// During a renovation, and after it ends until the server reports
							// state 0, the shown level is one below the stored level; for example,
							// a stored 5 shows "4".
							displayLevel		= (buildingData.current.level- 1).ToString();
						}
						else
						{
							state				= (int)Constants.BuildintStateRenovationEnd;
							stateStr			= "<color=yellow>改装完了!</color>";

							isEnd				= true;

							restTimeText.gameObject.SetActive(true);
							// state is already RenovationEnd at this point, so CompCountDown shows
							// the completion label and the information LWF but plays no start
							// animation.
							CompCountDown();

							displayLevel		= (buildingData.current.level- 1).ToString();
						}
						break;
					}
					// Server state 2 is the mission count. It uses the Oniwaban states, which
					// share the normal frames in SetLwfState.
					case 2:
					{
						var over			= true;

						if(buildingData.current.restTime != null &&
						   int.Parse(buildingData.current.restTime) > 0)
						{
							over				= false;
						}

						if(!over)
						{
							state				= (int)Constants.BuildintStateOniwaban;
							isEnd				= false;

							restTimeText.gameObject.SetActive(true);
							informationLwf.gameObject.SetActive(false);
						}
						else
						{
							state				= (int)Constants.BuildintStateOniwabanEnd;
							stateStr			= "<color=yellow>任務完了!</color>";
							isEnd				= true;

							restTimeText.gameObject.SetActive(true);
							CompCountDown();
						}
						break;
					}
					case (int)Constants.BuildintStateNormal:
					{
						state				= (int)Constants.BuildintStateNormal;
						isEnd				= true;

						restTimeText.gameObject.SetActive(false);
						informationLwf.gameObject.SetActive(false);

						break;
					}
				}
			}

			levelText.text				= displayLevel;
		}
		else if(this.buildingData.buildingId == "pavilion")
		{
			// The information LWF is shown and loaded only when the pavilion's room is completed.
			var sw					= false;
			
			if(this.buildingData.pavilionData != null &&
			   this.buildingData.pavilionData.roomCompleted)
			{
				sw						= true;
			}

			informationLwf.gameObject.SetActive(sw);

			if(sw)
			{//情報場をロード開始
				informationLwf.Load();
			}
		}
	}

	//データのアップデート
	public void UpdateBuilding(FacilityBuilding buildingData, DateTime startTime)
	{
		// Refreshes from new server data without reloading the LWF, unlike Setup; seasonsType
		// keeps its value.
		this.startTime					= startTime;
		this.buildingData				= buildingData;

		if(this.buildingData == null)
		{
			gameObject.SetActive(false);

			return;
		}

		if(this.buildingData.buildingId == "garden" ||
			this.buildingData.buildingId == "strategy" ||
			this.buildingData.buildingId == "smithy")
		{
			if(this.buildingData.current == null)
			{
				return;
			}

			if(this.buildingData.current.restTime != null)
			{
				restTime				= double.Parse(this.buildingData.current.restTime);
				endTime					= this.startTime.AddSeconds( restTime );
			}

			var displayLevel			= this.buildingData.current.level.ToString( );

			//---
			if(this.buildingData.current.state != null)
			{
				switch(int.Parse(this.buildingData.current.state))
				{
					case (int)Constants.BuildintStateRenovation:
					{
						var over				= true;

						if(this.buildingData.current.restTime != null &&
						   int.Parse(this.buildingData.current.restTime) > 0)
						{
							over				= false;
						}

						if(!over)
						{
							state				= (int)Constants.BuildintStateRenovation;
							stateStr			= string.Empty;
							isEnd				= false;

							restTimeText.gameObject.SetActive(true);
							informationLwf.gameObject.SetActive(false);

							displayLevel		= (this.buildingData.current.level- 1).ToString( );
						}
						else
						{
							// This branch leaves state unchanged. If state was Renovation,
							// CompCountDown moves it to RenovationEnd and plays the start
							// animation once the LWF is loaded.
							stateStr			= "<color=yellow>改装完了!</color>";
							isEnd				= true;

							restTimeText.gameObject.SetActive(true);
							CompCountDown();

							displayLevel		= (this.buildingData.current.level- 1).ToString( );
						}
						break;
					}
					case 2:
					{
						var over			= true;

						if(this.buildingData.current.restTime != null &&
						   int.Parse(this.buildingData.current.restTime) > 0)
						{
							over				= false;
						}

						if(!over)
						{
							state				= (int)Constants.BuildintStateOniwaban;
							isEnd				= false;

							restTimeText.gameObject.SetActive(true);
							informationLwf.gameObject.SetActive(false);
						}
						else
						{
							state				= (int)Constants.BuildintStateOniwabanEnd;
							stateStr			= "<color=yellow>任務完了!</color>";
							isEnd				= true;

							restTimeText.gameObject.SetActive(true);
							CompCountDown();
						}
						break;
					}
					case (int)Constants.BuildintStateNormal:
					{
						isEnd				= true;

						restTimeText.gameObject.SetActive(false);
						informationLwf.gameObject.SetActive(false);

						// The end animation plays only for a building that was showing the
						// completed-renovation frame when the server returns it to normal. Hover
						// stays locked until frame WaitFrameEnd.
						if(state == (int)Constants.BuildintStateRenovationEnd)
						{
							state				= (int)Constants.BuildintStateNormal;

							if(isRoad)
							{
								lwfPlayer.LwfPlayer.GotoAndPlay("end_animation");

								isAnimation			= true;

								waitFrame			= Constants.WaitFrameEnd;

								lwfPlayer.LwfPlayer.CurrentMovie.AddEventHandler("enterFrame", UpdateAnimation);
							}
						}
						else
						{
							state				= (int)Constants.BuildintStateNormal;
						}

						break;
					}
				}
			}

			levelText.text				= displayLevel;
		}
		else if(this.buildingData.buildingId == "pavilion")
		{
			var sw					= false;

			if(this.buildingData.pavilionData != null &&
			   this.buildingData.pavilionData.roomCompleted)
			{
				sw						= true;
			}

			informationLwf.gameObject.SetActive(sw);

			if(sw)
			{//情報場をロード開始
				informationLwf.Load();
			}
		}
	}

	//---

	/// <summary>
	/// LWF設定をState毎に変更
	/// </summary>
	void SetLwfState()
	{
		// Picks the resting frame for the current state and is called from OnLoadLwfPlayer after
		// the first render. Both mission states share "normal".
		switch(state)
		{
			case (int)Constants.BuildintStateNormal:
			{
				lwfPlayer.LwfPlayer.GotoAndStop("normal");
				break;
			}
			case (int)Constants.BuildintStateOniwaban:
			{
				lwfPlayer.LwfPlayer.GotoAndStop("normal");
				break;
			}
			case (int)Constants.BuildintStateOniwabanEnd:
			{
				lwfPlayer.LwfPlayer.GotoAndStop("normal");
				break;
			}
			case (int)Constants.BuildintStateRenovation:
			{
				lwfPlayer.LwfPlayer.GotoAndStop("start");
				break;
			}
			case (int)Constants.BuildintStateRenovationEnd:
			{
				lwfPlayer.LwfPlayer.GotoAndStop("end");
				break;
			}
		}
	}

	/// <summary>
	/// 改装修理完了時間を取得
	/// </summary>
	public DateTime GetRestTime()
	{
		// Returns the absolute end time, not the remaining seconds. UpdateTime moves this value
		// whenever it re-anchors the count.
		return endTime;
	}

	//----

	/// <summary>
	/// ボタンをクリック
	/// </summary>
	private void OnClick()
	{
		if(onClickEvent == null)
		{
			return;
		}

		onClickEvent.Invoke(buildingData);
	}

	//カウントを終了
	public void CompleteTime()
	{
		// Does nothing once the count has ended. Otherwise, zeroing restTime and passing endTime
		// makes UpdateTime take its finishing branch immediately.
		if(isEnd)
		{
			return;
		}

		restTime					= 0;

		UpdateTime( endTime );
	}

	/// <summary>
	/// タイムを更新
	/// </summary>
	public bool UpdateTime(DateTime nowTime)
	{
		// Returns true when no count is running, so a caller polling every button sees finished
		// buttons as done.
		if(isEnd)
		{
			return true;
		}

		var result					= false;

		var sbTime					= endTime - nowTime;


		// If the clock went backwards, or now is more than one second away from endTime, the count
		// drops by one second and is re-anchored at nowTime. Only within one second of the end
		// does it follow the real difference. For example, restTime 10 with endTime 10 s ahead
		// becomes 9, with endTime = now + 9. So each call counts down one second, however much
		// time has passed.
		if(startTime > nowTime || (int)Math.Abs(sbTime.TotalSeconds) > 1)
		{
			restTime--;
			startTime				= nowTime;
			endTime					= this.startTime.AddSeconds( restTime );
		}
		else
		{
			restTime				= sbTime.TotalSeconds;
		}

		//---
		if(restTime > 0)
		{
			result					= false;

			// For example, restTime 3725 gives hour 1, minutes 2 and seconds 5, shown as
			// "01:02:05" after stateStr. Hours are not capped at 24.
			var second				= (int)(restTime % 60);
			var mine				= (int)(restTime / 60) % 60;
			var hour				= (int)(restTime / 3600);

			var message				= hour.ToString("00") + ":" + mine.ToString( "00" ) + ":" + second.ToString( "00" );

			restTimeText.text		= string.Format("{0} {1}", stateStr, message);
		}
		else
		{
			// At zero, the server data's restTime is also set to "0", so a later Setup or
			// UpdateBuilding with the same object treats the count as over. The completion display
			// then runs before listeners are told.
			result					= true;
			restTime				= 0;

			if(int.Parse(buildingData.current.state) == (int)Constants.BuildintStateRenovation)
			{
				buildingData.current.restTime			= "0";
				stateStr				= "<color=yellow>改装完了!</color>";
			}
			else if(int.Parse(buildingData.current.state) == 2)
			{
				buildingData.current.restTime			= "0";
				stateStr				= "<color=yellow>任務完了!</color>";
			}

			CompCountDown();
			CompProcess();
		}

		return result;
	}

	/// <summary>
	/// カウントダウン終了
	/// </summary>
	public void CompCountDown()
	{
		// Marks the count as ended so UpdateTime and CompleteTime stop. It also shows and reloads
		// the information LWF for every building type.
		isEnd						= true;
		restTimeText.text			= stateStr;

		informationLwf.gameObject.SetActive(true);
		informationLwf.Load();

		//改装中なら改装完了状態へ
		if(state == (int)Constants.BuildintStateRenovation)
		{
			state						= (int)Constants.BuildintStateRenovationEnd;

			// If the LWF has not rendered yet, state still moves to RenovationEnd but no animation
			// plays. SetLwfState later shows the "end" frame instead.
			if(isRoad)
			{
				lwfPlayer.LwfPlayer.GotoAndPlay("start_animation");

				isAnimation					= true;

				// isAnimation blocks hover frames until UpdateAnimation sees this frame number.
				waitFrame					= Constants.WaitFrameStart;

				lwfPlayer.LwfPlayer.CurrentMovie.AddEventHandler("enterFrame", UpdateAnimation);
			}
		}
	}

	/// <summary>
	/// 終了したらアニメーションのハンドラを削除
	/// </summary>
	private void UpdateAnimation(LWF.Movie movie)
	{
		// Runs on each enterFrame of the movie. Clearing the handlers ends the tracking and
		// re-enables hover handling.
		if(movie.currentFrame >= waitFrame)
		{
			lwfPlayer.LwfPlayer.CurrentMovie.ClearEventHandler("enterFrame");

			isAnimation						= false;
		}
	}

	/// <summary>
	/// 建物マウスの上　変更　LWF
	/// </summary>
	public void MouseOnChange()
	{
		// Uses SetLwfState's frame names with an "_on" suffix; a state not listed here leaves the
		// frame unchanged.
		switch(state)
		{
			case (int)Constants.BuildintStateNormal:
			{
				lwfPlayer.LwfPlayer.GotoAndStop("normal_on");
				break;
			}
			case (int)Constants.BuildintStateOniwaban:
			{
				lwfPlayer.LwfPlayer.GotoAndStop("normal_on");
				break;
			}
			case (int)Constants.BuildintStateOniwabanEnd:
			{
				lwfPlayer.LwfPlayer.GotoAndStop("normal_on");
				break;
			}
			case (int)Constants.BuildintStateRenovation:
			{
				lwfPlayer.LwfPlayer.GotoAndStop("start_on");
				break;
			}
			case (int)Constants.BuildintStateRenovationEnd:
			{
				lwfPlayer.LwfPlayer.GotoAndStop("end_on");
				break;
			}
		}
	}

	/// <summary>
	/// 建物マウスの上　変更　LWF
	/// </summary>
	public void MouseOffChange()
	{
		switch(state)
		{
			case (int)Constants.BuildintStateNormal:
			{
				lwfPlayer.LwfPlayer.GotoAndStop("normal");
				break;
			}
			case (int)Constants.BuildintStateOniwaban:
			{
				lwfPlayer.LwfPlayer.GotoAndStop("normal");
				break;
			}
			case (int)Constants.BuildintStateOniwabanEnd:
			{
				lwfPlayer.LwfPlayer.GotoAndStop("normal");
				break;
			}
			case (int)Constants.BuildintStateRenovation:
			{
				lwfPlayer.LwfPlayer.GotoAndStop("start");
				break;
			}
			case (int)Constants.BuildintStateRenovationEnd:
			{
				lwfPlayer.LwfPlayer.GotoAndStop("end");
				break;
			}
		}
	}

	/// <summary>
	/// 終了したよと投げる
	/// HouseWindowに伝達
	/// </summary>
	private void CompProcess()
	{
		if(onCountEndEvent == null)
		{
			return;
		}

		onCountEndEvent.Invoke(buildingData);
	}

	//------
	//

	public void OnPointerEnter( PointerEventData eventData )
	{
		// Hover is ignored before load, during animations and on a repeated enter. isOverButton
		// keeps enter and exit paired, so each exit restores the frame that the matching enter
		// replaced.
		if(!isRoad)
		{
			return;
		}

		if(isAnimation)
		{
			return;
		}

		if(isOverButton)
		{
			return;
		}

		isOverButton				= true;

		MouseOnChange();
	}

	public void OnPointerExit( PointerEventData eventData )
	{
		if(!isRoad)
		{
			return;
		}

		if(isAnimation)
		{
			return;
		}

		if(!isOverButton)
		{
			return;
		}

		isOverButton				= false;

		MouseOffChange();
	}

	//------
	//Private

	//LWFload.
	private void OnLoadLwfPlayer(LWF.Movie movieObj)
	{
		// The handler removes itself on the first render, so the set-up below runs once per load;
		// only after that is the player marked as loaded.
		lwfPlayer.LwfPlayer.CurrentMovie.lwf._root.AddEventHandler( "render",
		(movie) =>
		{
			movie.lwf._root.ClearEventHandler( "render" );

			//---
			lwfPlayer.LwfPlayer.SetRayCast(false);

			//---
			isRoad						= true;

			//---
			if(buildingData.buildingId == "garden" ||
				buildingData.buildingId == "strategy" ||
				buildingData.buildingId == "smithy")
			{
				SetLwfState();
			}

		});
	}


}
}
