/*
 * Sets up a skill preview screen. On load it puts the sprite sheet service in checker mode, wires
 * a button that toggles the grid object, fills a dropdown with background names and adds a
 * BattleView using the first background. PlayByString reads JSON holding battle_info, gender and
 * skill_id. It loads unit sprites, voices and the skill's LWF bytes and texture behind a loading
 * modal, then plays the battle script. Choosing another background removes the current BattleView
 * and adds a new one.
 */
using UnityEngine;
using System.Collections;
using UniRx;
using Quavibex.Models;
using System;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Events;
using System.Collections.Generic;

namespace Quavibex.Development
{

	public class SkillChecker : ViewBase
	{
		public class Context : ViewContext { }

		[SerializeField]
		private Button gridButton;

		[SerializeField]
		private Dropdown backgroundDrop;

		[SerializeField]
		private GameObject grid;

		/// <summary>
		/// Dropdown option n selects entry n of this array, so reordering the array changes which
		/// background each option shows.
		/// </summary>
		private string[] backgroundList = new string[] {
			"background_001",
			"background_002",
			"background_003",
			"background_004",
			"background_005",
			"background_006",
			"background_007",
			"background_008",
			"background_009",
			"background_010",
			"background_011",
			"background_012",
			"background_013",
			"background_014",
			"background_015",
			"background_016",
			"background_017",
			"background_018",
			"background_019",
			"background_020",
			"background_021",
			"background_022",
			"background_023",
			"background_024",
			"background_202",
			"background_203",
			"castle_002",
			"castle_003",
			"facility_001",
			"facility_002",
			"facility_003",
			"facility_004",
			"home_001",
			"home_002",
			"home_003_night",
			"home_003",
			"home_004",
			"myroom_001",
			"myroom_002",
			"myroom_003",
			"myroom_004",
		};

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			SpriteSheetService.Instance.isChecker = true;

			gridButton.OnClickAsObservable().Subscribe(_ =>
			{
				grid.SetActive(!grid.activeInHierarchy);
			});

			backgroundDrop.options = Array.ConvertAll(backgroundList, i => new Dropdown.OptionData(i)).ToList();
			backgroundDrop.onValueChanged.AddListener(OnValueChangedBackgroundDrop);

			AddBattleView();

			yield break;
		}

		public void PlayByString(string raw)
		{
			JsonObject json = Json.Deserialize(raw);
			StartCoroutine(InnerPlay((JsonDictionary)json["battle_info"], (long)json["gender"], (long)json["skill_id"]));
		}

		IEnumerator InnerPlay(JsonDictionary battleJson, long gender, long skillId)
		{
			var battleEngine = BattleEngine.Instance;

			// Stored on the loader before any loading, so the skill LWF path and texture path
			// below are built for this skill.
			LWFBundleLoader.skillId = skillId;

			ModalService.Instance.OpenLoading();

			SpriteSheetService.Instance.AddLoadableAllUnitAssets(battleJson);

			// Each step waits for the one before it: sprites finish first, then voices, then the
			// LWF bytes and texture, and only then does the modal close.
			yield return SpriteSheetService.Instance.LoadWait();

			yield return battleEngine.Resources.LoadVoices(battleJson);

			yield return LWFBundleLoader.LoadBytes(LWFBundleLoader.GetSkillLwfPath(skillId));
			yield return LWFBundleLoader.LoadTexture(LWFBundleLoader.GetSkillTexturePath(skillId));

			ModalService.Instance.CloseLoading();

			yield return battleEngine.PlayByScript(battleJson);
		}

		private void OnValueChangedBackgroundDrop(int index)
		{
			// The old view is removed before the new one is added, so the new BattleView replaces
			// it with the chosen background.
			ViewService.Instance.RemoveView(ViewService.Instance.GetView<BattleView>(), true);
			AddBattleView(index);
		}

		private void AddBattleView(int index = 0)
		{
			var q = new QuestShared();
			q.IsChecker = true;
            q.BackgroundName = backgroundList[index];

			ViewService.Instance.AddView(new BattleView.Context(q, () =>
			{
				var engine = BattleEngine.Instance;
				// Fades the overlay out over 0.1 seconds from black once the battle view is ready,
				// then tells the host that the app is ready.
				engine.Overlay.FadeOut(0.1f, Color.black);

				DevelopmentService.Instance.ExternalCall("onAppReady");
			}));
		}
	}
}
