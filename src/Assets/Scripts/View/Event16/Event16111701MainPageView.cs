/*
 * Drives a mission-panel event page. On load it queues two sound effects, fetches the event data
 * by RPC into missionInfo, and copies each panel's "received" flag into isReceived. It then starts
 * the panel update coroutine. That coroutine fills the panels, waits a second, and then takes one
 * of two paths. If a mission is newly completed, it animates that mission's badge, and the end of
 * that tween opens a prize popup whose callback reruns the update. If every mission is complete
 * and prizes remain, it plays the completion animation, which ends by refetching the data or by
 * showing two all-complete views. isAvailable is the shared gate: Update copies it onto the
 * buttons, and the click handlers also filter on it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Uween;

namespace Quavibex
{
    public class Event16111701MainPageView : ViewBase
    {
        //--------------------録-变数----------------------------
        /// <summary> ミッションパネル </summary>
        [SerializeField]
        private List<MissionPanel> panels;

        /// <summary> 難易度アイコン </summary>
        [SerializeField]
        private List<SwitchableImage> difficultyIcons;

        /// <summary> 難易度アイコン </summary>
        [SerializeField]
        private SwitchableImage difficultyImage;

        /// <summary> 説明ボタン </summary>
        [SerializeField]
        private Button descriptionButton;

        /// <summary> 物語ボタン </summary>
        [SerializeField]
        private Button storyButton;

        /// <summary> 閉じるボタン </summary>
        [SerializeField]
        private Button closeButton;

        /// <summary> コンプリート演出Image </summary>
        [SerializeField]
        private GameObject completePrizeImage;

        /// <summary> コンプリート演出ベルト </summary>
        [SerializeField]
        private GameObject completePrizeBelt;

        /// <summary> コンプリート演出文字 </summary>
        [SerializeField]
        private SwitchableImage completePrizeFont;

        /// <summary> 選更新用フラグ </summary>
        private bool isAvailable;

        /// <summary> ミッションデータ </summary>
        private JsonObject missionInfo;

        /// <summary> ミッションデータ受取用フラグリスト </summary>
        private bool[] isReceived = new bool[9];


        //----------------------------录-函式----------------------------
        private void Update()
        {
            // The button state is recomputed every frame from isAvailable, so any code path only
            // has to flip the flag, and the buttons follow on the next frame.
            descriptionButton.interactable = isAvailable;
            storyButton.interactable = isAvailable;
            closeButton.interactable = isAvailable;
        }

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // Preloads the two effects played later: the first by ShowCompletePrizeReceivingInfo
            // and the second by MissionPanel.SetReceivedBadge.
            SingletonComponent<SoundService>.Instance.AddLoadSe(new[] { "_10130001" });
            SingletonComponent<SoundService>.Instance.AddLoadSe(new[] { "_10350001" });

            // Waits for the RPC so that missionInfo is filled before the loop below indexes it.
            yield return GetEventData();

            // Panels and "mission_datas" are walked by the same index, so the server list needs at
            // least panels.Count entries. isReceived holds nine slots, which caps the panel list
            // at nine.
            for (var i = 0; i < panels.Count; i++)
            {
                isReceived[i] = missionInfo["mission_datas"][i]["received"];
            }

            // Starts the update coroutine, which sets isAvailable to false at once, so buttons
            // stay locked until that sequence finishes.
            UpdatePanelMission();

            // The Where filter drops clicks while isAvailable is false, in addition to the
            // interactable state set in Update.
            descriptionButton
                .OnClickAsObservable()
                .Where(_ => isAvailable)
                .Subscribe(_ =>
                {
                    SingletonComponent<ViewService>.Instance.AddModalView(new Event16111701DescriptionView.Context());
                });

            storyButton
                .OnClickAsObservable()
                .Where(_ => isAvailable)
                .Subscribe(_ =>
                {
                    // Leaves this page for the quest view, using a fixed preselected memory.
                    SingletonComponent<ViewService>.Instance.ChangeView(
                        new QuestView.Context {memory = new QuestView.SelectMemory {
                            partId = "12",
                            questId = null,
                            selectIdType = 2,
                            tabId = 2 
                        }});
                });

            closeButton
                .OnClickAsObservable()
                .Where(_ => isAvailable)
                .Subscribe(_ =>
                {
                    RemoveSelf();
                });
        }

        /// <summary>
        /// ゲームデータ取得処理
        /// </summary>
        private IEnumerator GetEventData()
        {
            // Fetches the event data. This needs to be yielded from a coroutine, because the
            // result is read only after CallWait completes.
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();
            var command = Commands.Event16111701.GetEventData();

            yield return rpc.CallWait(command, response);

            // A primitive result means no object payload came back. An error is shown and
            // missionInfo keeps its previous value.
            if (response.result.IsPrimitive)
            {
                SingletonComponent<ErrorService>.Instance.ShowError(-1, "祭事情報の取得に失敗しました。");
                yield break;
            }

            missionInfo = response.result;
        }

        /// <summary>
        /// パネルミッション更新
        /// </summary>
        public void UpdatePanelMission()
        {
            StartCoroutine(_UpdatePanelMission());
        }

        /// <summary>
        /// パネルミッション更新
        /// </summary>
        private IEnumerator _UpdatePanelMission()
        {
            // Keeps a local reference for the reads below.
            var info = this.missionInfo;

            // Locks the buttons for the duration of the badge/popup or completion sequence.
            this.isAvailable = false;

            // now_panel_id is 1-based. For example, a value of 3 lights difficultyIcons[2].
            SetDifficulty((int) info["now_panel_id"]);
            // The story button appears only from panel id 2 onward.
            storyButton.gameObject.SetActive(1 < (int) info["now_panel_id"]);

            // Draws each panel with the received flags as they stood before this pass, so newly
            // earned badges are not shown yet.
            for (var i = 0; i < panels.Count; i++)
            {
                panels[i].Initialize(info["mission_datas"][i], isReceived[i]);
            }

            // Gives the panels a second on screen before any badge animation starts.
            yield return new WaitForSeconds(1f);

            var isComplete = true;

            // Only the first completed-but-unreceived mission is handled per pass. For example, if
            // missions 0 and 2 are newly completed, this pass badges 0, closing its popup reruns
            // the coroutine and badges 2, and a third pass finds none.
            for (var i = 0; i < panels.Count; i++)
            {
                if (!info["mission_datas"][i]["completed"])
                {
                    isComplete = false;
                }

                if (info["mission_datas"][i]["completed"] && !isReceived[i])
                {
                    // Marks the mission received locally, so the rerun triggered by the popup
                    // moves on to the next one.
                    isReceived[i] = true;

                    panels[i].SetReceivedBadge(ShowPrizeReceivingPopup);

                    // Exits with isAvailable still false. The chain badge tween →
                    // ShowPrizeReceivingPopup → popup callback → UpdatePanelMission continues from
                    // here.
                    yield break;
                }
            }

            // すべての報酬が受取済みかつ、まだパネルが増えている場合
            if (isComplete && 0 != this.missionInfo["prizes"].collection.Count)
            {
                this.isAvailable = false;

                ShowCompletePrizeReceivingInfo();
            }

            // Reached only when no badge was pending.
            this.isAvailable = true;
        }

        /// <summary>
        /// 難易度をセットする
        /// </summary>
        private void SetDifficulty(int difficulty)
        {
            // Turns every icon off, then lights one. difficulty must lie between 1 and
            // difficultyIcons.Count, or the index is out of range.
            difficultyIcons.ForEach(i => i.ChangeTexture("off"));
            difficultyIcons[difficulty - 1].ChangeTexture("on");
            difficultyImage.ChangeTexture(difficulty);
        }

        /// <summary>
        /// 報酬受取ポップアップ表示
        /// </summary>
        /// <param name="missionId"></param>
        public void ShowPrizeReceivingPopup(int missionId)
        {
            // Finds the prize whose "mission_id" matches, checking the first panels.Count entries
            // of "prizes". If none matches, the popup receives a null prize.
            JsonObject targetPrize = null;

            for (var i = 0; i < panels.Count; i++)
            {
                if ((int) missionInfo["prizes"][i]["mission_id"] == missionId)
                {
                    targetPrize = missionInfo["prizes"][i];
                    break;
                }
            }

            // Passing UpdatePanelMission as the callback makes closing the popup run the next
            // update pass.
            SingletonComponent<ViewService>.Instance.AddModalView(new Event16111701PrizeReceivingView.Context
            {
                prize = targetPrize,
                callback = UpdatePanelMission
            });
        }

        /// <summary>
        /// 最終報酬受取演出用
        /// </summary>
        public void ShowCompletePrizeReceivingInfo()
        {
            // Fades the overlay in over 0.5 s (the image to 0.7 alpha, the belt and text to full),
            // holds for 2 s, then starts Initialize while fading all three out. The image is
            // deactivated once the text fade finishes.
            SingletonComponent<SoundService>.Instance.PlaySe("_10130001");

            completePrizeImage.SetActive(true);
            // The text texture is chosen by the current panel id as a string.
            completePrizeFont.ChangeTexture(missionInfo["now_panel_id"].ToString());

            TweenA.Add(completePrizeImage.gameObject, 0.5f, 0.7f);
            TweenA.Add(completePrizeBelt.gameObject, 0.5f, 1f);
            TweenA.Add(completePrizeFont.gameObject, 0.5f, 1f)
                  .Then(() =>
                  {
                      TweenNull.Add(gameObject, 2f).Then(() =>
                      {
                          // Runs in parallel with the fade-out, so the refetch or the all-complete
                          // views begin while the overlay is still fading.
                          StartCoroutine(Initialize());

                          TweenA.Add(completePrizeImage.gameObject, 0.5f, 0f);
                          TweenA.Add(completePrizeBelt.gameObject, 0.5f, 0f);
                          TweenA.Add(completePrizeFont.gameObject, 0.5f, 0f)
                              .Then(() =>
                              {
                                  completePrizeImage.SetActive(false);
                              });
                      });
                  });
        }

        /// <summary>
        /// マインスクリーン再初期化処理
        /// </summary>
        private IEnumerator Initialize()
        {
            // Panel ids below 4 advance to a refreshed page. Otherwise the whole event is treated
            // as finished.
            if ((int) missionInfo["now_panel_id"] < 4)
            {
                // Refetches and rereads the received flags, because the server state has moved on
                // to the next panel.
                yield return GetEventData();

                for (var i = 0; i < panels.Count; i++)
                {
                    isReceived[i] = missionInfo["mission_datas"][i]["received"];
                }

                UpdatePanelMission();
            }
            else
            {
                // Keeps the buttons locked while the final views are shown.
                isAvailable = false;

                yield return new WaitForSeconds(1f);

                // The two views are chained: the first view's callback opens the second, and only
                // the second's callback unlocks the page. The escaped "\\n" in these strings is
                // turned into a line break by the view.
                SingletonComponent<ViewService>.Instance.AddView(new Event16111701AllCompleteView.Context
                {
                    prizeTitle = "ニニギのぬいぐるみ",
                    prizeDescription = "ニニギを模したぬいぐるみ。\\n【面積】1×1",
                    iconId = 40050011,
                    callback = () =>
                    {
                        SingletonComponent<ViewService>.Instance.AddView(
                            new Event16111701AllCompleteView.Context
                            {
                                prizeTitle = "カイヒメのぬいぐるみ",
                                prizeDescription = "カイヒメを模したぬいぐるみ。\\n【面積】1×1",
                                iconId = 40050012,
                                callback = () =>
                                {
                                    isAvailable = true;
                                }
                            });
                    }
                });
            }
        }


        //-------------------------录---------------------------
        public class Context : ViewContext { }
    }
}
