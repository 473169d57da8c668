/*
 * Shows the festival quest map as one of three nested panels (a part list, a chapter list, or a
 * stage list) and remembers the player's part, chapter and stage choice in SaveDataService so it
 * can be restored later. Setup reads the saved or passed-in selection, checks that a remembered
 * stage still exists, and builds the matching panel. Each click handler updates the selection
 * fields and saved keys, then rebuilds the panel through CreateWindow. Stage choices are announced
 * through changeMapEvent, so listeners must subscribe before Setup to see the restored stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LitJson;
using Json = LitJson.JsonObject;

namespace Quavibex
{
	public class FestivalWindow : MonoBehaviour {
		#region Serialize Fields
		[SerializeField]
		private FestivalPartWindow partPrefub;
		[SerializeField]
		private FestivalChapterWindow chapterPrefub;
		[SerializeField]
		private FestivalStageWindow stagePrefub;
		[SerializeField]
		private EventPointsManager eventPointsManager;
		#endregion

		#region Types
		private enum eRequestType {
			GetQuests
		}
		#endregion

		#region Action
		/// <summary>
		/// Raised with the stage when the stage panel asks for formation selection;
		/// OnClickFormationSelectButton only forwards it.
		/// </summary>
		public event Action<QuestStage> onClickFormationSelectEvent;
		/// <summary>
		/// Raised with true and a stage when a stage becomes selected, and with false and null when
		/// the stage panel is left.
		/// </summary>
		public event Action<bool, QuestStage> changeMapEvent;
		#endregion

		#region Fields
		private FestivalInfo festivalInfo;
		/// <summary>
		/// Selection ids are kept as strings; a null id means nothing is selected at that level.
		/// </summary>
		private string selectPartId;
		private string selectChapterId;
		private string selectQuestId;
		/// <summary>
		/// Chooses which panel CreateWindow builds, compared against the QuestView.Constants
		/// QuestIdType values.
		/// </summary>
		private int windowType;
		#endregion

		/// <summary>
		/// Restores the selection from the saved keys; a non-null selectMemory overrides them and
		/// its selectIdType decides how many levels are kept, with the deeper levels cleared in
		/// both fields and save data.
		/// </summary>
		public void Setup(FestivalInfo festivalInfo, QuestView.SelectMemory selectMemory = null) {
			this.festivalInfo = festivalInfo;
			this.selectPartId = (string)SingletonComponent<SaveDataService>.Instance.GetValue("SelectKeyFestivalPart");
			// The saved value may come back as an empty string, which is treated the same as no
			// selection.
			this.selectPartId = (selectPartId == String.Empty ? null : selectPartId);
			this.selectChapterId = (string)SingletonComponent<SaveDataService>.Instance.GetValue("SelectKeyFestivalChapter");
			this.selectChapterId = (selectChapterId == String.Empty ? null : selectChapterId);
			this.selectQuestId = (string)SingletonComponent<SaveDataService>.Instance.GetValue("SelectKeyFestivalStage");
			this.selectQuestId = (selectQuestId == String.Empty ? null : selectQuestId);
			// The saved value is unboxed straight to int, so the window key needs an int stored
			// under it.
			this.windowType = (int)SingletonComponent<SaveDataService>.Instance.GetValue("SelectKeyFestivalWindow");
			if (selectMemory != null) {
				SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalWindow", selectMemory.selectIdType);
				switch (selectMemory.selectIdType) {
				case 0:
					this.windowType = 0;
					this.selectPartId = selectMemory.partId;
					this.selectChapterId = null;
					this.selectQuestId = null;

					SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalPart", selectPartId);
					SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalChapter", null);
					SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalStage", null);
					break;
				case 1:
					this.windowType = 1;
					this.selectPartId = selectMemory.partId;
					this.selectChapterId = selectMemory.chapterId;
					this.selectQuestId = null;

					SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalPart", selectPartId);
					SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalChapter", selectChapterId);
					SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalStage", null);
					break;
				case 2:
					this.windowType = 2;
					this.selectPartId = selectMemory.partId;
					this.selectChapterId = selectMemory.chapterId;
					this.selectQuestId = selectMemory.questId;

					SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalPart", selectPartId);
					SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalChapter", selectChapterId);
					SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalStage", selectQuestId);
					break;
				}
			}
			//メモリのステータスが迷子だったらメモリをクリア
			if (this.selectQuestId != null) {
				// A stage in a part with no chapters is looked up under chapter "0", the same id
				// that the part click handler treats as having no chapter level.
				selectChapterId = (selectChapterId == null ? "0" : selectChapterId);
				List<QuestStage> questDatas = festivalInfo.getStages(selectPartId, selectChapterId);
				QuestStage selectQuest = null;
				if (questDatas != null) {
					// Stage ids are numbers compared through their string form, so the saved "12"
					// matches a stage whose questId is 12.
					selectQuest = questDatas.Find(i => i.questId.ToString() == this.selectQuestId);
				}

				// If the remembered stage no longer exists in festivalInfo, the whole selection is
				// forgotten and the part panel is shown instead.
				if (selectQuest == null) {
					RemoveMemory();
					windowType = QuestView.Constants.QuestIdTypePart;
				} else {
					//クエストが選択している場合はクエスト情報を表示
					if (changeMapEvent != null)
						changeMapEvent(true, selectQuest);
				}
			} else if(selectChapterId != null) {
				windowType = (windowType == QuestView.Constants.QuestIdTypeChapter ? QuestView.Constants.QuestIdTypeChapter : windowType);
			} else {
				// With no chapter or stage remembered, only the part panel can be shown, and that
				// choice is saved as well.
				windowType = QuestView.Constants.QuestIdTypePart;
				SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalWindow", QuestView.Constants.QuestIdTypePart);
			}

			// The window is built before eventPointsManager.Setup; destroyWindow spares that
			// manager's own child object.
			CreateWindow();

			eventPointsManager.Setup();
		}

		#region Request
		/// <summary>
		/// Coroutine that fetches the event quest list over RPC and, only when a result arrives,
		/// rebuilds festivalInfo from it; it does not redraw the panel.
		/// </summary>
		IEnumerator CallRequest(eRequestType type, ArrayList param = null) {
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();
			switch (type) {
				case eRequestType.GetQuests:
				yield return rpc.CallWait(Quavibex.Commands.Quest.EventQuests(), response);
				break;
			}

			if (response.result != null) {
				AnalysisJson(response.result, type);
			}
		}
		#endregion

		#region Analysis Json
		void AnalysisJson(JsonObject jsonObj, eRequestType type) {
			switch (type) {
			case eRequestType.GetQuests:
				//ここで新規作成
				this.festivalInfo = new FestivalInfo();

				// A fresh FestivalInfo is created on every response, so data from an earlier
				// response is not merged in.
				festivalInfo.SetFestivalData(jsonObj.collection);

				break;
			}
		}
		#endregion

		/// <summary>
		/// Clears the selection fields and saved keys and marks the part panel in save data; the
		/// windowType field is left for the caller to set.
		/// </summary>
		public void RemoveMemory() {
			this.selectPartId = null;
			this.selectChapterId = null;
			this.selectQuestId = null;
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalPart", null);
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalChapter", null);
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalStage", null);
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalWindow", QuestView.Constants.QuestIdTypePart);
		}

		#region Create Window
		/// <summary>
		/// Rebuilds the current panel from windowType and hooks its click events back into this
		/// class.
		/// </summary>
		private void CreateWindow() {
			// Old panels are destroyed first so that only one panel is under this object at a
			// time.
			this.destroyWindow();

			switch (this.windowType) {
			case QuestView.Constants.QuestIdTypePart:
				{
					FestivalPartWindow part = Instantiate(this.partPrefub);
					part.transform.SetParent(gameObject.transform, false);
					// The part panel receives every part plus the current part id so it can show
					// which one is selected.
					part.setup(festivalInfo.parts,this.selectPartId);
					part.onClickEvent += this.OnClickSectionButton; 
				}
				break;
			case QuestView.Constants.QuestIdTypeChapter:
				{
					FestivalChapterWindow chapter = Instantiate(this.chapterPrefub);
					chapter.transform.SetParent(gameObject.transform, false);
					chapter.setup(festivalInfo.getPart(this.selectPartId), festivalInfo.getChapters(this.selectPartId), this.selectChapterId);
					chapter.onClickEvent += this.OnClickChapterButton;
					chapter.onClickReturnEvent += this.OnClickReturnButton;
				}
				break;
			case QuestView.Constants.QuestIdTypeStage:
				// The stage panel needs both the chapter data and its stage list; either lookup
				// can fail when the saved ids no longer match festivalInfo.
				QuestChapter chapterIndo = festivalInfo.getChapter(this.selectPartId, this.selectChapterId);
				List<QuestStage> stageList = festivalInfo.getStages(this.selectPartId, this.selectChapterId);
				if (chapterIndo == null || stageList == null) {
					//このパートやほかのパートに受けられるクエストがない場合はパートに戻る
					this.windowType = QuestView.Constants.QuestIdTypePart;
					CreateWindow();
					return;
				} else {
					FestivalStageWindow stage = Instantiate(this.stagePrefub);
					stage.transform.SetParent(gameObject.transform, false);
					stage.setup(festivalInfo.getPart(this.selectPartId), chapterIndo, stageList,
						selectQuestId);
					stage.onClickEvent += this.OnClickStageButton;
					stage.onClickReturnEvent += this.OnClickReturnButton;
					stage.onClickFormationSelectEvent += OnClickFormationSelectButton;
				}

				break;
			}
		}

		/// <summary>
		/// Handles a part click: a part whose first chapter id is above zero opens the chapter
		/// panel, and otherwise the stage panel opens with the first stage preselected.
		/// </summary>
		private void OnClickSectionButton(QuestPart info)
		{
			this.selectPartId = info.partId;
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalPart", this.selectPartId);

			// Stage is the default target; it is replaced by Chapter below when the part has real
			// chapters.
			windowType = QuestView.Constants.QuestIdTypeStage;
			var chapterList = festivalInfo.getChapters(this.selectPartId);
			if (chapterList.Count > 0) {
				this.selectChapterId = chapterList[0].chapterId;
			} else {
				// A part with no chapters keeps its saved part id but redraws nothing.
				return;
			}
			
			// Example: a first chapter id of "3" shows the chapter list, while "0" skips straight
			// to that chapter's stages.
			if (long.Parse(this.selectChapterId) > 0L) {
				this.windowType = QuestView.Constants.QuestIdTypeChapter;
			} else {
				var stageList = festivalInfo.getStages(this.selectPartId, selectChapterId);
				if (stageList != null && stageList.Count > 0) {
					// The first stage is preselected and sent to changeMapEvent so the info view
					// shows something at once.
					this.selectQuestId = stageList[0].questId.ToString();
					if(changeMapEvent != null)
						changeMapEvent(true, stageList[0]);

					
					SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalChapter", this.selectChapterId);
					SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalStage", this.selectQuestId);
				} else {
					// With no stages the window type is not saved and the panel is not rebuilt.
					return;
				}      
			}
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalWindow", this.windowType);
			this.CreateWindow();
		}

		/// <summary>
		/// Opens the stage list for the clicked chapter, preselecting and announcing its first
		/// stage when there is one, then gives the tutorial a checkpoint after the rebuild.
		/// </summary>
		private void OnClickChapterButton(QuestChapter chapter) {
			this.windowType = QuestView.Constants.QuestIdTypeStage;
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalWindow", this.windowType);

			this.selectChapterId = chapter.chapterId;
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalChapter", this.selectChapterId);

			var sList = festivalInfo.getStages(this.selectPartId, this.selectChapterId);
			if (sList != null && sList.Count > 0) {
				this.selectQuestId = sList[0].questId.ToString();
				if(changeMapEvent != null)
					changeMapEvent(true, sList[0]);
				SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalStage", this.selectQuestId);
			}

			this.CreateWindow();
			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
		}

		/// <summary>
		/// Selecting a stage only records it and notifies listeners; the stage panel stays as it
		/// is, and index is not used.
		/// </summary>
		private void OnClickStageButton(QuestStage stage, int index) {
			this.selectQuestId = stage.questId.ToString();
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalStage", this.selectQuestId);
			//ここで情報ウィンドウに情報を送る
			if (changeMapEvent != null)
				changeMapEvent(true, stage);
		}

		private void OnClickFormationSelectButton(QuestStage info) {
			if (this.onClickFormationSelectEvent == null) {
				return;
			}

			this.onClickFormationSelectEvent(info);
		}

		/// <summary>
		/// Steps back one level: chapter to part, or stage to chapter or part depending on whether
		/// the chapter id is above zero. The panel is rebuilt for every window type.
		/// </summary>
		private void OnClickReturnButton() {
			switch (this.windowType) {
			case QuestView.Constants.QuestIdTypeChapter:
				this.windowType = QuestView.Constants.QuestIdTypePart;

				this.selectChapterId = null;

				SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalChapter", null);
				SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalWindow", this.windowType);
				break;
			case QuestView.Constants.QuestIdTypeStage:
				// Chapter "0" means the part had no chapter list, so going back from its stages
				// returns to the part panel.
				if (long.Parse(this.selectChapterId) > 0L) {
					this.windowType = QuestView.Constants.QuestIdTypeChapter;
					this.selectQuestId = null;
				} else {
					this.windowType = QuestView.Constants.QuestIdTypePart;
					this.selectChapterId = null;
					this.selectQuestId = null;
					SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalChapter", null);
				}

				SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalStage", null);
				SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyFestivalWindow", this.windowType);

				if (changeMapEvent != null)
					changeMapEvent(false, null);
				break;
			}
			// Runs even when windowType matched no case, which redraws the same panel.
			this.CreateWindow();
		}

		/// <summary>
		/// Destroys every child panel except the event points manager's object, which is kept
		/// across rebuilds.
		/// </summary>
		private void destroyWindow() {
			foreach (Transform n in gameObject.transform) {
				// Comparison by transform, so the manager has to be a direct child of this object
				// to be spared.
				if (n == eventPointsManager.gameObject.transform) {
					continue;
				}
				Destroy(n.gameObject);
			}
		}
		#endregion



	}
}
