/*
 * Drives a battle scene as a singleton component: it sets up the scene from quest data, fetches
 * each round from the server, builds units and commands from the response, and ticks the command
 * manager every frame until no commands remain. IsPlay and IsLoading gate that ticking, because
 * Update advances commands only while playing and not loading, so each setup coroutine raises
 * IsLoading first. A finished round sends an end-round request and then either raises FinishEvent
 * with the result or starts the next round. Demo and tutorial battles take their own paths, which
 * fetch scripted rounds and end the battle after a fixed count.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Quavibex
{
	public class BattleEngine : SingletonComponent<BattleEngine>
	{
		/// <summary>
		/// Starts with an empty handler so it can be raised with no subscribers; InnerEndRound
		/// passes the end-round result, while demo and tutorial endings pass null.
		/// </summary>
		public event Action<JsonObject> FinishEvent =
			(_) => {
			};

		[SerializeField]
		private GameObject world;

		[SerializeField]
		private Quavibex.Battle.BattleBackground background;

		[SerializeField]
		private Quavibex.Battle.BattleOverlay overlay;

		[SerializeField]
		private Quavibex.Battle.BattleTutorial tutorial;

		public Quavibex.Battle.BattleResourceLoader Resources;

		public Quavibex.Battle.BattleUI BattleUI;

		public readonly Quavibex.Battle.UnitManager UnitManager = new Quavibex.Battle.UnitManager();

		public readonly Quavibex.Battle.CommandManager CommandManager = new Quavibex.Battle.CommandManager();

		public GameObject debugPanel;

		private int vitality;

		public Models.QuestShared Shared;

		private int tutorialCount = 0;

		#region プロパティ
		/// <summary>
		/// このゲームのルートとなるGameObject
		/// </summary>
		public GameObject World
		{
			get
			{
				return this.world;
			}
		}

		public Quavibex.Battle.BattleBackground Background
		{
			get
			{
				return this.background;
			}
		}

		public Quavibex.Battle.BattleOverlay Overlay
		{
			get
			{
				return this.overlay;
			}
		}

		/// <summary>
		/// 戦闘が始まってるか
		/// </summary>
		public bool IsPlay
		{
			get;
			private set;
		}

		public bool IsLoading
		{
			get;
			private set;
		}

		/// <summary>
		/// Values above 100 are clamped to 100; lower values, negatives included, are stored as
		/// given. The sound key matches BattleRules.SeRecoverySpecialSkill and plays only on the
		/// step into 100 while IsPlay: going from 90 to 130 stores 100 and plays it, and setting
		/// 100 again does not.
		/// </summary>
		public int Vitality {
			get
			{
				return this.vitality;
			}
			set
			{
				if(value > 100)
				{
					value = 100;
				}
				if(this.vitality < 100 && value == 100 && this.IsPlay)
				{
					SoundService.Instance.PlaySe("_10710001", SoundService.AudioSourceChannel.COMMON);
				}
				this.vitality = value;
				BattleUI.SetVitality(value);
			}
		}
		#endregion

		#region 初期化
		/// <summary>
		/// Has to run before Play, because the round coroutines read Shared.
		/// </summary>
		public void Initialize(Models.QuestShared shared)
		{
			this.Shared = shared;
			Background.SetImage(shared.BackgroundName);

            if (ConfigService.Instance.General.IsDevelopment) {
                if (!this.Shared.IsChecker && !this.Shared.IsDemo) {
                    this.debugPanel.SetActive(true);
                }
				// A checker session in development fades the overlay and returns here, skipping
				// tutorial setup and the initial vitality reset.
				if (Shared.IsChecker) {
					Overlay.FadeOut(0.1f, Color.black);
					return;
				}
			}
			// A tutorialCount of 1 sends Play, SetupWait and InnerEndRound down their tutorial
			// paths.
			if(TutorialService.Instance.already)
			{
				tutorial.Initialize();
				tutorial.EndTutorialEvent += OnEndTutorial;
				tutorialCount = 1;
			}
			Vitality = 0;
		}
		#endregion

		#region 戦闘処理
		public IEnumerator PlayByScript(JsonDictionary raw)
		{
			// IsLoading keeps Update from ticking the old commands while the scene is rebuilt from
			// the script; once it clears, the new commands run.
			this.IsPlay = true;
			this.IsLoading = true;
			yield return SetUpBattleScene(raw);
			this.IsLoading = false;
		}

		/// <summary>
		/// 戦闘シーンの開始
		/// </summary>
		public void Play()
		{
			if(tutorialCount > 0)
			{
				TutorialStartRound();
				return;
			}
			StartRound();
		}

		private void Update()
		{
			if (this.IsPlay && ! this.IsLoading) {
				if (this.CommandManager.Update() == false) {
					this.EndRound();
				}
			}
		}

		/// <summary>
		/// 次のターンを開始する
		/// </summary>
		private void StartRound()
		{
			IsLoading = true;
			StartCoroutine(InnerStartRound());
		}
		private IEnumerator InnerStartRound()
		{
			// Shows a loading modal, then collects garbage and waits for finalizers before the
			// next round's assets are loaded.
			ModalService.Instance.OpenLoading();
			GC.Collect();
			GC.WaitForPendingFinalizers();

			RpcService.Response response = RpcService.Instance.ObtainResponse();
			yield return SetupWait(response);

			// 敵右キャラクターとスキルのデータを取得する
			yield return SetUpBattleScene((JsonDictionary)response.result);
			ModalService.Instance.CloseLoading(false);
			this.BattleUI.Show();

			// 初回のときは登場演出を行う
			if (!this.IsPlay) {
				// For a normal battle IsPlay becomes true at the end of the first round's setup,
				// so this entrance sequence plays in that round only.
				Overlay.FadeOut(0.1f, Color.black);
				yield return new WaitForSeconds(0.1f);

				yield return this.EnterEnemies();

				Resources.LoadAndPlayVoice(this.UnitManager.GetLeader("right").cardId, Quavibex.Battle.BattleRules.VoiceStartRound);
				Quavibex.Battle.UIEffectSpawner.Instance.SpawnBattleStartEffect();
				yield return new WaitForSeconds(2.0f);
			}
			// At tutorial count 3 the round banner, idle motions and skill button update are
			// skipped; otherwise the skill button stays off on the final turn.
			if(tutorialCount != 3)
			{
				BattleUI.EnableSkillButton = !CommandManager.isFinalTurn;
				Quavibex.Battle.UIEffectSpawner.Instance.SpawnBattleRoundEffect((int)response.result["round"]);
				BeginMotions();
				yield return new WaitForSeconds(2.0f);
			}

			this.IsLoading = false;

			// Tutorial rounds stop here without setting IsPlay; the tutorial sets it later through
			// OnEndTutorial.
			if(tutorialCount > 0)
			{
				yield break;
			}
			this.IsPlay = true;
		}

		/// <summary>
		/// 戦闘前の待機処理
		/// 今はデモとチュートリアルのレスポンスを特別扱いする
		/// </summary>
		/// <param name="response"></param>
		/// <returns></returns>
		private IEnumerator SetupWait(RpcService.Response response)
		{
			// Demo mode is checked before the tutorial; each branch fills the same response object
			// that the caller reads afterwards.
			if(Shared.IsDemo)
			{
				yield return RpcService.Instance.CallWait(Commands.DemoBattle.GetBattle(Shared.DemoCount), response);
				yield break;
			}
			if(tutorialCount > 0)
			{
				yield return RpcService.Instance.CallWait(Commands.DemoBattle.GetTutorialBattle(tutorialCount), response);
				yield break;
			}
			yield return RpcService.Instance.CallWait(Commands.Quest.StartRound(), response);
		}

		/// <summary>
		/// 生きてる敵キャラを画面に登場させる
		/// </summary>
		private IEnumerator EnterEnemies()
		{
			// Only left-side units that CardHelper.IsEvil accepts and that are still alive fade
			// in, half a second apart.
			Quavibex.Battle.BattleUnit[] units = UnitManager.GetAll("left");
			foreach(Quavibex.Battle.BattleUnit unit in units)
			{
				if(CardHelper.IsEvil(unit.cardId) && !unit.isDeath)
				{
					unit.FadeIn();
					Quavibex.Battle.EffectSpawner.Instance.SpawnEnterEffect(unit.footPosition);
					yield return new WaitForSeconds(0.5f);
				}
			}
		}

		private void BeginMotions()
		{
			Quavibex.Battle.BattleUnit[] units = UnitManager.GetAll();
			foreach(Quavibex.Battle.BattleUnit unit in units)
			{
				unit.PlayMotion("idle_action", 0, false);
			}
		}

		/// <summary>
		/// 戦闘シーンのセットアップ
		/// </summary>
		private IEnumerator SetUpBattleScene(JsonDictionary raw)
		{
			// Voice and skill bundles load before units and commands are built from the same JSON,
			// which needs units and turns keys and may carry before_vitality and special_skills.
			yield return Resources.LoadVoices(raw);
			yield return Resources.LoadSkillLwfs(raw);

			SpriteSheetService.Instance.AddLoadableAllUnitAssets(raw);
			yield return SpriteSheetService.Instance.LoadWait();

			UnitManager.Reload((JsonCollection)raw["units"]);
			JsonObject commands = raw["turns"];
			CommandManager.Build((JsonDictionary)commands);
			yield return SpriteSheetService.Instance.LoadWait();

			if(raw.ContainsKey("before_vitality")){
				Vitality = (int)raw["before_vitality"];
			}
			if(raw.ContainsKey("special_skills"))
			{
				Shared.SpecialSkills = (JsonDictionary)raw["special_skills"];
			}
		}

		/// <summary>
		/// 戦闘終了時のコールバック
		/// </summary>
		private void EndRound()
		{
			// Checker sessions stop here and send no end-round request.
			if(Shared.IsChecker)
			{
				return;
			}
			// IsLoading stays set during the request, so Update does not call EndRound again on
			// every frame.
			IsLoading = true;
			StartCoroutine(InnerEndRound());
		}
		private IEnumerator InnerEndRound()
		{
			RpcService rpc = RpcService.Instance;
			RpcService.Response response = rpc.ObtainResponse();

			// デモ処理の場合は完成
			if(Shared.IsDemo)
			{
				yield return DemoFinish();
				yield break;
			}

			// チュートリアルの場合は終了
			if(tutorialCount > 0)
			{
				yield return TutorialFinish();
				yield break;
			}

			yield return rpc.CallWait(Commands.Quest.EndRound(), response);
			// A non-null win field marks the end of the battle; IsLoading is left set, so Update
			// advances no further commands.
			JsonObject raw = response.result;
			// 終了タイミングならコールバック発火の後終了
			if (raw ["win"] != null) {
				// ここでFinishEventが呼ばれます
				FinishEvent(raw);
				yield break;
			}
			// それ以外なら次のターンへ
			StartRound();
		}
		#endregion

		/// <summary>
		/// World以下にMonoBehaviourを追加する
		/// </summary>
		/// <param name="obj">追加するオブジェクト</param>
		public void AddWorld(MonoBehaviour obj)
		{
			obj.transform.SetParent(this.world.transform);
		}

		/// <summary>
		/// 必殺技の発動
		/// </summary>
		/// <param name="slot">発動するスロット</param>
		public void InvokeSpecialSkill(long slot)
		{
			// This check reads TutorialService directly, so the slot is ignored whenever that flag
			// is set.
			if(TutorialService.Instance.already)
			{
				StartCoroutine(TutorialInvokeSpecialSkill());
				return;
			}
			StartCoroutine(InnerInvokeSpecialSkill(slot));
		}
		private IEnumerator InnerInvokeSpecialSkill(long slot)
		{
			// The turn index is read before the request, so the server receives the turn in which
			// the skill was invoked.
			int currentTurnIndex = CommandManager.currentTurnIndex;
			Quavibex.Battle.BattleUnit unit = UnitManager.Get("right", slot);
			long cardId = CardHelper.ConvertGeneration1(unit.cardId);
			// The master row found here is used only for the debug log at the end.
			Models.SpecialSkill skill = MasterService.Instance.Get<Queries.SpecialSkills>().rows.Find(i=>{
				return i.specialSkillId == unit.model.specialSkillId;
			});
			long skillId = unit.model.specialSkillId;
			RpcService rpc = RpcService.Instance;
			RpcService.Response response = rpc.ObtainResponse();
			yield return rpc.CallWait(Commands.Quest.PlayerSkill(slot, currentTurnIndex), response);

			Shared.SpecialSkills = (JsonDictionary)response.result["special_skills"];

			yield return Resources.LoadSkillLwf(skillId);
			yield return Quavibex.Battle.UIEffectSpawner.Instance.SpawnSpecialSkillEffect(cardId, skillId);

			// The response is a full battle script, and PlayByScript rebuilds units and commands
			// from it in place of the round in progress.
			yield return PlayByScript((JsonDictionary)response.result);
			Quavibex.Battle.DebugPanel.Log(skill.specialSkillName);
		}

		public void Retry(JsonDictionary raw)
		{
			StartCoroutine(InnerRetry(raw));
		}
		/// <summary>
		/// Fades to black, resets the units while the screen is covered, fades back and then
		/// fetches a new round through StartRound.
		/// </summary>
		private IEnumerator InnerRetry(JsonDictionary raw)
		{
			BattleUI.Hide();
			Overlay.FadeIn(0.1f, Color.black);
			yield return new WaitForSeconds(0.1f);
			UnitManager.Reset();
			Overlay.FadeOut(0.1f, Color.black);
			BattleUI.Show();
			yield return new WaitForSeconds(0.1f);
			StartRound();
		}

		public void AddBox(int rarity)
		{
			// A rarity seen for the first time gets a zero count before the increment, so the
			// first box of rarity 3 leaves Boxes[3] at 1.
			if (!Shared.Boxes.ContainsKey (rarity)) {
				Shared.Boxes.Add (rarity, 0);
			}
			Shared.Boxes [rarity]++;
			BattleUI.AddBox (rarity);
		}

		/// <summary>
		/// デモ戦闘の終了処理
		/// </summary>
		/// <returns>The finish.</returns>
		private IEnumerator DemoFinish()
		{
			// The count is raised before the checks: a demo that ends at count 3 plays the enemy
			// leader's death and ends the battle, one that ends at count 5 plays the lose effect
			// and ends it, and any other count starts the next demo round at once.
			Shared.DemoCount ++;

			if( Shared.DemoCount == 3 )
			{
				ModalService.Instance.ClosePrologueWindow();
				Quavibex.Battle.BattleUnit enemyUnit = UnitManager.GetLeader("left");
				enemyUnit.PlayMotion("death", 0, false);
				enemyUnit.FadeOut();
				Quavibex.Battle.EffectSpawner.Instance.SpawnDeadEffect(enemyUnit.footPosition);
				yield return new WaitForSeconds(0.5f);
				yield return OnDemoDestroyUnits();	// 味方を削除する

				// 3戦目クリアで戦闘終了する
				this.FinishEvent(null);
				yield break;
			}

			// 5戦目クリアで負けて戦闘終了する
			if( Shared.DemoCount == 5 )
			{
				yield return OnDemoDestroyUnits();	// 味方を削除する
				Quavibex.Battle.UIEffectSpawner.Instance.SpawnLoseEffect();
				yield return new WaitForSeconds(2);
				this.FinishEvent(null);
				yield break;
			}

			// デモ撃破は時間短縮のためここで次のターンを始めます
			StartRound();
		}
		/// <summary>
		/// デモの時は画面上の味方を削除する
		/// </summary>
		/// <returns>The demo destroy units.</returns>
		private IEnumerator OnDemoDestroyUnits(){
			Quavibex.Battle.BattleUnit[] allyUnits = UnitManager.GetAll("right");
			// Death motion assets for all allies are queued and awaited before any ally plays the
			// motion.
			SpriteSheetService.Instance.AddLoadableAllUnitAssets(allyUnits, "death");
			yield return SpriteSheetService.Instance.LoadWait();
			foreach (Quavibex.Battle.BattleUnit unit in allyUnits)
			{
				unit.PlayMotion("death");
				// Allies are processed 0.3 s apart, with a further 0.5 s pause after the last one.
				unit.CalcSoul(-1);
				unit.UpdateIndicator();
				Quavibex.Battle.EffectSpawner.Instance.SpawnSoulEffect(unit.footPosition);
				Quavibex.Battle.DamageSpawner.Instance.SpawnSoulDamage(unit.GameObject.transform.position, 1);
				yield return new WaitForSeconds(0.3f);
			}
			yield return new WaitForSeconds(0.5f);
		}

		public void OnCheckPoint()
		{
			if(tutorial != null)
			{
				tutorial.OnCheckPoint();
			}
		}
		/// <summary>
		/// Each tutorial step end raises the count; reaching 3 leaves IsPlay false, and any other
		/// value lets Update run the round's commands.
		/// </summary>
		private void OnEndTutorial()
		{
			tutorialCount ++;
			if(tutorialCount == 3)
			{
				return;
			}
			IsPlay = true;
		}

		#region チュートリアル
		private void TutorialStartRound()
		{
			StartCoroutine(InnerTutorialStartRound());
		}
		/// <summary>
		/// Runs the normal round setup, then clears IsPlay so the commands wait until the tutorial
		/// step ends and OnEndTutorial sets it again.
		/// </summary>
		private IEnumerator InnerTutorialStartRound()
		{
			IsLoading = true;
			yield return InnerStartRound();
			IsPlay = false;
			tutorial.Next();
		}

		private IEnumerator TutorialFinish()
		{
			// Counts below 4 start another tutorial round; from 4 on the battle ends with a null
			// result.
			if(tutorialCount < 4)
			{
				yield return InnerTutorialStartRound();
				yield break;
			}
			this.FinishEvent(null);
		}

		/// <summary>
		/// Uses a fixed skill and card instead of the unit in the chosen slot, sends no server
		/// request, and then sets IsPlay so Update runs the commands.
		/// </summary>
		private IEnumerator TutorialInvokeSpecialSkill()
		{
			yield return Resources.LoadSkillLwf(1211);
			yield return Quavibex.Battle.UIEffectSpawner.Instance.SpawnSpecialSkillEffect(10621001, 1211);

			IsPlay = true;
		}
		#endregion
	}
}
