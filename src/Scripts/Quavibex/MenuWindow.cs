/*
 * Hosts the three quest tabs (main, daily and event) under one parent object. Setup waits for one
 * RPC that returns all three quest lists plus badge data, picks the tab from the save data or an
 * outside destination, marks the tab buttons, builds that tab's window and loads at most one
 * badge. Each child window's map and formation events are passed outward, with map events tagged
 * by the current tab index. Switching tabs destroys the old child window and builds the new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;

using Quavibex.Models;
using Quavibex.Commands;

using ServerSelect = Quavibex.QuestView.ServerSelect;

namespace Quavibex {
	public class MenuWindow : MonoBehaviour {
		
		public static class Constants {
			/// <summary>
			/// These values are the indices into tabList and also the tab ids saved under
			/// "SelectKeyQuestTab".
			/// </summary>
			public const int TabType1 = 0;
			public const int TabType2 = 1;
			public const int TabType3 = 2;
		}
		
		[SerializeField]
		private MainWindow mainPrefab;	// シナリオ読み込みプレハブ
		
		[SerializeField]
		private WeekWindow weekPrefab;	// 週間読み込みプレハブ
		
		[SerializeField]
		private FestivalWindow festivalPrefab;	// フェスティバル読み込みプレハブ
		
		[SerializeField]
		private QuestTabButton TabButton1;	// タブボタン
		
		[SerializeField]
		private QuestTabButton TabButton2;
		
		[SerializeField]
		private QuestTabButton TabButton3;

        // 一番下のMoviePlayerオブジェクト.バッジを出したい箇所ににつける
        [SerializeField]
        private UILWFPlayer tabButton1Badge;

        [SerializeField]
        private UILWFPlayer tabButton2Badge;

        [SerializeField]
        private UILWFPlayer tabButton3Badge;

		[SerializeField]
		private GameObject parentObject;	// 生成オブジェクトの親オブジェクト
		
		[SerializeField]
		private UILWFPlayer sakuraLwfPlayer;
		
		//--------------------

		private QuestInfo questInfo;	// クエスト情報(メイン)
		private WeekInfo weekInfo;		// クエスト情報(週間)
		private FestivalInfo festivalInfo;		// クエスト情報(フェスティバル)
		
		/// <summary>
		/// Read from "quest_badge" in the response. Values 1 to 3 choose which tab's badge loads;
		/// 0, the default, loads none.
		/// </summary>
		private int badgeQuestType;		// バッジを管理するタイプ
		
		private QuestTabButton[] tabList;	// タブボタン群
		
		private int selectTabType;	// 選択されたタブタイプ
		
		private bool isTutorial;
		
		/// <summary>
		/// Records whether a map event has gone out during the current tab switch.
		/// </summary>
		private bool isBackGround;

		#region delegate
		
		// クエストフォーメーション選択ボタンを押した時のイベント
		public event System.Action<QuestStage> onClickFormationSelectEvent;
		// マップ背景に動画再生or静止を指示するイベント
		public event System.Action<bool/*changeFlag*/, int/*tabType*/, QuestStage/*questInfo*/> changeMapEvent;
		
		#endregion

		#region ライフサイクル
		
		// コンポーネント登録時に呼ばれる
		private void Awake() {
			
			isTutorial = false;
			// -1 matches no tab, so the first SetWindow never hits its early return.
			selectTabType = -1;
			
			tabList = new QuestTabButton[]{
				TabButton1, TabButton2, TabButton3
			};
			
			// All three tabs share one handler and identify themselves by the tab index they pass.
			TabButton1.onClickEvent += OnClickTabButton;
			TabButton2.onClickEvent += OnClickTabButton;
			TabButton3.onClickEvent += OnClickTabButton;
			
			// イベントクエストの開放条件を満たしているか
			var userStatus = SingletonComponent<UserService>.Instance.status;
			// The event tab is hidden unless the user status allows event quests, but its button
			// stays wired and in tabList.
			if( ! userStatus.isEventQuest ) {
				TabButton3.gameObject.SetActive(false);
			}else {
				TabButton3.gameObject.SetActive(true);
			}
		}
		
		/// <summary>
		/// Must run as a coroutine: questInfo, weekInfo and festivalInfo stay unset until the
		/// request below completes.
		/// </summary>
		public IEnumerator Setup(QuestView.SelectMemory memory = null) {
			
			yield return StartCoroutine( CallRequest(eRequestType.GetQuests) );
			
			if( SingletonComponent<TutorialService>.Instance.already ) {
				isTutorial = true;
			} else {
				SingletonComponent<UserService>.Instance.status.tutorialIds.ForEach(a => {
					if ( a.tutorialId == 2 ) {
						// Unlike MainWindow, only the flag is set here; no tutorial is started.
						isTutorial = true;
					}
				});
			}
			
			int selectType = 0;
			if( isTutorial == false ) {
				// The saved value is cast to int. During the tutorial selectType stays 0, which is
				// the main tab.
				selectType = (int)SingletonComponent<SaveDataService>.Instance.GetValue("SelectKeyQuestTab");
				
				// 仮の目的地が決められていたら
				if( memory != null && memory.tabId > -1 ) {
					// A tabId of -1 or lower means no tab destination, so the saved tab is kept.
					selectType = memory.tabId;
					SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestTab", memory.tabId);
				}
			}
			
			// Example: with selectType 1, tabs 0 and 2 are set up unselected and tab 1 selected.
			for(int i=0; i<tabList.Length; ++i) {
				if( i == selectType ) {
					tabList[i].Setup(i, true);
				}else {
					tabList[i].Setup(i, false);
				}
			}
			
			SetWindow(selectType, memory);

            // Badges load only after the window is built, using badgeQuestType from the response.
            switch (badgeQuestType)
            {
                case 1:
                    tabButton1Badge.Load(OnLoadBadge1LwfPlayer);
                    break;
                case 2:
                    tabButton2Badge.Load(OnLoadBadge2LwfPlayer);
                    break;
                case 3:
                    tabButton3Badge.Load(OnLoadBadge3LwfPlayer);
                    break;
            }
        }
		
		#endregion

		#region 画面生成
		
		// ※typeはインデックス指定
		private void SetWindow(int tabType, QuestView.SelectMemory selectMemory = null) {

			// Reselecting the current tab does nothing: no rebuild happens and any memory passed
			// in is ignored.
			if( selectTabType == tabType ) return;
			
			//背景が再生された時1度だけ再生を行う
			isBackGround = false;
			
			selectTabType = tabType;
			destroyWindow();
			
			switch( tabType ) {
			case Constants.TabType1:
				CreateMainQuestTab(selectMemory);
				break;

			case Constants.TabType2:
				CreateDailyQuestTab(selectMemory);
				break;
				
			case Constants.TabType3:
				CreateEventQuestTab(selectMemory);
				break;
			}
			
			//タブ切り替えで回避
			//背景移動の所に移動しているのなら画面を変えて再生側を変える
			if( ! isBackGround && changeMapEvent != null) {
				changeMapEvent(false, selectTabType, null);
				isBackGround = true;
			}
		}
		
		// メインクエスト画面
		private void CreateMainQuestTab( QuestView.SelectMemory memory = null ) {
			
			MainWindow windowObj = Instantiate(mainPrefab);
			windowObj.transform.SetParent(parentObject.transform,false);
			// Events are subscribed before Setup because MainWindow.Setup may raise changeMapEvent
			// while restoring a stage.
			windowObj.onClickFormationSelectEvent += OnClickFormationSelectButton;
			windowObj.changeMapEvent += ChangeMapEvent;
			windowObj.Setup(questInfo, memory);
		}
		
		// デイリークエスト画面
		private void CreateDailyQuestTab( QuestView.SelectMemory memory = null) {
			
			WeekWindow windowObj = Instantiate(weekPrefab);
			windowObj.transform.SetParent(parentObject.transform,false);
			windowObj.changeMapEvent += ChangeMapEvent;
			windowObj.onClickFormationSelectEvent += OnClickFormationSelectButton;
			windowObj.Setup(weekInfo, memory);
		}
		
		// イベントクエスト画面
		private void CreateEventQuestTab( QuestView.SelectMemory memory = null) {
			
			FestivalWindow windowObj = Instantiate(festivalPrefab);
			windowObj.transform.SetParent(parentObject.transform,false);
			windowObj.changeMapEvent += ChangeMapEvent;
			windowObj.onClickFormationSelectEvent += OnClickFormationSelectButton;
			windowObj.Setup(festivalInfo, memory);
		}
		#endregion
		
		#region 画面イベント
		
		// 画面のChild要素を破壊
		private void destroyWindow()
		{
			// Destroy is deferred to the end of the frame, so removing children inside this loop
			// does not disturb it.
			foreach (Transform n in parentObject.transform){
				Destroy(n.gameObject);
			}
		}
		
		//-------------
		
		private void OnClickTabButton( bool isButton, int tabType ) {
			
			// Clicks whose first argument is true are ignored; only false triggers a switch.
			if( isButton ) return;
			
			// The clicked tab's own state is left as is; every other tab is reset to unselected.
			for(int i=0; i<tabList.Length; ++i) {
				if( tabType != i ) {
					tabList[i].SetState(false);
				}
			}
			
			// No memory is passed, so the child window restores its place from the save data.
			SetWindow(tabType);
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestTab", tabType);
			
			SingletonComponent<SoundService>.Instance.PlaySe("_10670001");
		}
		
		public int GetTabType() {
			return selectTabType;
		}
		
		#endregion
		
		#region リクエスト処理

		private enum eRequestType {
			GetQuests
		}

		private IEnumerator CallRequest(eRequestType type, ArrayList param = null) {
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();

			switch (type) {
			case eRequestType.GetQuests:
				// One call fetches main, daily and event quests together; a null result leaves all
				// three info objects unchanged.
				yield return rpc.CallWait(Quest.AllQuests(), response);
				break;
			}

			if (response.result != null) {
				AnalysisJson(response.result, type);
			}
		}
		
		
		//-------------------------------

		private void AnalysisJson(JsonObject jsonObj,eRequestType type) {
			
			switch (type) {
			case eRequestType.GetQuests:
				
				// Each section is optional. A missing section leaves that info as it was, which is
				// null on the first load, and that tab's window then receives null in Setup.
				var mainQuests = jsonObj.dictionary.GetObject("main_quests");
				if( mainQuests != null ) {
					questInfo = new QuestInfo();
					questInfo.SetQuestData(mainQuests.collection);
				}
				
				var dailyQuests = jsonObj.dictionary.GetObject("daily_quests");
				if( dailyQuests != null ) {
					weekInfo = new WeekInfo();
					weekInfo.SetWeekData(dailyQuests.collection);
				}
				
				var eventQuests = jsonObj.dictionary.GetObject("event_quests");
				if( eventQuests != null ) {
					festivalInfo = new FestivalInfo();
					festivalInfo.SetFestivalData(eventQuests.collection);
				}

                var badgeInfo = jsonObj.dictionary.GetObject("quest_badge");

                if (badgeInfo != null)
                {
                    // GetValue returns a long with default 0L, and the cast narrows it to int.
                    badgeQuestType = (int)badgeInfo.dictionary.GetValue("quest_type", 0L);
                }

				break;
			}
		}
		#endregion
		
		#region 背景イベント

		// フォーメーション選択ボタンを押した時
		private void OnClickFormationSelectButton( QuestStage info )
		{
			if( onClickFormationSelectEvent == null ) return;
			
			onClickFormationSelectEvent( info );
		}
		
		private void ChangeMapEvent(bool isChange,  QuestStage questStage) {
			
			if( changeMapEvent == null ) return;
			
			// The child event gets the current tab index added, and isBackGround is set so
			// SetWindow does not send its own reset.
			changeMapEvent(isChange, selectTabType, questStage);
			isBackGround = true;
		}
		private void OnLoadLwfPlayer(LWF.Movie movieObj) {
		}
		
		private void OnLoadBadge1LwfPlayer(LWF.Movie movieObj) {
			
			// On the first render after load, the handler clears the root's render handlers and
			// then turns raycast off on this badge.
			tabButton1Badge.CurrentMovie.lwf._root.AddEventHandler("render", (LWF.Movie movie) => {
				movie.lwf._root.ClearEventHandler("render");
				
				// 再生が始まったら
				tabButton1Badge.SetRayCast(false);
			});
		}
		
		private void OnLoadBadge2LwfPlayer(LWF.Movie movieObj) {
			
			tabButton2Badge.CurrentMovie.lwf._root.AddEventHandler("render", (LWF.Movie movie) => {
				movie.lwf._root.ClearEventHandler("render");
				
				// 再生が始まったら
				tabButton2Badge.SetRayCast(false);
			});
		}
		
		private void OnLoadBadge3LwfPlayer(LWF.Movie movieObj) {
			
			tabButton3Badge.CurrentMovie.lwf._root.AddEventHandler("render", (LWF.Movie movie) => {
				movie.lwf._root.ClearEventHandler("render");
				
				// 再生が始まったら
				tabButton3Badge.SetRayCast(false);
			});
		}

		#endregion
		
	}
	
}
