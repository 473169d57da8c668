/*
 * Runs a scripted tutorial overlay. StartTutorial asks the server for a command list for a
 * tutorial id, and OnLoadTutorial (or LoadTutorial, given a response fetched elsewhere) stores
 * that list and calls Next. Next pops the front command, and ExecuteCommand hands it to one
 * ExecuteCommand* handler chosen by its command_type. Each handler calls Next at once, calls it
 * later from a timer, tween, view or RPC callback, or stops and waits for OnClick, OnCheckPoint or
 * ResumeTutorial to continue the chain. When the list is empty, or when the skip button's
 * completion call returns, OnEnd raises EndEvent, while the Rayguard blocks and highlights the
 * screen and the TutorialFairy shows the speech bubbles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quavibex;
using Quavibex.Types;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Uween;

namespace Quavibex.Tutorial
{
    public class ModalTutorial : MonoBehaviour
    {
        /// <summary>
        /// Tutorial ids passed to StartTutorial. Init and Quest hide the skip button, and Init and
        /// Garden return to the home view when the tutorial ends.
        /// </summary>
        public static class Constants
        {
            public const int IdTutorialInit = 1;
            public const int IdTutorialQuest = 2;
            public const int IdTutorialQuestSelect = 3;
            public const int IdTutorialExpedition = 4;
            public const int IdTutorialLore = 5;
            public const int IdTutorialFacility = 6;
            public const int IdTutorialGarden = 7;
            public const int IdTutorialSmithy = 8;
            public const int IdTutorialEngrave = 9;
            public const int IdTutorialStrategy = 12;
            public const int IdTutorialCatalog = 19;
            public const int IdTutorialSetLore = 21;
            public const int IdTutorialRecollection = 22;
            public const int IdTutorialGacha = 24;
            public const int IdTutorialLv50 = 29;
            public const int IdTutorialWorship = 30;
        }

        [SerializeField] private Rayguard rayguard;
        [SerializeField] private TutorialFairy fairy;
        [SerializeField] private GameObject arrow;
        [SerializeField] private Image image;
        [SerializeField] private Button skipButton;
        /// <summary>
        /// Backdrop that the image command shows behind a full-screen tutorial image.
        /// </summary>
        [SerializeField] private GameObject blackBG;

        /// <summary>
        /// Raised by OnEnd, both when the command list runs out and after a skip has completed on
        /// the server.
        /// </summary>
        public event Action EndEvent;

        private int _stage;
        /// <summary>
        /// Remaining commands in script order. Next takes them from index 0, so this list is the
        /// tutorial's progress cursor.
        /// </summary>
        private JsonCollection _commands;
        /// <summary>
        /// Set by a click command. While it is true, one OnClick or OnCheckPoint advances exactly
        /// one command and clears it, so extra taps are ignored.
        /// </summary>
        private bool _isInputWaiting;
        private int tutorialId;
        /// <summary>
        /// Set by the waiting command. ResumeTutorial continues the chain only while this is true.
        /// </summary>
        private bool isTutorialWaiting;
        /// <summary>
        /// Last progress point saved by a checkpoint command after the server acknowledged it.
        /// StartTutorial resets it to 1.
        /// </summary>
        private int tutorialPoint;
        /// <summary>
        /// After the skip button is pressed, Next stops advancing, so pending timers or callbacks
        /// cannot run further commands. Only Awake clears this flag.
        /// </summary>
        private bool isSkip;

        private void Awake()
        {
            blackBG.SetActive(false);
            isSkip = false;
            // Taps on the guard's panel buttons come back through OnClick.
            rayguard.onClickEvent += this.OnClick;
            // The run is marked as skipped before the completion call, so queued commands never
            // execute. OnCompleteSkip then ends the tutorial.
            this.skipButton.OnClickAsObservable().Subscribe(_ =>
            {
                this.isSkip = true;
                var service = SingletonComponent<RpcService>.Instance;
                service.Call(Quavibex.Commands.Tutorial.Complete(this.tutorialId), this.OnCompleteSkip);
            });
            arrow.SetActive(false);
        }

        public void StartTutorial(int tutorialId)
        {
            this.isTutorialWaiting = false;
            this.tutorialPoint = 1;
            this.tutorialId = tutorialId;
            RpcService service = SingletonComponent<RpcService>.Instance;
            var platform = ConfigService.Instance.General.IsSP() ? "sp" : "pc";
            // The command list arrives asynchronously in OnLoadTutorial, and nothing runs until
            // then.
            service.Call(Quavibex.Commands.Tutorial.Enter(this.tutorialId, platform), this.OnLoadTutorial);
            // Init and Quest cannot be skipped. Every other id shows the skip button.
            if (this.tutorialId == Constants.IdTutorialInit || this.tutorialId == Constants.IdTutorialQuest)
            {
                this.skipButton.gameObject.SetActive(false);
            }
            else
            {
                this.skipButton.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Entry point for a caller that already holds the enter response. It bypasses the RPC and
        /// also the skip-button, tutorialId and tutorialPoint setup done by StartTutorial.
        /// </summary>
        public void LoadTutorial(JsonObject result)
        {
            this.OnLoadTutorial(result);
        }

        private void OnLoadTutorial(JsonObject result)
        {
            // The response must carry a "commands" collection of dictionaries, each with a
            // command_type key.
            _commands = (JsonCollection) result["commands"];
            // The fairy reloads its animations here, so face changes requested by early talk
            // commands wait until that load finishes.
            fairy.Setup();
            Next();
        }

        /// <summary>
        /// 画面タップ時
        /// </summary>
        public void OnClick()
        {
            if (_isInputWaiting)
            {
                // The flag is cleared first so a second tap in the same wait cannot consume
                // another command. The through-area hole is closed and the arrow hidden before
                // moving on.
                _isInputWaiting = false;
                rayguard.UnsetThroughArea();
                arrow.SetActive(false);
                Next();
            }
        }

        /// <summary>
        /// Same effect as OnClick: it acts only while a click step is waiting.
        /// </summary>
        public void OnCheckPoint()
        {
            if (_isInputWaiting)
            {
                _isInputWaiting = false;
                rayguard.UnsetThroughArea();
                arrow.SetActive(false);
                Next();
            }
        }

        private void Next()
        {
            // After a skip, every pending callback that reaches Next stops here.
            if (isSkip)
            {
                return;
            }

            // An empty queue ends the tutorial. Otherwise the front command is removed before it
            // runs, so a handler that calls Next re-enters with the following command.
            if (_commands.Count == 0) OnEnd();
            else
            {
                JsonDictionary command = (JsonDictionary) _commands[0];
                _commands.RemoveAt(0);
                ExecuteCommand(command);
            }
        }

        private void OnEnd()
        {
            if (this.EndEvent != null)
            {
                this.EndEvent();
            }

            // Only Init and Garden switch to the home view, after EndEvent listeners have run.
            if (this.tutorialId == Constants.IdTutorialGarden || this.tutorialId == Constants.IdTutorialInit)
            {
                SingletonComponent<ViewService>.Instance.ChangeView(new HomeView.Context(), null);
            }
        }

        private void ExecuteCommand(JsonDictionary command)
        {
            // The map is rebuilt on each call. An unknown command_type throws KeyNotFoundException
            // from the indexer.
            Dictionary<string, Action<JsonDictionary>> commands =
                new Dictionary<string, Action<JsonDictionary>>
                {
                    {"focus", this.ExecuteCommandFocus},
                    {"click", this.ExecuteCommandClick},
                    {"image", this.ExecuteCommandImage},
                    {"talk", this.ExecuteCommandTalk},
                    {"arrow", this.ExecuteCommandArrow},
                    {"wait", this.ExecuteCommandWait},
                    {"checkpoint", this.ExecuteCommandCheckPoint},
                    {"close", this.ExecuteCommandClose},
                    {"view", this.ExecuteCommandView},
                    {"quest", this.ExecuteCommandQuest},
                    {"resume", this.ExecuteCommandResume},
                    {"movie", this.ExecuteCommandMovie},
                    {"complete", this.ExecuteCommandComplete},
                    {"cover", this.ExecuteCommandCover},
                    {"delete", this.ExecuteCommandDelete},
                    {"circle", this.ExecuteCommandCircle},
                    {"waiting", this.ExecuteCommandWaiting},
                    {"api", this.ExecuteCommandApi},
                };

            string cmd = (string) command["command_type"];
            commands[cmd].Invoke(command);
        }

        /// <summary>
        /// 画面を暗転させるかどうか
        /// : "focus":
        /// </summary>
        private void ExecuteCommandFocus(JsonDictionary command)
        {
            // Toggles the guard's darkening mask and moves on at once.
            rayguard.SetFocusActive((bool) command["focus"]);
            Next();
        }

        /// <summary>
        /// 画面をタップ必須にするかどうか
        /// : "click":
        /// {"x": 0, "y": 0, "width": 0, "height": 0}
        /// </summary>
        private void ExecuteCommandClick(JsonDictionary command)
        {
            // Stops the chain: nothing calls Next until OnClick or OnCheckPoint runs.
            _isInputWaiting = true;

            // Without a rect the whole guard is tappable, and any tap on it advances.
            if (!command.ContainsKey("x"))
            {
                // タップ可能
                rayguard.SetButtonInteractable(true);
            }
            else
            {
                // With a rect the panels leave that area open and their buttons become
                // non-interactable, so they no longer raise OnClick. The step then advances only
                // when other code calls OnClick or OnCheckPoint. For example,
                // {x:100,y:50,width:200,height:100} opens a 200 by 100 hole.
                rayguard.SetThroughArea(new Rect((int) command["x"], (int) command["y"], (int) command["width"],
                    (int) command["height"]));
                rayguard.SetButtonInteractable(false);
            }
        }

        /// <summary>
        /// 画像を表示するかどうか
        /// : "image":
        /// {"image_name":"xxxxxx"}
        /// </summary>
        private void ExecuteCommandImage(JsonDictionary command)
        {
            // フェード用
            var color = image.color;
            // Alpha starts at 0 so the tween in the coroutine fades the image in from transparent.
            color.a = 0.0f;
            image.color = color;

            // An image command without image_name hides the backdrop and image and continues.
            if (!command.ContainsKey("image_name"))
            {
                this.blackBG.SetActive(false);
                this.image.gameObject.SetActive(false);
                Next();
                return;
            }

            this.blackBG.SetActive(true);
            // Guard taps stay disabled and the fairy hidden until a later click command without a
            // rect, or a talk command, restores them.
            rayguard.SetButtonInteractable(false);
            fairy.SetActive(false); // 早送りで回避。嫌なら口パク手法を取る。
            this.image.gameObject.SetActive(true);
            StartCoroutine(ExecuteCommandImage(command["image_name"].ToString()));
        }

        /// <summary>
        /// The yield ends at once. The chain resumes from the asset callback, which sets the
        /// sprite, closes the loading overlay and fades alpha to 1 over 0.5 s, calling Next when
        /// the fade completes.
        /// </summary>
        private IEnumerator ExecuteCommandImage(string url)
        {
            SingletonComponent<ModalService>.Instance.OpenLoading();

            SingletonComponent<AssetBundleService>.Instance.LoadAssetAsync<Sprite>(
                ImageHelper.GetTutorialImagePath(tutorialId, url),
                delegate(Sprite getImage)
                {
                    this.image.sprite = getImage;
                    TweenA.Add(this.image.gameObject, 0.5f, 1f).Then(this.OnCompletedImageFadeIn);
                    SingletonComponent<ModalService>.Instance.CloseLoading(false);
                }, BundleCacheLevel.MIN, true);

            yield break;
        }

        private void OnCompletedImageFadeIn()
        {
            Next();
        }

        /// <summary>
        /// 吹き出しを表示するかどうか
        /// : "talk":
        /// {"text":"asdfas", "face_name":"asasasa", "x":0, "y":0, "mirror":0}
        /// </summary>
        private void ExecuteCommandTalk(JsonDictionary command)
        {
            // SetFairy returns true only when the fairy was shown or moved. In that case Next
            // waits for the 0.1 s fade-in; otherwise it runs at once.
            if (SetFairy(command)) StartFairyFadeIn();
            else Next();
        }

        private bool SetFairy(JsonDictionary command)
        {
            if (fairy == null)
            {
                return false;
            }

            var pos = fairy.transform.localPosition;

            // Face, text and mirror are applied even when the position check below returns false.
            fairy.ChangeFace((string) command["face_name"]);
            fairy.SetMessage((string) command["text"]);
            var isMirror = command.ContainsKey("mirror") ? (int) command["mirror"] : 0;
            fairy.SetMirror(isMirror > 0);

            // If the fairy is already visible at the same position, there is no fade, so
            // consecutive lines in one spot just replace the text.
            if (fairy.gameObject.activeSelf && pos.x == (float) command["x"] && pos.y == (float) command["y"])
            {
                return false;
            }

            fairy.gameObject.SetActive(true);

            pos.x = (float) command["x"];
            pos.y = (float) command["y"];
            fairy.transform.localPosition = pos;
            return true;
        }

        private void StartFairyFadeIn()
        {
            // Fades from alpha 0 up to the current alpha over 0.1 s. iTween calls
            // OnCompletedFairyFadeIn on this GameObject by name, so renaming that method stops the
            // chain after a talk.
            iTween.FadeFrom(fairy.gameObject,
                iTween.Hash("alpha", 0, "easeType", "linear", "time", 0.1f, "oncompletetarget", gameObject,
                    "oncomplete", "OnCompletedFairyFadeIn"));
        }

        private void OnCompletedFairyFadeIn()
        {
            Next();
        }

        /// <summary>
        /// arrow表示
        /// : "arrow":
        /// {"angle":0, "x":0, "y":0}
        /// </summary>
        /// <param name="command"></param>
        private void ExecuteCommandArrow(JsonDictionary command)
        {
            // The arrow command never waits; it only places or hides the arrow.
            if (arrow == null)
            {
                Next();
                return;
            }

            // A command without angle hides the arrow.
            if (!command.ContainsKey("angle"))
            {
                arrow.SetActive(false);
                Next();
                return;
            }

            SetArrow((int) command["angle"], (int) command["x"], (int) command["y"]);
            Next();
        }

        /// <summary>
        /// Sets the z rotation in world euler angles and the position in local space. The arrow
        /// stays visible until a tap or checkpoint resumes the chain or another arrow command hides
        /// it.
        /// </summary>
        private void SetArrow(int angle, int x, int y)
        {
            if (arrow == null)
            {
                return;
            }

            arrow.SetActive(true);
            var angles = arrow.transform.eulerAngles;
            var pos = arrow.transform.localPosition;

            angles.z = angle;
            pos.x = x;
            pos.y = y;

            arrow.transform.eulerAngles = angles;
            arrow.transform.localPosition = pos;
        }

        /// <summary>
        /// 何秒間何もない時間を挟むか
        /// : "wait":
        /// {"time":500} ms
        /// </summary>
        private void ExecuteCommandWait(JsonDictionary command)
        {
            // time is in milliseconds, so 500 becomes 0.5 s before Next runs.
            float waitSec = (int) command["time"] * 0.001f;

            Observable.Timer(TimeSpan.FromSeconds(waitSec)).Subscribe(_ => { this.Next(); });
        }

        /// <summary>
        /// チュートリアル進捗保存
        /// </summary>
        private void ExecuteCommandCheckPoint(JsonDictionary command)
        {
            // A checkpoint without point continues without saving.
            if (!command.ContainsKey("point"))
            {
                this.Next();
                return;
            }

            RpcService service = SingletonComponent<RpcService>.Instance;
            // tutorialPoint changes only after the server acknowledges the save, so
            // GetTutorialPoint reports the last acknowledged point, or 1 right after
            // StartTutorial.
            service.Call(Quavibex.Commands.Tutorial.SetFirstTutorialProgress((int) command["point"]),
                (_) =>
                {
                    this.tutorialPoint = (int) command["point"];
                    Next();
                });
        }

        /// <summary>
        /// : "close":
        /// </summary>
        private void ExecuteCommandClose(JsonDictionary command)
        {
            // A fixed 0.2 s pause before continuing.
            Observable.Timer(TimeSpan.FromSeconds(0.2f)).Subscribe(_ => { this.Next(); });
        }

        /// <summary>
        /// 画面に何かのViewを挿しこむ
        /// : "view":
        /// {"view_name":"home"}
        /// </summary>
        private void ExecuteCommandView(JsonDictionary command)
        {
            // Each of these view changes resumes the chain from its completion callback.
            switch ((string) command["view_name"])
            {
                case "allUnit":
                    SingletonComponent<ViewService>.Instance.ChangeView(new AllUnitView.Context(),
                        () => { Next(); });
                    break;
                case "collection":
                    SingletonComponent<ViewService>.Instance.ChangeView(new CollectionView.Context(),
                        () => { Next(); });
                    break;
                case "gacha_select_generation_1":
                    SingletonComponent<ViewService>.Instance.ChangeView(new GachaSelectGeneration1View.Context(),
                        () => { Next(); });
                    break;
                case "mypage":
                    SingletonComponent<ViewService>.Instance.ChangeView(new HomeView.Context(),
                        () => { Next(); });
                    break;
            }
        }

        /// <summary>
        /// クエスト指令
        /// : "quest":
        /// {"chapter":0, "stage":0} -- -1;hidden
        /// </summary>
        private void ExecuteCommandQuest(JsonDictionary command)
        {
        }

        private void OnLoadTutorialStages(JsonDictionary command, JsonCollection stages)
        {
            // First throws InvalidOperationException when no entry's stage_id matches the
            // command's stage.
            JsonDictionary stage =
                (JsonDictionary) stages.First(a => (int) a["stage_id"] == (int) command["stage"]);
            // Builds a special-quest config from the command's chapter and stage, deck index 0 and
            // the matched stage's quest_name, then continues.
            JsonDictionary questConfig = (JsonDictionary) Json.Deserialize("{}");
            questConfig.AddObject("quest_kind", "special");
            questConfig.AddObject("chapter_id", command["chapter"]);
            questConfig.AddObject("stage_id", command["stage"]);
            questConfig.AddObject("deck_index", 0);
            questConfig.AddObject("quest_name", stage["quest_name"]);
            Next();
        }

        /// <summary>
        /// : "resume":
        /// </summary>
        private void ExecuteCommandResume(JsonDictionary command)
        {
        }

        /// <summary>
        /// ムービー再生
        /// : "movie":
        /// </summary>
        private void ExecuteCommandMovie(JsonDictionary command)
        {
            // The chain resumes only when the movie view raises onCloseEvent, not when the view
            // change finishes.
            var context = new MovieView.Context();
            context.onCloseEvent += this.OnEndMovie;
            SingletonComponent<ViewService>.Instance.ChangeView(context, null);
        }

        private void OnEndMovie()
        {
            this.Next();
        }

        /// <summary>
        /// チュートリアル完了
        /// : "complete":
        /// </summary>
        private void ExecuteCommandComplete(JsonDictionary command)
        {
            var service = SingletonComponent<RpcService>.Instance;
            // Continues after the server confirms completion, so commands after this one still
            // run.
            service.Call(Quavibex.Commands.Tutorial.Complete(this.tutorialId), this.OnComplete);
        }

        private void OnComplete(JsonObject result)
        {
            this.Next();
        }

        /// <summary>
        /// Skip path: goes straight to OnEnd, because Next would return early while isSkip is set.
        /// </summary>
        private void OnCompleteSkip(JsonObject result)
        {
            this.OnEnd();
        }

        /// <summary>
        /// :"cover"
        /// </summary>
        private void ExecuteCommandCover(JsonDictionary command)
        {
            // Advances immediately without changing the screen.
            Next();
            return;
        }

        /// <summary>
        /// 妖精消す
        /// :"delete"
        /// </summary>
        private void ExecuteCommandDelete(JsonDictionary command)
        {
            // Hides the fairy's character and marks it inactive. The fairy GameObject itself stays
            // active.
            fairy.SetActive(false);
            Next();
        }

        /// <summary>
        /// 焦点合わせ
        /// : "circle":
        /// {"x":0.0, "y":0.0, "x_scale":2.0, "y_scale":2.0}
        /// </summary>
        private void ExecuteCommandCircle(JsonDictionary command)
        {
            // Without x the highlight image is hidden; the through area is left as it is.
            if (!command.ContainsKey("x"))
            {
                rayguard.SetAreaDelete();
                Next();
                return;
            }
            // Positions and scales the highlight image in local units, then continues.
            rayguard.SetViewArea((float) command["x"], (float) command["y"], (float) command["x_scale"],
                (float) command["y_scale"]);
            Next();
        }

        /// <summary>
        /// 処理中
        /// : "waiting"
        /// </summary>
        /// <param name="command"></param>
        private void ExecuteCommandWaiting(JsonDictionary command)
        {
            // Stops the chain and hides every guard button until ResumeTutorial is called.
            isTutorialWaiting = true;
            rayguard.SetButtonActive(false);
        }

        /// <summary>
        /// 汎用的なapi叩きたい場合
        /// : "api"
        /// </summary>
        private void ExecuteCommandApi(JsonDictionary command)
        {
            if (!command.ContainsKey("api_name"))
            {
                Next();
                return;
            }

            switch (command["api_name"].ToString())
            {
                // quest_bet_full_recovery is the only API name handled; it continues after the RPC
                // returns. A missing or other name continues at once.
                case "quest_bet_full_recovery":
                    RpcService service = SingletonComponent<RpcService>.Instance;
                    service.Call(Quavibex.Commands.Tutorial.QuestBetFullRecovery(), delegate(JsonObject _)
                    {
                        Next();
                    });
                    break;
                default:
                    Next();
                    break;
            }
        }

        public int GetTutorialPoint()
        {
            return tutorialPoint;
        }

        public void ResumeTutorial()
        {
            // Ignored unless a waiting command is pending, so a stray call cannot skip a command.
            if (!isTutorialWaiting)
            {
                return;
            }

            isTutorialWaiting = false;
            rayguard.SetButtonActive(true);
            // これで決め打ち
            Next();
        }
    }
}
