/*
 * Hosts the weekly quest screen and switches between a part list and a stage list. The choice is
 * kept in SaveDataService under the SelectKeyWeekPart, SelectKeyWeekStage and SelectKeyWeekWindow
 * keys. Setup restores the saved part, quest and window type, lets a SelectMemory override them
 * and drops a saved quest that no longer exists; CreateWindow then builds the matching child
 * window. Part, stage and return clicks rewrite the keys, raise changeMapEvent and rebuild.
 * Listeners must subscribe before Setup to receive the restored stage.
 */
using System;
using System.Collections;
using UnityEngine;
using Quavibex;
using Quavibex.Models;

namespace Quavibex
{
    public class WeekWindow : MonoBehaviour
    {
        private enum eRequestType
        {
            GetQuests,
        }

        //部画面のプレファブ
        [SerializeField]
        private WeekPartWindow partPrefub;

        //ステージ画面のプレファブ
        [SerializeField]
        private WeekStageWindow  stagePrefub;

        // 合宿情報
        private WeekInfo weekInfo;

        // 選択状態
        private string      selectPartId;
        private string      selectQuestId;
        /// <summary>
        /// 0 shows the part list and 2 the stage list; CreateWindow builds nothing for any other
        /// value.
        /// </summary>
        private int         windowType;

        public event Action<QuestStage> onClickFormationSelectEvent;
        /// <summary>
        /// Raised with true and a stage when moving to that stage's map, and with false and null
        /// when returning to the part list.
        /// </summary>
        public event Action<bool, QuestStage>  changeMapEvent;

        public void Setup(WeekInfo weekInfo, QuestView.SelectMemory selectMemory = null)
        {
            this.weekInfo = weekInfo;

            this.selectPartId   = (string)SingletonComponent<SaveDataService>.Instance.GetValue("SelectKeyWeekPart");
            // An empty saved string is treated as no selection, so the null checks below cover
            // both cases.
            this.selectPartId   = this.selectPartId == string.Empty ? null : this.selectPartId;

            this.selectQuestId  = (string)SingletonComponent<SaveDataService>.Instance.GetValue("SelectKeyWeekStage");
            this.selectQuestId  = this.selectQuestId == string.Empty ? null : this.selectQuestId;

            // The saved window type is unboxed as int, so it has to be stored as an int, as
            // RemoveMemory and the click handlers do.
            this.windowType     = (int)SingletonComponent<SaveDataService>.Instance.GetValue("SelectKeyWeekWindow");

            if (selectMemory != null)
            {
                // 画面タイプ更新
                SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyWeekWindow", selectMemory.selectIdType);

                // The memory's id type is saved whatever its value, but only type 2 replaces the
                // selection with a specific part and quest and opens the stage list.
                switch (selectMemory.selectIdType)
                {
                    // ステージ情報-
                    case 2:
                        this.windowType  = 2;
                        this.selectPartId = selectMemory.partId;
                        this.selectQuestId  = selectMemory.questId;

                        SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyWeekPart", this.selectPartId);
                        SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyWeekStage", this.selectQuestId);
                        break;
                }
            }

            // The saved quest is looked up in the saved part. If the stages or the quest are
            // missing, every selection is cleared and the part list opens. Otherwise the map view
            // moves to that stage.
            if (this.selectQuestId != null)
            {
                // 前回の遊んだ情報が残っている場合、そのマップに行く
                var stages = this.weekInfo.getStages(this.selectPartId);
                
                QuestStage stage = null;
                if (stages != null)
                    stage = stages.Find(i => i.questId.ToString() == this.selectQuestId);

                // ステージが消去されているかもしれないので登録削除-
                if (stage == null)
                {
                    this.selectPartId       = null;
                    this.selectQuestId      = null;
                    SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyWeekPart", null);
                    SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyWeekStage", null);
                    this.windowType     = 0;
                }
                else if (this.changeMapEvent != null)
                {
                    this.changeMapEvent(true, stage);
                }
            }
            else
            {
                // 初回もしくはデータ削除された-
                this.windowType = 0;
            }

            // 画面構築-
            this.CreateWindow();
        }

        /// <summary>
        /// Coroutine that requests the daily quests over RPC and waits for the reply. When a result
        /// arrives, it rebuilds weekInfo through AnalysisJson; it does not rebuild the child
        /// window.
        /// </summary>
        private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
        {
            //RPC
            RpcService   rpc      = SingletonComponent<RpcService>.Instance;
            RpcService.Response response = rpc.ObtainResponse();

            switch (type)
            {
                case eRequestType.GetQuests:
                    yield return rpc.CallWait(Commands.Quest.DailyQuests(), response);
                    break;
            }

            if (response.result != null)
            {
                //レスポンスから欲しいデータを抽出
                this.AnalysisJson(response.result, type);
            }
        }

        /// <summary>
        /// ウィークデータをセットする
        /// </summary>
        /// <param name="jsonObj"></param>
        /// <param name="type"></param>
        private void AnalysisJson(JsonObject jsonObj, eRequestType type)
        {
            switch (type)
            {
                case eRequestType.GetQuests:
                    // A new WeekInfo replaces the old one instead of merging into it.
                    this.weekInfo  = new WeekInfo();
                    this.weekInfo.SetWeekData(jsonObj.collection);
                    break;
            }
        }

        /// <summary>
        /// Clearing all three keys makes the next Setup open the part list with nothing selected.
        /// </summary>
        public void RemoveMemory()
        {
            SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyWeekPart", null);
            SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyWeekStage", null);
            SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyWeekWindow", (int)0);
        }

        /// <summary>
        /// ウィンドウを作る
        /// </summary>
        private void CreateWindow()
        {
            //子オブジェクトがあれば先に削除
            destroyWindow();

            // Destroy is deferred to the end of the frame, so the old child window and the new one
            // exist side by side until then.
            switch (this.windowType)
            {
                case 0:
                    //ウィークパートウィンドウ画面
                    var part    = Instantiate(this.partPrefub);
                    part.transform.SetParent(this.gameObject.transform, false);
                    // Passing selectPartId makes the list scroll to the last chosen part, for
                    // example after returning from that part's stages.
                    part.setup(this.weekInfo.parts, this.selectPartId);
                    part.onClickEvent   += OnClickSectionButton;
                    break;
                case 2:
                    //ウィークステージウィンドウ画面
                    var stage   = Instantiate(this.stagePrefub);
                    stage.transform.SetParent(gameObject.transform, false);
                    // Part, stages and quest all come from the current selection, so selectPartId
                    // must be set before windowType becomes 2.
                    stage.setup(this.weekInfo.getPart(this.selectPartId), this.weekInfo.getStages(this.selectPartId), selectQuestId);
                    stage.onClickEvent                  += OnClickStageButton;
                    stage.onClickReturnEvent            += OnClickReturnButton;
                    stage.onClickFormationSelectEvent   += OnClickFormationSelectButton;
                    break;
            }
        }

        private void OnClickSectionButton(QuestPart info)
        {
            this.selectPartId = info.partId;
            SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyWeekPart", this.selectPartId);

            windowType  = 2;
            SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyWeekWindow", this.windowType);

            var stages = weekInfo.getStages(this.selectPartId);
            // Entering a part preselects its first stage and moves the map there. A part with no
            // stages opens its stage list with selectQuestId unchanged.
            if (stages.Count > 0)
            {
                this.selectQuestId = stages[0].questId.ToString();

                // マップをビューに送信
                if (this.changeMapEvent != null)
                {
                    this.changeMapEvent(true, stages[0]);
                }

                SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyWeekStage", this.selectQuestId);
            }

            //シーンを更新
            this.CreateWindow();
        }

        /// <summary>
        /// ステージボタンクリック時の処理
        /// </summary>
        private void OnClickStageButton(QuestStage stage, int index)
        {
            // Only the quest key changes; the part and window type stored when the part was chosen
            // still apply.
            this.selectQuestId  = stage.questId.ToString();
            SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyWeekStage", this.selectQuestId);

            // マップをビューに送信
            if (this.changeMapEvent != null)
            {
                this.changeMapEvent(true, stage);
            }
        }

        /// <summary>
        /// 編成ボタンクリック時の処理
        /// </summary>
        private void OnClickFormationSelectButton(QuestStage info)
        {
            if (this.onClickFormationSelectEvent == null)
            {
                return;
            }

            this.onClickFormationSelectEvent(info);
        }

        private void OnClickReturnButton()
        {
            // Only the stage list has a way back. It resets to type 0 and forgets the quest but
            // keeps the part, so the list reopens at that part, and it sends the map view back.
            // Any other type just rebuilds the same window.
            switch (this.windowType)
            {
                // ステージ画面の場合
                case 2:
                    this.windowType         = 0;
                    this.selectQuestId      = null;
                    SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyWeekStage", null);
                    SingletonComponent<SaveDataService>.Instance.SetValue("SelectKeyWeekWindow", this.windowType);

                    // マップタウン画面に切り替える-
                    if (this.changeMapEvent != null)
                    {
                        this.changeMapEvent(false, null);
                    }
                    break;
            }

            this.CreateWindow();
        }

        /// <summary>
        /// 子オブジェクトがあれば先に削除
        /// </summary>
        private void destroyWindow()
        {
            foreach (Transform n in gameObject.transform)
            {
                Destroy(n.gameObject);
            }
        }
    }
}
