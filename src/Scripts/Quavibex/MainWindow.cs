/*
 * Shows main-quest selection as one of three nested screens (part, chapter or stage) and keeps the
 * player's place in the save data. Setup picks the screen from the saved keys, an optional outside
 * destination or the tutorial state, and CreateWindow then builds the matching child prefab after
 * clearing the old one. Each child's click and return events move the selection one level down or
 * up, write the ids and window type back to the save data, and rebuild. Stage choices go out
 * through changeMapEvent and formation requests through onClickFormationSelectEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Collections.Generic;

using Quavibex.Models;
using Quavibex.Commands;

using UnityEngine.SceneManagement;

namespace Quavibex {
	public class MainWindow : MonoBehaviour {
		
		[SerializeField]
		private PartWindow partPrefub;	// シナリオ部分読み込みプレハブ
		
		[SerializeField]
		private ChapterWindow chapterPrefub; // シナリオチャプタ読み込みプレハブ
		
		[SerializeField]
		private StageWindow stagePrefub;	// シナリオステージ読み込みプレハブ
		
		//--------------------

		private QuestInfo questInfo;	// クエスト情報
		
		/// <summary>
		/// 0 is the part screen, 1 the chapter screen and 2 the stage screen; CreateWindow builds
		/// nothing for any other value.
		/// </summary>
		private int	windowType;			// ウィンドウの選択状態
		/// <summary>
		/// In all three ids, null means nothing is selected at that level, and Setup turns saved
		/// empty strings into null to match.
		/// </summary>
		private string selectPartId;	// シナリオ部分の選択状態
		private string selectChapterId;	// シナリオチャプタの選択状態
		private string selectStageId;	// シナリオステージチャプタの選択状態
		
		/// <summary>
		/// When true, Setup skips restoring the saved selection, so the window opens on the part
		/// screen set up by Awake.
		/// </summary>
		private bool isTutorial;
		
		#region delegate

		// クエストフォーメーション選択ボタンを押した時のイベント
		public event System.Action<QuestStage> onClickFormationSelectEvent;
		// マップ背景に動画再生or静止を指示するイベント
		public event System.Action<bool, QuestStage> changeMapEvent;
		
		#endregion


		#region ライフサイクル

		// コンポーネント登録時に呼ばれる
		private void Awake() {
			// Starting with no selection and window type 0 means a tutorial Setup, which restores
			// nothing, opens the part screen.
			isTutorial = false;
			selectPartId = null;
			selectChapterId = null;
			selectStageId = null;
			windowType = 0;
			
		}		
		
		/// <summary>
		/// changeMapEvent must already have a handler before this call, because restoring a stage
		/// only reaches the map if one is attached; MenuWindow subscribes before calling Setup.
		/// </summary>
		public void Setup(QuestInfo questInfo, QuestView.SelectMemory selectMemory = null) {
			
			this.questInfo = questInfo;
			
			if( SingletonComponent<TutorialService>.Instance.already ) {
				isTutorial = true;
			} else {
				// Only an entry with tutorial id 2 starts a tutorial here, and each such entry in
				// the list calls TutorialStart again.
				SingletonComponent<UserService>.Instance.status.tutorialIds.ForEach(i => {
					if ( i.tutorialId == 2 ) {
						SingletonComponent<TutorialService>.Instance.TutorialStart(i.tutorialId);
						isTutorial = true;
					}
				});
			}
			
			if( isTutorial == false ) {
				
				selectPartId = (string)SingletonComponent<SaveDataService>.Instance.GetValue("SelectKeyQuestPart");
				// A saved empty string counts as no selection, so the null checks further down
				// choose how deep to restore.
				selectPartId = selectPartId==string.Empty ? null : selectPartId;
				selectChapterId = (string)SingletonComponent<SaveDataService>.Instance.GetValue("SelectKeyQuestChapter");
				selectChapterId = selectChapterId==string.Empty ? null : selectChapterId;
				selectStageId = (string)SingletonComponent<SaveDataService>.Instance.GetValue("SelectKeyQuestStage");
				selectStageId = selectStageId==string.Empty ? null : selectStageId;
				
				// The saved value is cast straight to int, so this key must hold an int.
				windowType = (int)SingletonComponent<SaveDataService>.Instance.GetValue("SelectKeyQuestWindow");
				
				// 外部にてウィンドウの移動命令が入った時
				if( selectMemory != null ) {
					
					// ウィンドウタイプ
					// 0 : シナリオ部分選択
					// 1 : シナリオチャプタ選択
					// 2 : シナリオステージ部分選択
					SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestWindow", selectMemory.selectIdType);
					// Example: selectIdType 1 with partId "3" and chapterId "5" gives the chapter
					// screen for part "3" with chapter "5" marked, clears the stage and saves all
					// three ids. A type outside 0 to 2 matches no case, but it has already been
					// saved as the window type above.
					switch(selectMemory.selectIdType) {
					case 0:
						windowType = 0;
						selectPartId = selectMemory.partId;
						selectChapterId = null;
						selectStageId = null;
						
						SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestPart", selectPartId);
						SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestChapter", null);
						SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestStage", null);
						
						break;
						
					case 1:
						windowType = 1;
						selectPartId = selectMemory.partId;
						selectChapterId = selectMemory.chapterId;
						selectStageId = null;
						
						SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestPart", selectPartId);
						SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestChapter", selectChapterId);
						SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestStage", null);
						
						break;
						
					case 2:
						windowType = 2;
						selectPartId = selectMemory.partId;
						selectChapterId = selectMemory.chapterId;
						selectStageId = selectMemory.stageId;
						
						SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestPart", selectPartId);
						SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestChapter", selectChapterId);
						SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestStage", selectStageId);
						break;
					}
					
				}
				// ウィンドウの復旧が必要なら
				if( selectStageId != null ) {
					// Stage ids are compared through ToString because the saved id is a string.
					// Find returns null when no stage matches, and that null is passed on to
					// changeMapEvent.
					if( changeMapEvent != null ) {
						// questInfo変更完了後に実行してください
						List<QuestStage> questList = questInfo.getStages(selectPartId, selectChapterId);
						if( questList != null ) {
							QuestStage questStage = questList.Find(i => i.stageId.ToString() == selectStageId);
							changeMapEvent(true, questStage);
						} else {
							// 現ウィンドウがstageである状態であればあるほど、以下の条件であった場合、確実にエラーが発生しているはず
							RemoveMemory();
							windowType = 0;
						}
					}
				} else if( selectChapterId != null ) {
					// With a chapter but no stage, windowType keeps the value loaded from the save
					// data.
					windowType = windowType==1 ? 1 : windowType;
				} else {
					// With no chapter selected, the part screen is forced whatever window type was
					// saved.
					windowType = 0;
					SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalWindow", 0);
				}
			}
			
			// Runs in every case, including the tutorial, where windowType is still 0 from Awake.
			CreateWindow();
		}
		
		#endregion

		#region リクエスト処理

		private enum eRequestType {
			GetQuests
		}


		/// <summary>
		/// Waits for the main-quest RPC. Only a non-null result rebuilds questInfo, so a failed
		/// call leaves the current data in place.
		/// </summary>
		private IEnumerator CallRequest(eRequestType type, ArrayList param = null) {
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();

			switch (type) {
			case eRequestType.GetQuests:
				yield return rpc.CallWait(Quest.MainQuests(), response);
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
				
				// A new QuestInfo is created so that data from an earlier response is not mixed
				// in.
				questInfo = new QuestInfo();
				questInfo.SetQuestData(jsonObj.collection);
				
				break;
			}
		}
		#endregion

		#region 画面生成

		private void CreateWindow()
		{
			// Each Create method clears the old child itself, so an unknown windowType leaves the
			// previous screen standing.
			switch( windowType ) {
			case 0:
				CreateQuestPartsWindow();
				break;
				
			case 1:
				CreateQuestChaptersWindow();
				break;
				
			case 2:
				CreateQuestStagesWindow();
				break;
			}
		}
		
		private void CreateQuestPartsWindow()
		{
			// Unity's Destroy takes effect at the end of the frame, so the old window briefly
			// exists next to the new one.
			destroyWindow();
			
			var questPartsWindowObj = (PartWindow)Instantiate(partPrefub);
			questPartsWindowObj.transform.SetParent(gameObject.transform, false);
			
			// selectPartId tells the part list which part to scroll to; null falls back to the
			// first part.
			questPartsWindowObj.setup( questInfo.parts, selectPartId);
			
			questPartsWindowObj.onClickEvent += OnClickSectionButton;
		}
		
		private void CreateQuestChaptersWindow() {
			
			destroyWindow();
			
			var chapterWindowObj = (ChapterWindow)Instantiate(chapterPrefub);
			chapterWindowObj.transform.SetParent(gameObject.transform, false);
			
			// Both lookups are keyed by selectPartId, so a part must be selected before a chapter
			// screen is built.
			chapterWindowObj.setup( 
				questInfo.getPart( selectPartId ), 
				questInfo.getChapters( selectPartId ),
				selectChapterId );
			
			chapterWindowObj.onClickEvent += OnClickChapterButton;
			chapterWindowObj.onClickReturnEvent += OnClickReturnButton;
		}
		
		private void CreateQuestStagesWindow() {
			
			destroyWindow();
			
			var stageWindowObj = (StageWindow)Instantiate(stagePrefub);
			stageWindowObj.transform.SetParent(gameObject.transform, false);
			
			stageWindowObj.setup( 
				questInfo.getChapter( selectPartId, selectChapterId ), 
				questInfo.getStages( selectPartId, selectChapterId ),
				selectStageId );
			
			stageWindowObj.onClickEvent += OnClickStageButton;
			stageWindowObj.onClickReturnEvent += OnClickReturnButton;
			// Only the stage screen offers formation selection, so only it is wired to
			// OnClickFormationSelectButton.
			stageWindowObj.onClickFormationSelectEvent += OnClickFormationSelectButton;
		}
		
		#endregion

		#region 画面イベント

		private void OnClickSectionButton( QuestPart info ) {
			
			// Going down to the chapter screen saves the part id and window type 1, rebuilds, and
			// only then signals the tutorial checkpoint.
			selectPartId = info.partId;
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestPart", selectPartId);
			
			windowType = 1;
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestWindow", windowType);
			
			CreateWindow();
			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
		}
		
		private void OnClickChapterButton(QuestChapter chapter) {
			
			// Choosing a chapter preselects its first stage and sends that stage to the map. If
			// the chapter has no stages, selectStageId and its saved key keep their previous
			// value.
			windowType = 2;
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestWindow", windowType);
			
			selectChapterId = chapter.chapterId;
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestChapter", selectChapterId);
			
			List<QuestStage> questList = questInfo.getStages( selectPartId, selectChapterId );
			if( questList != null && questList.Count > 0 ) {
				selectStageId = questList[0].stageId.ToString();
				if( changeMapEvent != null ) {
					changeMapEvent(true, questList[0]);
				}
				SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestStage", selectStageId);
			}
			
			CreateWindow();
			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
		}
		
		private void OnClickStageButton(QuestStage stage, int index ) {
			
			// Picking a stage stays on the same screen: it records the id and updates the map
			// without rebuilding.
			selectStageId = stage.stageId.ToString();
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestStage", selectStageId);
			if( changeMapEvent != null ) {
				changeMapEvent(true, stage);
			}
			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
		}
		
		private void OnClickFormationSelectButton( QuestStage info ) {
			
			// With no handler attached, the tutorial checkpoint is skipped as well.
			if( onClickFormationSelectEvent == null ) return;
			
			onClickFormationSelectEvent( info );
			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
		}
		
		private void OnClickReturnButton() {
			
			// Returning from the chapter screen clears the chapter, while returning from the stage
			// screen clears the stage and stops the map with (false, null). At window type 0 no
			// state changes, but the part screen is still rebuilt.
			switch(windowType) {
			case 1:
				windowType = 0;
				selectChapterId = null;
				
				SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestChapter", null);
				SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestWindow", windowType);
				break;
				
			case 2:
				windowType = 1;
				selectStageId = null;
				
				SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestStage", null);
				SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestWindow", windowType);
				if( changeMapEvent != null ) {
					changeMapEvent(false, null);
				}
				break;
			}
			
			CreateWindow();
		}
		
		// 記憶を消す(メモリを開始ウィンドウに復旧する)
		public void RemoveMemory() {
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestPart", null);
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestChapter", null);
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestStage", null);
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyQuestWindow", 0);
		}
		
		
		//-------------

		// 画面のChild要素を破壊
		private void destroyWindow()
		{
			// Destroying children inside this loop does not disturb it, because Destroy is
			// deferred to the end of the frame.
			foreach (Transform n in gameObject.transform){
				Destroy(n.gameObject);
			}
		}

		#endregion


	}

}
