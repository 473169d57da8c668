/*
 * Plays a scripted conversation scene by stepping through a list of JSON commands kept in the
 * shared quest state, one index at a time. Each command goes to a character, background,
 * foreground, sound, fade, color, shake, selection, wait or jump handler. ExecuteNextCommand
 * advances the index and dispatches. Handlers either chain into it again or call FinishProcessing,
 * which clears the busy flag so a click, the auto timer or the per-frame update stream can
 * advance. Selections and route jumps swap in a script fetched by RPC, while battle and end
 * commands hand control to other views after storing the resume position in the shared state.
 * Static mode flags and the static auto timer outlive any one instance and are restored by
 * ResetStaticParam on exit paths.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using Uween;
using Quavibex.Models;

namespace Quavibex
{
    public class TalkView : ViewBase
    {
        /// <summary>
        /// Carries the shared quest state and an optional resume action into OnViewDidLoad; when
        /// onAdd is set, loading runs it instead of loading scripts.
        /// </summary>
        public class Context : ViewContext
        {
            public readonly QuestShared shared;
            public readonly Action onAdd;
            public readonly bool isDemoCollection;

            public Context()
            {
            }

            /// <summary>
            /// A true isDemoCollection writes the demo flags through to the passed shared state, so
            /// shared must be non-null in that case.
            /// </summary>
            public Context(QuestShared shared, Action onAdd = null, bool isDemoCollection = false)
            {
                this.shared = shared;
                this.onAdd = onAdd;
                if (isDemoCollection)
                {
                    this.shared.IsDemo = true;
                    this.shared.IsDemoCollection = true;
                }
            }

            /// <summary>
            /// Resume form: shared stays null, so OnViewDidLoad initializes with a fresh
            /// QuestShared before running onAdd.
            /// </summary>
            public Context(Action onAdd)
            {
                this.onAdd = onAdd;
            }
        }

        /// <summary>
        /// Index into jsonScripts of the command being processed; it may run past the end, where
        /// GetCommand reports end and GetArgs returns null.
        /// </summary>
        private int scriptsProcessingPosition;
        /// <summary>
        /// Runs wait commands; clicks, Fast mode, end and FinishProcessing call InvokeCallback on
        /// it to cut a running wait short.
        /// </summary>
        private Wait waitManager = new Wait();

        [SerializeField]
        private Canvas canvas;
        [SerializeField]
        private GameObject textManager;
        [SerializeField]
        private GameObject backgroundManager;
        [SerializeField]
        private GameObject foregroundManager;
        [SerializeField]
        private SelectionManager selectionManager;
        [SerializeField]
        private CharacterManager characterManager;
        [SerializeField]
        private GameObject effectManager;
        [SerializeField]
        private Image fadeImage;
        [SerializeField]
        private GameObject scenarioWindow;
        [SerializeField]
        private Button clickableArea;
        [SerializeField]
        private OptionButtonManager optionButtonManager;
        private IDisposable optionButtonStream;

        /// <summary>
        /// True while selection buttons are shown; clicks and auto play do not advance until Play
        /// or InnerGetNextScenario clears it.
        /// </summary>
        private bool isSelectionWaiting;
        /// <summary>
        /// Set by every ExecuteCommand call and cleared by FinishProcessing, by a click during
        /// character animation, or after a new script loads; while set, clicks and auto play do not
        /// advance.
        /// </summary>
        private bool isProcessing;
        /// <summary>
        /// Set when a battle view is requested so clicks and auto play stop advancing this
        /// instance.
        /// </summary>
        private bool isBattleWaiting;
        public Action endCallback;
        /// <summary>
        /// Static mode flags shared by every instance; they decide where battle, end and selection
        /// handling lead, and ResetStaticParam restores their defaults.
        /// </summary>
        public static bool isChecker;
        public static bool isCouplingQuest;
        public static bool isCollection;
        public static bool isGiveUp = false;
        /// <summary>
        /// Current play mode, checked every frame by the update stream from Initialize and by most
        /// advance paths.
        /// </summary>
        public static TalkPlayMode playMode;
        /// <summary>
        /// Pending one-shot auto-advance timer; non-null means an advance is already scheduled,
        /// which AutoPlayIfNeeded uses to avoid stacking timers.
        /// </summary>
        public static IDisposable auto;

        private QuestShared shared;

        /// <summary>
        /// These three properties read and write fields of shared, so the current script and both
        /// branch scripts live in the shared state across view changes.
        /// </summary>
        private JsonCollection jsonScripts {
            get { return shared.Commands; }
            set { shared.Commands = value; }
        }
        /// <summary>
        /// Holds the script loaded without a jump id; jumps with branch scenario return to it.
        /// </summary>
        private JsonCollection jsonScriptsBeforeSelection {
            get { return shared.BeforeSelectionCommands; }
            set { shared.BeforeSelectionCommands = value; }
        }
        /// <summary>
        /// Holds a script loaded with a jump id or fetched after a choice; route jumps use it.
        /// </summary>
        private JsonCollection jsonScriptsAfterSelection {
            get { return shared.AfterSelectionCommands; }
            set { shared.AfterSelectionCommands = value; }
        }

        private bool isInit = false;
        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check; raised with the
        /// route number and jump id of a selection clicked in checker mode.
        /// </summary>
        public event Action<int, string> OnNextCommandEvent = (i, j) => { };
        private IDisposable seStream;
        private IDisposable soundStream;
        /// <summary>
        /// Plays done so far for the current play_se command, reset to 0 when the requested count
        /// is reached.
        /// </summary>
        private int seTimes;

        /// <summary>
        /// Restores every static flag to its default and cancels any pending auto timer, so the
        /// next scene does not inherit modes.
        /// </summary>
        public static void ResetStaticParam()
        {
            isGiveUp = false;
            isChecker = false;
            isCouplingQuest = false;
            isCollection = false;
            playMode = TalkPlayMode.Normal;
            if (auto != null)
            {
                auto.Dispose();
                auto = null;
            }
        }

        /// <summary>
        /// Disposes this instance's per-frame and sound-effect subscriptions and asks the hide
        /// components to drop theirs; each field is nulled, so a second call does nothing extra.
        /// </summary>
        public void ResetStream()
        {
            if (optionButtonStream != null)
            {
                optionButtonStream.Dispose();
                optionButtonStream = null;
            }
            if (seStream != null)
            {
                seStream.Dispose();
                seStream = null;
            }
            if (soundStream != null)
            {
                soundStream.Dispose();
                soundStream = null;
            }
            if (backgroundManager != null)
                backgroundManager.GetComponent<HideBackground>().ResetStream();
            if (foregroundManager != null)
                foregroundManager.GetComponent<HideForeground>().ResetStream();
        }

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // Streams from an earlier load are dropped before Initialize subscribes new ones.
            ResetStream();
            isGiveUp = false;
            var context = viewLoadEvent.GetContext<Context>();
            Initialize(context.shared);
            // TalkCommand reports back through these static callbacks, so they are rebound to the
            // current instance on each load.
            TalkCommand.continueCallback = ExecuteNextCommand;
            TalkCommand.endCallback = FinishProcessing;
            if (context.onAdd != null)
            {
                // 会話画面からの再開
                context.onAdd();
                yield break;
            }
            // Raw response data takes priority over shared.Commands; its commands entry may be a
            // list or a dictionary, and the dictionary form is converted to a list first.
            var jsonCommands = context.shared.Commands;
            if (shared.Raw != null && shared.Raw.ContainsKey("commands"))
            {
                var commands = shared.Raw["commands"];
                jsonCommands = commands.IsCollection ? commands.collection : TalkCommandHelper.Dictionary2Collection((JsonDictionary)commands);
            }

            SingletonComponent<ModalService>.Instance.OpenLoadingTips();
            // The loading tips stay open until every asset bundle the script needs has loaded.
            yield return LoadScripts(jsonCommands);
            SingletonComponent<ModalService>.Instance.CloseLoadingTips(false);
        }

        /// <summary>
        /// Starts playback once the view becomes active, but only when a script is present; with
        /// jsonScripts null nothing plays here.
        /// </summary>
        public override void OnViewDidChange()
        {
            if (!isInit)
                isInit = true;
            if (jsonScripts != null)
                Play();
        }

        /// <summary>
        /// The background and foreground registries are static, so they are cleared here to keep a
        /// later talk view from seeing stale entries.
        /// </summary>
        public override void OnViewWillRemove()
        {
            ShowBackground.Backgrounds.Clear();
            ShowForeground.Foregrounds.Clear();
        }

        /// <summary>
        /// Handed to the option buttons as their callback. Does nothing when the current or next
        /// command is battle. In Fast mode it first completes character animations, with
        /// ExecuteNextCommand as their callback, and ends any wait, then starts the auto timer if
        /// nothing is busy.
        /// </summary>
        public void StartAutoPlay()
        {
            if (GetCommand() == "battle" || GetNextCommand() == "battle")
                return;
            if (playMode == TalkPlayMode.Fast)
            {
                characterManager.FinishAnimation(ExecuteNextCommand);
                waitManager.InvokeCallback();
            }
            if (!isProcessing && characterManager.ProcessingCommandBuffer == 0)
                AutoPlayIfNeeded();
        }

        void Initialize(QuestShared shared = null)
        {
            this.shared = shared ?? new QuestShared();
            // Clicks are ignored until a script is present.
            clickableArea.OnClickAsObservable()
                .Where((_) => jsonScripts != null)
                .Subscribe((_) => { OnClick(); });
            optionButtonManager.Initialize(this.shared.IsDemo, StartAutoPlay);
			// Runs every frame for the life of this component. It hides the scenario window in
			// HideWindow mode, and while idle it turns pending pull-out or end requests into
			// confirmation popups and keeps Auto or Fast play moving.
			optionButtonStream = this.UpdateAsObservable ()
				.Subscribe ((__) => {
 					scenarioWindow.SetActive(playMode != TalkPlayMode.HideWindow);
					if (isInit && !isProcessing && characterManager.ProcessingCommandBuffer == 0) {
						if(playMode == TalkPlayMode.PullOutWaiting)
							ShowPullOutPopupIfNeeded(FinishProcessing);
						if(playMode == TalkPlayMode.EndWaiting)
							ShowEndPopupIfNeeded(FinishProcessing);
						if (playMode == TalkPlayMode.Auto || playMode == TalkPlayMode.Fast)
							AutoPlayIfNeeded();
					}
				})
			;
            isInit = true;
        }

        public IEnumerator LoadScripts(JsonCollection scripts, string jumpId = "")
        {
            jsonScripts = scripts;
            // With no jump id the script becomes the before-selection branch and playback resumes
            // at shared.ScriptsProcessingPosition; with a jump id it becomes the after-selection
            // branch instead.
            jsonScriptsBeforeSelection = jumpId == string.Empty ? jsonScripts : jsonScriptsBeforeSelection;
            jsonScriptsAfterSelection = jumpId != string.Empty ? jsonScripts : jsonScriptsAfterSelection;
            // With a jump id, playback starts at the entry whose id matches; for example, a jump
            // id matching no entry makes FindIndex return -1, so the position falls back to 0.
            scriptsProcessingPosition = jumpId != string.Empty ? jsonScripts.FindIndex(i => (string)i["id"] == jumpId) == -1 ? 0 : jsonScripts.FindIndex(i => (string)i["id"] == jumpId) : shared == null ? 0 : shared.ScriptsProcessingPosition;
            yield return LoadResources();
        }

        IEnumerator LoadResources()
        {
            var aseetService = SingletonComponent<AssetBundleService>.Instance;
            using (var unifier = new CoroutineUnifier(aseetService))
            {
                // These three bundles are queued for every script regardless of its content.
                unifier.Add(aseetService.LoadAssetBundleAsyncCoroutine("AnimateBG", null, BundleCacheLevel.MIN, true));
                unifier.Add(aseetService.LoadAssetBundleAsyncCoroutine("Foreground", null, BundleCacheLevel.MIN, true));
                unifier.Add(aseetService.LoadAssetBundleAsyncCoroutine("ScenarioSE", null, BundleCacheLevel.MIN, true));

                // Queues bundles only for commands whose card id is above 0. Names ending in
                // _character get the full character bundle, and names containing _voice get the
                // voice bundle. Background and foreground commands match but queue nothing.
                // Example: enter_character with card id 12 queues CharactersFull/12.
                for (int i = 0; i < jsonScripts.Count; i++)
                {
                    var raw = jsonScripts[i];
                    var command = (string)raw["command"];
                    var args = (JsonObject)raw["args"];

                    if (System.Text.RegularExpressions.Regex.IsMatch(command, "_character$"))
                    {
                        var cardId = CharacterManager.GetCardId(args);
                        if (cardId > 0)
                        {
                            unifier.Add(aseetService.LoadAssetBundleAsyncCoroutine(string.Format("CharactersFull/{0}", cardId), null, BundleCacheLevel.MIN, true));
                        }
                    }
                    else if (System.Text.RegularExpressions.Regex.IsMatch(command, "_background$"))
                    {
                    }
                    else if (System.Text.RegularExpressions.Regex.IsMatch(command, "_foreground$"))
                    {
                    }
                    else if (System.Text.RegularExpressions.Regex.IsMatch(command, "_voice"))
                    {
                        var cardId = CharacterManager.GetCardId(args);

                        if (cardId > 0)
                        {
                            var bundlePath = string.Format("Voice/{0}", cardId.ToString());
                            unifier.Add(aseetService.LoadAssetBundleAsyncCoroutine(bundlePath, null, BundleCacheLevel.MIN, true));
                        }
                    }
                }
                // All queued loads run together and the coroutine resumes only after every one
                // finishes; the using block then disposes the unifier.
                yield return unifier.Wait();
            }
        }

        public void Play()
        {
            // In demo mode the prologue window is shown with DemoFinish as its callback.
            if (shared.IsDemo)
                SingletonComponent<ModalService>.Instance.SetPrologueWindow(DemoFinish);

            // Leftover selection buttons are removed and selection waiting is cleared so playback
            // can advance.
            selectionManager.DestroySelectionButtonAll();
            isSelectionWaiting = false;

            // The window's images and texts fade from alpha 0 to 1 over 0.5 seconds, but only when
            // some command carries non-empty text.
            if (jsonScripts.Find(i => !string.IsNullOrEmpty((string)i["text"])) != null)
            {
                var imageComponents = scenarioWindow.GetComponentsInChildren<Image>();
                foreach (var imageComponent in imageComponents)
                {
                    TweenA.Add(imageComponent.gameObject, 0.5f, 1f).From(0).Then(() =>
                    {

                    });
                }
                var textComponents = scenarioWindow.GetComponentsInChildren<Text>();
                foreach (var textComponent in textComponents)
                {
                    TweenA.Add(textComponent.gameObject, 0.5f, 1f).From(0).Then(() =>
                    {

                    });
                }
            }
            // Dispatch starts at the current position without advancing it, unlike
            // ExecuteNextCommand.
            ExecuteCommand(GetCommand(), GetArgs());
        }

        public void OnClick()
        {
            // Clicks do nothing until a background exists.
            if (backgroundManager.transform.childCount == 0)
                return;
            SingletonComponent<SoundService>.Instance.StopSound(SoundService.AudioSourceChannel.VOICE_01);
            SingletonComponent<SoundService>.Instance.StopSound(SoundService.AudioSourceChannel.VOICE_02);
            // Leaving HideWindow mode or ending a running wait consumes the click. Otherwise any
            // auto timer is cancelled, and the click then either completes animations or advances.
            if (playMode == TalkPlayMode.HideWindow) {
                playMode = TalkPlayMode.Normal;
                return;
            }
            if (waitManager.Stream != null) {
                waitManager.InvokeCallback();
                return;
            }
            if (auto != null)
            {
                auto.Dispose();
                auto = null;
            }
            // While character animations run, the click only finishes them with the current
            // command's callback. A line with text then stays on screen until the next click, and
            // an empty one advances.
            if (characterManager.ProcessingCommandBuffer > 0)
            {
                isProcessing = false;
                characterManager.FinishAnimation(GetCallback(GetCommand()));
            }
            else if (!isSelectionWaiting && !isBattleWaiting && !isProcessing && characterManager.ProcessingCommandBuffer == 0)
                ExecuteNextCommand();
        }

        /// <summary>
        /// Turns a pending pull-out request into a modal confirm view that gets the end callback,
        /// the given not-end callback and the boxes. It then drops back to Normal mode, releases
        /// the button and returns true so callers stop advancing.
        /// </summary>
        private bool ShowPullOutPopupIfNeeded(Action callback)
        {
            if (playMode != TalkPlayMode.PullOutWaiting)
                return false;
            var context = new PullOutConfirmView.Context();
            context.endCallback = endCallback;
            context.notEndCallback = callback;
            context.boxes = shared.Boxes;
            SingletonComponent<ViewService>.Instance.AddModalView(context);
            playMode = TalkPlayMode.Normal;
            optionButtonManager.pulloutButton.ReleaseSelectedState();
            return true;
        }

        /// <summary>
        /// Same pattern as the pull-out popup for a pending end request, without boxes.
        /// </summary>
        private bool ShowEndPopupIfNeeded(Action callback)
        {
            if (playMode != TalkPlayMode.EndWaiting)
                return false;
            var context = new EndConfirmView.Context();
            context.endCallback = endCallback;
            context.notEndCallback = callback;
            SingletonComponent<ViewService>.Instance.AddModalView(context);
            playMode = TalkPlayMode.Normal;
            optionButtonManager.endButton.ReleaseSelectedState();
            return true;
        }

        /// <summary>
        /// Schedules one advance after 1 second in Auto mode or 0.1 seconds in Fast mode. Nothing
        /// is scheduled while a selection or battle waits, no background exists, a command or
        /// animation is busy, or a timer is already pending. The timer clears auto before advancing
        /// so the next idle frame can schedule again.
        /// </summary>
        public void AutoPlayIfNeeded()
        {
            if(playMode != TalkPlayMode.Fast && playMode != TalkPlayMode.Auto)
                return;
            if (isSelectionWaiting || isBattleWaiting)
                return;
            if (backgroundManager.transform.childCount == 0)
                return;
            if (isProcessing || characterManager.ProcessingCommandBuffer != 0)
                return;
            if (auto != null)
                return;
            waitManager.InvokeCallback();
            var delay = playMode == TalkPlayMode.Auto ? 1f : 0.1f;
            auto = Observable.Timer(TimeSpan.FromSeconds(delay))
                .Subscribe((_) =>
                {
                    if (auto != null)
                    {
                        auto.Dispose();
                        auto = null;
                    }
                    ExecuteNextCommand();
                })
            ;
        }

        /// <summary>
        /// Works like AutoPlayIfNeeded without its guards: it disposes any existing timer and
        /// always schedules a new one using the same delays.
        /// </summary>
        public void ResetAutoPlay()
        {
            if (auto != null)
                auto.Dispose();
            var delay = playMode == TalkPlayMode.Auto ? 1f : 0.1f;
            auto = Observable.Timer(TimeSpan.FromSeconds(delay))
                .Subscribe((_) =>
                {
                    if (auto != null)
                    {
                        auto.Dispose();
                        auto = null;
                    }
                    ExecuteNextCommand();
                })
            ;
        }

        /// <summary>
        /// Returns null once the position is past the end.
        /// </summary>
        string GetScriptId()
        {
            return scriptsProcessingPosition < jsonScripts.Count ? (string)jsonScripts[scriptsProcessingPosition]["id"] : null;
        }

        /// <summary>
        /// Past the end the command reads as end, so a script without an explicit end still
        /// finishes. When shared.Skip is set, skippable commands are stepped over by moving the
        /// position, so this call can change scriptsProcessingPosition. Example: Skip on, entries 3
        /// and 4 skippable, 5 text; a call at 3 leaves the position at 5 and returns text.
        /// </summary>
        string GetCommand()
        {
            var command = scriptsProcessingPosition < jsonScripts.Count ? (string)jsonScripts[scriptsProcessingPosition]["command"] : "end";
            if (shared.Skip && TalkCommandHelper.CheckSkippable(command))
            {
                scriptsProcessingPosition++;
                return GetCommand();
            }
            return command;
        }

        /// <summary>
        /// Looks one entry ahead without applying skip rules; used to chain consecutive selections
        /// and to refuse auto play next to a battle.
        /// </summary>
        string GetNextCommand()
        {
            return scriptsProcessingPosition + 1 < jsonScripts.Count ? (string)jsonScripts[scriptsProcessingPosition + 1]["command"] : "end";
        }

        JsonObject GetArgs()
        {
            return scriptsProcessingPosition < jsonScripts.Count ? jsonScripts[scriptsProcessingPosition]["args"] : null;
        }

        /// <summary>
        /// Converts &lt;br&gt; markers to newlines; it indexes the current entry directly, so the
        /// position must lie within the script.
        /// </summary>
        string GetText()
        {
            var text = (string)jsonScripts[scriptsProcessingPosition]["text"];
            return text.Replace("<br>", "\n");
        }

        /// <summary>
        /// For dialogue commands, a line with text ends in FinishProcessing and waits for a click
        /// or the timer, while an empty line moves on by itself; other commands continue at once.
        /// Example: exit_character with empty text calls ExecuteNextCommand when its animation
        /// ends.
        /// </summary>
        Action GetCallback(string command)
        {
            switch (command)
            {
                case "text":
                case "enter_character":
                case "exit_character":
                    return GetText() != string.Empty ? FinishProcessing : new Action(ExecuteNextCommand);
                default: return ExecuteNextCommand;
            }
        }

        public void ExecuteNextCommand()
        {
            // A pending pull-out or end request opens its popup and stops advancing here, with
            // this method passed as the popup's not-end callback.
            if (ShowPullOutPopupIfNeeded(ExecuteNextCommand) || ShowEndPopupIfNeeded(ExecuteNextCommand))
                return;
            scriptsProcessingPosition++;
            ExecuteCommand(GetCommand(), GetArgs());
            // In Fast mode the newly started command's animations and waits are completed
            // immediately.
            if (playMode == TalkPlayMode.Fast)
            {
                characterManager.FinishAnimation(FinishProcessing);
                waitManager.InvokeCallback();
            }
        }

        /// <summary>
        /// Marks the current command done and ends any wait. In Auto or Fast mode it also schedules
        /// the next advance unless one is pending or a selection or battle waits.
        /// </summary>
        public void FinishProcessing()
        {
            isProcessing = false;
            waitManager.InvokeCallback();
            if(playMode == TalkPlayMode.Auto || playMode == TalkPlayMode.Fast)
                if(auto == null && !isSelectionWaiting && !isBattleWaiting)
                    ResetAutoPlay();
        }

        void ExecuteCommand(string command, JsonObject args)
        {
            // The busy flag stays set through chained ExecuteNextCommand calls until
            // FinishProcessing or a click clears it.
            isProcessing = true;
            switch (command)
            {
                case "text":
                    characterManager.ShowText(args, GetText(), GetCallback(command));
                    characterManager.ChangeExpression(args);
                    break;
                case "enter_character":
                    characterManager.EnterCharacter(args, GetText(), GetCallback(command));
                    break;
                case "exit_character":
                    characterManager.ExitCharacter(args, GetText(), GetCallback(command));
                    break;
                case "show_background":
                    backgroundManager.GetComponent<ShowBackground>().Invoke(args);
                    break;
                case "hide_background":
                    backgroundManager.GetComponent<HideBackground>().Invoke(args);
                    break;
                case "show_foreground":
                    foregroundManager.GetComponent<ShowForeground>().Invoke(args);
                    break;
                case "hide_foreground":
                    foregroundManager.GetComponent<HideForeground>().Invoke(args);
                    break;
                case "play_bgm":
                    PlayBgm(args, GetCallback(command));
                    break;
                case "stop_bgm":
                    StopBgm(args, GetCallback(command));
                    break;
                // Sound effects play only outside Auto and Fast modes; those modes move straight
                // to the next command.
                case "play_se":
                    if(playMode != TalkPlayMode.Fast && playMode != TalkPlayMode.Auto)
                        StartCoroutine(PlaySe(args));
                    else ExecuteNextCommand();
                    break;
                case "stop_se":
                    ExecuteNextCommand();
                    break;
                case "fade_in":
                    fadeImage.GetComponent<Fade>().FadeIn(args, GetCallback(command));
                    break;
                case "fade_out":
                    fadeImage.GetComponent<Fade>().FadeOut(args, GetCallback(command));
                    break;
                case "change_color":
                    canvas.GetComponent<ColorManager>().ChangeColor(args, GetCallback(command));
                    break;
                case "reset_color":
                    canvas.GetComponent<ColorManager>().ResetColor(args, GetCallback(command));
                    break;
                case "shake":
                    canvas.GetComponent<ShakeManager>().Shake(args, GetCallback(command));
                    break;
                // Consecutive selection commands chain so all their buttons appear together; after
                // the last one processing finishes and input waits for a button.
                case "selection":
                    isSelectionWaiting = true;
                    selectionManager.CreateSelectionButton(GetScriptId(), args, OnClickSelectionButton);
                    if (GetNextCommand() == "selection")
                        ExecuteNextCommand();
                    else FinishProcessing();
                    break;
                case "jump":
                    ProcessJumpCommand(args);
                    break;
                case "battle":
                    ExecuteBattleCommand(args);
                    break;
                case "wait":
                    waitManager.Process(args, GetCallback(command));
                    break;
                // Completes animations and waits, then takes the first matching exit. Checker mode
                // opens the checker view, coupling or collection calls endCallback, demo finishes
                // the demo, and tutorial finishes when the tutorial service reports already.
                // Otherwise the quest result is shown, but only if no selection is waiting.
                case "end":
                    characterManager.FinishAnimation(FinishProcessing);
                    waitManager.InvokeCallback();

                    if (isChecker)
                    {
                        SingletonComponent<ViewService>.Instance.ChangeView(new Development.ScenarioChecker.Context());
                    }
                    else if (isCouplingQuest || isCollection)
                    {
                        ResetStaticParam();
                        ResetStream();
                        endCallback();
                    }
                    else if (shared.IsDemo)
                    {
                        ResetStaticParam();
                        ResetStream();
                        DemoFinish();
                    }
                    else if (SingletonComponent<TutorialService>.Instance.already)
                    {
                        ResetStaticParam();
                        ResetStream();
                        TutorialFinish();
                    }
                    else if (!isSelectionWaiting)
                    {
                        ResetStaticParam();
                        ResetStream();
                        FinishScenario();
                    }
                    break;
                // Effects advance immediately, whereas stop_effect leaves the next step to another
                // caller.
                case "play_effect":
                    effectManager.GetComponent<PlayEffect>().Invoke(args);
                    ExecuteNextCommand();
                    break;
                case "stop_effect":
                    effectManager.GetComponent<StopEffect>().Invoke(args);
                    break;
                // Voice is skipped in Fast mode but plays in Auto; the card id comes from the
                // card_id field of the first argument.
                case "play_voice":
                    if(playMode != TalkPlayMode.Fast)
                        SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice((long)args[0]["card_id"], (long)args[1]);
                    ExecuteNextCommand();
                    break;
                // Unrecognized commands are passed over.
                default:
                    ExecuteNextCommand();
                    break;
            }
        }

        void ExecuteBattleCommand(JsonObject args)
        {
            // Checker, coupling and collection runs skip battles.
            if (isChecker || isCouplingQuest || isCollection)
            {
                SkipBattle();
                return;
            }
            // In demo mode the demo ends instead when DemoCount equals 5; otherwise the prologue
            // window is closed before the battle.
            if (shared.IsDemo)
            {
                if (shared.DemoCount == 5)
                {
                    DemoFinish();
                    return;
                }
                else
                {
                    SingletonComponent<ModalService>.Instance.ClosePrologueWindow();
                }
            }
            isBattleWaiting = true;
            // The position after the battle command is stored for resuming. The background comes
            // from args[1], or when empty from the one currently shown.
            shared.ScriptsProcessingPosition = scriptsProcessingPosition + 1;
            shared.BackgroundName = string.IsNullOrEmpty((string)args[1]) ? backgroundManager.GetComponent<ShowBackground>().ImageId : (string)args[1];
            shared.BgmName = (string)args[2];
            SingletonComponent<ViewService>.Instance.ChangeView(new BattleView.Context(shared));
        }

        /// <summary>
        /// Destroys every character, background and foreground and empties their registries. It
        /// also stops music, resets text and effects, then continues with the command after the
        /// battle.
        /// </summary>
        void SkipBattle()
        {
            foreach (var character in characterManager.Characters)
            {
                UnityEngine.Object.Destroy(character.Value.gameObject);
            }
            characterManager.Characters.Clear();
            foreach (Transform child in backgroundManager.transform)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
            ShowBackground.Backgrounds.Clear();
            foreach (var foreground in ShowForeground.Foregrounds)
            {
                UnityEngine.Object.Destroy(foreground.Value.gameObject);
            }
            ShowForeground.Foregrounds.Clear();
            StopBgmForcibly();
            textManager.GetComponent<TextManager>().Initialize();
            effectManager.GetComponent<StopEffect>().Finish();
            ExecuteNextCommand();
        }

        public void ProcessJumpCommand(JsonObject args)
        {
            // args[1] picks the branch: scenario gives 0, route_A gives 1, any other value 2. A
            // route jump with no after-selection script yet fetches one from the server; otherwise
            // the stored branch is used from the entry with the matching id.
            var branchNumber = (string)args[1] == "scenario" ? 0 : (string)args[1] == "route_A" ? 1 : 2;
            var jumpId = (string)args[2];

            if (branchNumber != 0 && jsonScriptsAfterSelection == null)
                GetNextScenario(branchNumber, jumpId);
            else
            {
                jsonScripts = branchNumber == 0 ? jsonScriptsBeforeSelection : jsonScriptsAfterSelection;
                scriptsProcessingPosition = jsonScripts.FindIndex(i => (string)i["id"] == jumpId);
                ExecuteCommand(GetCommand(), GetArgs());
            }
        }

        /// <summary>
        /// In checker mode the choice is only reported through OnNextCommandEvent; otherwise the
        /// next part of the scenario is requested.
        /// </summary>
        public void OnClickSelectionButton(SelectionButton button)
        {
            if (isChecker)
                OnNextCommandEvent(button.RouteNum, button.JumpId);
            else GetNextScenario(button.RouteNum, button.JumpId, button.IsRed, button.Id);
        }

        //jumpIdは別のセリフの場所にジャンプする
        public void GetNextScenario(int routeNum, string jumpId, bool isRed = false, string selectionId = "")
        {
            StartCoroutine(InnerGetNextScenario(routeNum, jumpId, isRed, selectionId));
        }

        /// <summary>
        /// Fetches the next script from one of three RPC endpoints chosen by the collection and
        /// coupling flags, stopping with an error if the result is primitive. The reply becomes the
        /// raw data and the after-selection script, positioned on the jump id. Resources load, and
        /// the waiting and busy flags are cleared before dispatch.
        /// </summary>
        public IEnumerator InnerGetNextScenario(int routeNum, string jumpId, bool isRed, string selectionId)
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();
            if(isCollection)
            {
                yield return rpc.CallWait(Commands.ScenarioCollection.Next(routeNum), response);
                if (response.result.IsPrimitive)
                {
                    SingletonComponent<ErrorService>.Instance.ShowError(-1, "シナリオを取得できませんでした");
                    yield break;
                }
                shared.Raw = (JsonDictionary)response.result;
                jsonScripts = (JsonCollection)response.result.collection;
                jsonScriptsAfterSelection = jsonScripts;
                scriptsProcessingPosition = jsonScripts.FindIndex(i => (string)i["id"] == jumpId);
            }
            else if(isCouplingQuest)
            {
                yield return rpc.CallWait(Commands.CouplingQuest.Next(routeNum, selectionId), response);
                if (response.result.IsPrimitive)
                {
                    SingletonComponent<ErrorService>.Instance.ShowError(-1, "シナリオを取得できませんでした");
                    yield break;
                }
                shared.Raw = (JsonDictionary)response.result;
                jsonScripts = (JsonCollection)response.result.collection;
                jsonScriptsAfterSelection = jsonScripts;
                scriptsProcessingPosition = jsonScripts.FindIndex(i => (string)i["id"] == jumpId);
            }
            else
            {
                yield return rpc.CallWait(Commands.Quest.NextScenario(routeNum, isRed, selectionId), response);
                if (response.result.IsPrimitive)
                {
                    SingletonComponent<ErrorService>.Instance.ShowError(-1, "シナリオを取得できませんでした");
                    yield break;
                }
                shared.Raw = (JsonDictionary)response.result;
                // Quest replies hold the script under a commands key, while the other two
                // endpoints use the result's collection directly.
                jsonScripts = (JsonCollection)response.result["commands"];
                jsonScriptsAfterSelection = jsonScripts;
                scriptsProcessingPosition = jsonScripts.FindIndex(i => (string)i["id"] == jumpId);
            }
            yield return LoadResources();
            isSelectionWaiting = false;
            isProcessing = false;
            ExecuteCommand(GetCommand(), GetArgs());
        }

        /// <summary>
        /// args[0] and args[1] give the track name and number, and args[4] is a fade time in
        /// milliseconds converted to seconds; the callback runs right away without waiting for the
        /// fade.
        /// </summary>
        public void PlayBgm(JsonObject args, Action callback)
        {
            var musicName = (string)args[0];
            var musicNumber = (string)args[1];
            var fadetime = TalkCommandHelper.ParseMilliSecToSec(args[4]);
            SingletonComponent<SoundService>.Instance.Play(musicName, musicNumber, fadetime);
            callback();
        }

        /// <summary>
        /// Uses args[1] as the track number and args[4] as the fade time in milliseconds; the
        /// callback runs right away.
        /// </summary>
        public void StopBgm(JsonObject args, Action callback)
        {
            var musicNumber = (string)args[1];
            var fadetime = TalkCommandHelper.ParseMilliSecToSec(args[4]);
            SingletonComponent<SoundService>.Instance.Stop(musicNumber, fadetime);
            callback();
        }

        /// <summary>
        /// Stops with an empty track number and a one-second fade, outside the command flow.
        /// </summary>
        public void StopBgmForcibly()
        {
            SingletonComponent<SoundService>.Instance.Stop(string.Empty, 1f);
        }

        /// <summary>
        /// Runs as a coroutine that ends at once; the subscription does the work. On each frame
        /// where VOICE_02 reports its effect finished, the effect plays again. After the play count
        /// from args[2] is reached, the stream is disposed, the counter reset and the next command
        /// started. Example: a count of 3 plays it three times.
        /// </summary>
        public IEnumerator PlaySe(JsonObject args)
        {
            var seKey = args[0].ToString();
            int times = int.Parse((string)args[2]);
            seStream = Observable.Repeat(this.UpdateAsObservable().Where(_ => SingletonComponent<SoundService>.Instance.IsFinishPlayingSoundEffect(SoundService.AudioSourceChannel.VOICE_02)))
                .Subscribe((_) => {
                    SingletonComponent<SoundService>.Instance.LoadAndPlay_ScenarioSE(seKey);
                    if (times <= ++seTimes){
                        if (seStream != null)
                        {
                            seStream.Dispose();
                            seStream = null;
                        }
                        seTimes = 0;
                        ExecuteNextCommand();
                    }
                })
            ;
            yield break;
        }

        /// <summary>
        /// Resets statics and streams, tells the server the quest finished, and shows the result
        /// view with the reply and the shared state.
        /// </summary>
        public void FinishScenario()
        {
            ResetStaticParam();
            ResetStream();
            SingletonComponent<RpcService>.Instance.Call(Commands.Quest.Finish(), (result) =>
            {
                var context = new QuestResultView.Context
                {
                    resultInfo = result,
                    shared = shared,
                };
                SingletonComponent<ViewService>.Instance.ChangeView(context);
            });
        }

        /// <summary>
        /// Goes to the movie view for demo collections, else to the gacha select view with its
        /// music, then clears demo state. DemoCount goes back to 0, and if still in demo mode the
        /// prologue window closes and IsDemo is cleared.
        /// </summary>
        void DemoFinish()
        {
            if(shared.IsDemoCollection)
            {
                SingletonComponent<ViewService>.Instance.ChangeView(new MovieView.Context {isDemoCollection = true});
            }
            else
            {
                SingletonComponent<ViewService>.Instance.ChangeView(new GachaSelectGeneration1View.Context());
                SingletonComponent<SoundService>.Instance.Play(BgmKeys.Gacha);
            }

            ResetStaticParam();
            ResetStream();
            shared.DemoCount = 0;
            if (shared.IsDemo)
            {
                SingletonComponent<ModalService>.Instance.ClosePrologueWindow();
                shared.IsDemo = false;
            }
        }

        /// <summary>
        /// Same flow as FinishScenario, but reports a tutorial finish to the server before showing
        /// the result view.
        /// </summary>
        void TutorialFinish()
        {
            ResetStaticParam();
            ResetStream();
            SingletonComponent<RpcService>.Instance.Call(Commands.Quest.TutorialFinish(), (result) =>
            {
                var context = new QuestResultView.Context
                {
                    resultInfo = result,
                    shared = shared,
                };
                SingletonComponent<ViewService>.Instance.ChangeView(context);
            });
        }
    }
}
