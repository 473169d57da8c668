/*
 * Drives the battle screen through the ViewBase callbacks. OnViewDidLoad loads asset bundles,
 * initializes the BattleEngine singleton and picks a setup: checker, demo, tutorial or normal
 * battle. The setup decides which finish and button handlers are subscribed. OnViewDidAdd starts
 * the music and OnViewDidChange starts play. End-of-battle handlers run coroutines that show win
 * or lose effects, call the quest RPCs and switch views. The skill, give-up, continue and recovery
 * dialogs are modal views whose callbacks reopen one another or resume the paused command queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Quavibex.Models;
using Quavibex.Commands;
using Quavibex.Battle;

namespace Quavibex
{
    public class BattleView : ViewBase
    {
        /// <summary>
        /// Carries the quest state into the view. onAdd is only called in checker mode, and the
        /// parameterless constructor leaves both fields null.
        /// </summary>
        public class Context : ViewContext
        {
            public readonly QuestShared shared;
            public readonly Action onAdd;

            public Context()
            {
            }

            public Context(QuestShared shared, Action onAdd = null)
            {
                this.shared = shared;
                this.onAdd = onAdd;
            }
        }

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // The loading tips stay open until OnViewDidAdd or OnViewWillRemove closes them.
            SingletonComponent<ModalService>.Instance.OpenLoadingTips();
            var assetService = SingletonComponent<AssetBundleService>.Instance;
            // The five bundle loads run concurrently; the coroutine resumes only after all of them
            // have finished.
            using (var unifier = new CoroutineUnifier(assetService))
            {
                unifier.Add(assetService.LoadAssetBundleAsyncCoroutine("AnimateBG"));
                unifier.Add(assetService.LoadAssetBundleAsyncCoroutine("SkillNames"));
                unifier.Add(assetService.LoadAssetBundleAsyncCoroutine("CharactersKo"));
                unifier.Add(assetService.LoadAssetBundleAsyncCoroutine("CharactersSpecial"));
                unifier.Add(assetService.LoadAssetBundleAsyncCoroutine("Sound"));
                yield return unifier.Wait();
            }
            var context = viewLoadEvent.GetContext<Context>();

            var battleEngine = SingletonComponent<BattleEngine>.Instance;
            battleEngine.Initialize(context.shared);

            // Checker mode stops right after engine setup and hands control to onAdd, so the
            // context must supply it. No sounds, UI or handlers are set up in this mode.
            if (battleEngine.Shared.IsChecker)
            {
                context.onAdd();
                yield break;
            }

            SingletonComponent<SoundService>.Instance.InitializeSystemSounds(new[]{"_10550001", "_10600001", "_10620001", "_10630001", "_10640001", "_10650001", "_10700001", "_10710001"});
            
            // Copies the vitality kept in the shared quest state into the engine.
            battleEngine.Vitality = battleEngine.Shared.Viality;

            battleEngine.BattleUI.Initialize(battleEngine.Shared);

            // Demo battles are not interactive and only react to the finish. A demo count above 2
            // switches to battle group 2, loads an extra unit image bundle and zooms the camera to
            // 0.78.
            if (battleEngine.Shared.IsDemo)
            {
                battleEngine.FinishEvent += OnDemoFinish;
                battleEngine.BattleUI.Interactable = false;
                battleEngine.BattleUI.BattleGroup = 1;

                if (battleEngine.Shared.DemoCount > 2)
                {
                    battleEngine.BattleUI.BattleGroup = 2;

                    yield return SingletonComponent<AssetBundleService>.Instance.LoadAssetBundleAsync("ExcludeUnitImages");
                    SingletonComponent<BattleCamera>.Instance.Zoom(0.78f);
                }
            }
            else if (SingletonComponent<TutorialService>.Instance.already)
            {
                // Tutorial mode has its own finish handler and a skill handler that does not pause
                // the queue.
                battleEngine.FinishEvent += OnTutorialFinish;
                battleEngine.BattleUI.ClickSkillButtonEvent += OnTutorialClickSkillButton;
                battleEngine.BattleUI.BattleGroup = 1;
            }
            else
            {
                // Only a fresh battle asks the server for the battle count; when IsBattle is
                // already set, the group is not assigned here.
                if (!battleEngine.Shared.IsBattle)
                {
                    var rpc = SingletonComponent<RpcService>.Instance;
                    var response = rpc.ObtainResponse();
                    yield return rpc.CallWait(Quest.Battle(), response);
                    battleEngine.BattleUI.BattleGroup = (int)response.result["battle_count"];
                }

                // Unit sprites and voices for every unit in Raw are loaded before the handlers are
                // attached and before OnViewDidChange starts play.
                SingletonComponent<SpriteSheetService>.Instance.AddLoadableAllUnitAssets(battleEngine.Shared.Raw);
                yield return SingletonComponent<SpriteSheetService>.Instance.LoadWait();

                yield return battleEngine.Resources.LoadVoices(battleEngine.Shared.Raw);

                battleEngine.FinishEvent += OnFinish;
                battleEngine.BattleUI.ClickGiveupButtonEvent += OnClickGiveupButton;
                battleEngine.BattleUI.ClickSkillButtonEvent += OnClickSkillButton;
            }
        }

        /// <summary>
        /// The first entry in the user's BGM list with dispId 2 replaces the quest's own BGM; if
        /// none matches, Shared.BgmName is played.
        /// </summary>
        public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
        {
            SingletonComponent<ModalService>.Instance.CloseLoadingTips(false);

            var found = false;
            for (int i = 0; i < SingletonComponent<UserService>.Instance.status.bgmPlayerStatusList.Count; i++)
            {
                if ((int)SingletonComponent<UserService>.Instance.status.bgmPlayerStatusList[i].dispId == 2)
                {
                    SingletonComponent<SoundService>.Instance.Play(SingletonComponent<UserService>.Instance.status.bgmPlayerStatusList[i].bgmFileName, string.Empty, 0f);
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                SingletonComponent<SoundService>.Instance.Play(SingletonComponent<BattleEngine>.Instance.Shared.BgmName, string.Empty, 0f);
            }

        }

        public override void OnViewDidChange()
        {
            var battleEngine = SingletonComponent<BattleEngine>.Instance;

            // Checker mode never starts the engine.
            if (battleEngine.Shared.IsChecker)
            {
                return;
            }

            // A battle already in progress fades the overlay out from black. If it is already
            // lost, the lose flow runs instead of Play.
            if (battleEngine.Shared.IsBattle)
            {
                battleEngine.Overlay.FadeOut(0.1f, Color.black);
                if(battleEngine.Shared.IsLose)
                {
                    OnLose();
                    return;
                }
            }
            battleEngine.Play();
        }

        /// <summary>
        /// Restores normal time scale and clears IsBattle, so the next load of this view treats the
        /// battle as fresh and requests the battle count again.
        /// </summary>
        public override void OnViewWillRemove()
        {
            SingletonComponent<ModalService>.Instance.CloseLoadingTips(false);
            Time.timeScale = 1;
            SingletonComponent<BattleEngine>.Instance.Shared.IsBattle = false;
        }

        /// <summary>
        /// Saves the fast-forward toggle before branching on the server's "win" and "has_next"
        /// flags.
        /// </summary>
        private void OnFinish(JsonObject raw)
        {
            SingletonComponent<SaveDataService>.Instance.SetValue("BattleFastforward", SingletonComponent<BattleEngine>.Instance.BattleUI.IsFastforward);
            SingletonComponent<SaveDataService>.Instance.Save();

            var win = (bool)raw["win"];

            if (win)
            {
                OnWin((bool)raw["has_next"]);
            }
            else
            {
                OnLose();
            }
        }

        private void OnWin(bool hasNext)
        {
            StartCoroutine(InnerOnWin(hasNext));
        }

        /// <summary>
        /// Starts the leader's voice and the win effect, then fetches the next stage while they
        /// play. It waits for both the effect and the voice channel, then reloads this view for the
        /// next stage, or moves to TalkView when there is none.
        /// </summary>
        private IEnumerator InnerOnWin(bool hasNext)
        {
            SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(SingletonComponent<BattleEngine>.Instance.UnitManager.GetLeader("right").cardId, "_10060010");

            var effect = SingletonComponent<UIEffectSpawner>.Instance.SpawnWinEffect();

            var shared = SingletonComponent<BattleEngine>.Instance.Shared;
            // The current vitality is copied into the shared state so that the next load can
            // restore it into the engine.
            shared.Viality = SingletonComponent<BattleEngine>.Instance.Vitality;
            shared.SpecialSkills = SingletonComponent<BattleEngine>.Instance.Shared.SpecialSkills;

            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();
            yield return rpc.CallWait(Quest.Next(), response);

            // The next stage's data replaces Raw, which the following load uses for sprites and
            // voices.
            shared.Raw = (JsonDictionary)response.result;
            
            while (!effect.IsFinished)
            {
                yield return null;
            }

            // ボイスの再生終了を待つ
            yield return SingletonComponent<SoundService>.Instance.WaitFinishPlayingSoundEffect(SoundService.AudioSourceChannel.VOICE_01);

            if (hasNext)
            {
                // ステージ再ロード
                SingletonComponent<ViewService>.Instance.ChangeView(new BattleView.Context(shared));
            }
            else
            {
                SingletonComponent<ViewService>.Instance.ChangeView(new TalkView.Context(shared, null, false));
            }
        }

        private void OnLose()
        {
            StartCoroutine(InnerOnLose());
        }

        /// <summary>
        /// After the lose effect and two seconds, the continue dialog appears if any "right" unit
        /// is not dead. Otherwise the quest is given up without a second effect.
        /// </summary>
        private IEnumerator InnerOnLose()
        {
            SingletonComponent<UIEffectSpawner>.Instance.SpawnLoseEffect();

            yield return new WaitForSeconds(2);

            var units = SingletonComponent<BattleEngine>.Instance.UnitManager.GetAll("right");
            var isRestore = Array.Exists(units, i => !i.isDeath);
            if (isRestore)
            {
                OpenContinueView();
            }
            else
            {
                Giveup();
            }
        }

        private void OnRestoreLose()
        {
            StartCoroutine(InnerOnRestroreLose());
        }

        private IEnumerator InnerOnRestroreLose()
        {
            SingletonComponent<UIEffectSpawner>.Instance.SpawnLoseEffect();

            yield return new WaitForSeconds(2);

            var units = SingletonComponent<BattleEngine>.Instance.Shared.Raw["units"].collection;
            foreach(JsonObject i in units)
            {
                if((string)i["side"] == "right" && (int)i["now_soul"] > 0)
                {
                    OpenContinueView();
                    yield break;
                }
            }
            Giveup();
        }

        /// <summary>
        /// Unloads the battle sprites and goes straight to TalkView, with no effects.
        /// </summary>
        private void OnDemoFinish(JsonObject raw)
        {
            SingletonComponent<SpriteSheetService>.Instance.Unload();
            SingletonComponent<ViewService>.Instance.ChangeView(new TalkView.Context(SingletonComponent<BattleEngine>.Instance.Shared, null, false));
        }

        private void OnTutorialFinish(JsonObject raw)
        {
            StartCoroutine(InnerTutorialFinish());
        }

        /// <summary>
        /// Waits on the same effect and voice as a win but makes no RPC. Sprite sheets are unloaded
        /// before the switch to TalkView.
        /// </summary>
        private IEnumerator InnerTutorialFinish()
        {
            SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(SingletonComponent<BattleEngine>.Instance.UnitManager.GetLeader("right").cardId, "_10060010");

            var effect = SingletonComponent<UIEffectSpawner>.Instance.SpawnWinEffect();

            while (!effect.IsFinished)
            {
                yield return null;
            }

            // ボイスの再生終了を待つ
            yield return SingletonComponent<SoundService>.Instance.WaitFinishPlayingSoundEffect(SoundService.AudioSourceChannel.VOICE_01);

            SingletonComponent<SpriteSheetService>.Instance.Unload();
            
            SingletonComponent<ViewService>.Instance.ChangeView(new TalkView.Context(SingletonComponent<BattleEngine>.Instance.Shared, null, false));
        }

        private void OnFinalTurn()
        {
            SingletonComponent<BattleEngine>.Instance.BattleUI.EnableSkillButton = false;
        }

        /// <summary>
        /// Pauses the command queue first and opens the skill view from the pause callback; the
        /// view's close callback resumes the queue.
        /// </summary>
        private void OnClickSkillButton()
        {
            SingletonComponent<BattleEngine>.Instance.CommandManager.Pause(() => OpenSpecialSkillView());
        }

        /// <summary>
        /// The tutorial opens the view at once, without pausing, and then signals the engine's
        /// checkpoint.
        /// </summary>
        private void OnTutorialClickSkillButton()
        {
            OpenSpecialSkillView();
            SingletonComponent<BattleEngine>.Instance.OnCheckPoint();
        }

        private void OnClickGiveupButton()
        {
            // The button stays disabled until the give-up dialog is cancelled, which blocks
            // repeated presses.
            SingletonComponent<BattleEngine>.Instance.BattleUI.EnableGiveupButton = false;
            SingletonComponent<BattleEngine>.Instance.CommandManager.Pause(() => OpenGiveupView());
        }

        /// <summary>
        /// Besides vitality and skills, the view gets callbacks that invoke a skill by slot, switch
        /// to the vitality recovery view, or on close re-enable the skill button and resume the
        /// queue.
        /// </summary>
        private void OpenSpecialSkillView()
        {
            SingletonComponent<ViewService>.Instance.AddModalView(new BattleSpecialSkillView.Context(
                    SingletonComponent<BattleEngine>.Instance.Vitality,
                    SingletonComponent<BattleEngine>.Instance.Shared.SpecialSkills,
                    slot => SingletonComponent<BattleEngine>.Instance.InvokeSpecialSkill(slot),
                    () => OpenRecoveryVitalView(),
                    () =>
                    {
                        SingletonComponent<BattleEngine>.Instance.BattleUI.EnableSkillButton = true;
                        SingletonComponent<BattleEngine>.Instance.CommandManager.Resume();
                    }
                )
            );
        }
        /// <summary>
        /// The three callbacks retry (the server result goes to BattleEngine.Retry) or give up.
        /// Giving up opens QuestView or the failed popup, depending on the saved skip flag. The
        /// third opens MagicView, which reopens this dialog when it closes.
        /// </summary>
        private void OpenContinueView()
        {
            SingletonComponent<ViewService>.Instance.AddModalView(new BattleContinueView.Context(200,
                () => SingletonComponent<RpcService>.Instance.Call(Quest.Retry(),
                    result => SingletonComponent<BattleEngine>.Instance.Retry((JsonDictionary)result)
                ),
                () => SingletonComponent<RpcService>.Instance.Call(Quest.GiveUp(),
                    _ =>
                    {
                        if ((bool)SingletonComponent<SaveDataService>.Instance.GetValue("QuestFailedPopupSkip"))
                        {
                            SingletonComponent<ViewService>.Instance.ChangeView(new QuestView.Context());
                        }
                        else
                        {
                            SingletonComponent<ViewService>.Instance.AddModalView(new QuestFailedPopup.Context());
                        }
                    }
                ), () =>
                {
                    var context = new MagicView.Context();
                    context.onCloseEvent += () => OpenContinueView();
                    SingletonComponent<ViewService>.Instance.AddModalView(context);
                }
            ));
        }

        /// <summary>
        /// Recovery sends the current turn index. On success, vitality becomes 100, the special
        /// skills are replaced by the server result and the skill view reopens. Cancelling also
        /// returns to the skill view, and the MagicView route comes back here on close.
        /// </summary>
        private void OpenRecoveryVitalView()
        {
            SingletonComponent<ViewService>.Instance.AddModalView(new BattleRecoveryVitalView.Context(200,
                () => SingletonComponent<RpcService>.Instance.Call(
                        Quest.RecoverVitality(SingletonComponent<BattleEngine>.Instance.CommandManager.currentTurnIndex),
                        result =>
                        {
                            SingletonComponent<BattleEngine>.Instance.Vitality = 100;
                            SingletonComponent<BattleEngine>.Instance.Shared .SpecialSkills = (JsonDictionary)result;
                            OpenSpecialSkillView();
                        }
                   ),
                () => OpenSpecialSkillView(), () =>
                {
                    var context = new MagicView.Context();
                    context.onCloseEvent += () => OpenRecoveryVitalView();
                    SingletonComponent<ViewService>.Instance.AddModalView(context);
                }
            ));
        }

        /// <summary>
        /// Confirming gives up with the lose effect; cancelling re-enables the give-up button and
        /// resumes the queue.
        /// </summary>
        private void OpenGiveupView()
        {
            SingletonComponent<ViewService>.Instance.AddModalView(new BattleGiveupView.Context(SingletonComponent<BattleEngine>.Instance.Shared,
                () => Giveup(true),
                () =>
                {
                    SingletonComponent<BattleEngine>.Instance.BattleUI.EnableGiveupButton = true;
                    SingletonComponent<BattleEngine>.Instance.CommandManager.Resume();
                }
            ));
        }

        private void Giveup(bool showEffect = false)
        {
            StartCoroutine(InnerGiveup(showEffect));
        }

        /// <summary>
        /// The give-up RPC is awaited before any view change. With no "right" unit alive and the
        /// skip flag unset, the failed popup opens over the battle. Otherwise QuestView opens, with
        /// the Lore start window when the quest type is 2.
        /// </summary>
        private IEnumerator InnerGiveup(bool showEffect)
        {
            if (showEffect)
            {
                SingletonComponent<UIEffectSpawner>.Instance.SpawnLoseEffect();
                yield return new WaitForSeconds(2);
            }

            yield return SingletonComponent<RpcService>.Instance.CallWait(Quest.GiveUp());

            TalkView.ResetStaticParam();

            var units = SingletonComponent<BattleEngine>.Instance.UnitManager.GetAll("right");
            var isRestore = Array.Exists(units, i => !i.isDeath);

            if (!isRestore && !(bool)SingletonComponent<SaveDataService>.Instance.GetValue("QuestFailedPopupSkip"))
            {
                SingletonComponent<ViewService>.Instance.AddModalView(new QuestFailedPopup.Context());
            }
            else
            {
                var context = new QuestView.Context();
                if (SingletonComponent<BattleEngine>.Instance.Shared.QuestType == 2)
                {
                    context.eStartWindow = QuestView.StartWindowType.Lore;
                }
                SingletonComponent<ViewService>.Instance.ChangeView(context);
            }
        }
    }
}
