/*
 * Shows one card's stats, attributes, equipment, runes and a 3D model, and opens modal skill,
 * equipment and rune views from it. OnViewDidLoad takes the selected card and card list from the
 * context, fills the screen through _Refresh and wires the buttons. Each modal view gets Callback
 * as its close handler; Callback stores the returned card and list, then either opens the next
 * modal named by the view type or redraws. Auto-equip asks the server to equip the card, replaces
 * selectCard with the returned card and redraws. The close button hands the current selectCard to
 * the caller's callback before removing the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Models;
using Quavibex.Commands;

namespace Quavibex
{
	public class CharacterDetailView : ViewBase
	{
		/// <summary>
		/// Input from the opener: the card to show, the card list forwarded to the equipment view,
		/// and an optional handler that receives the final card on close.
		/// </summary>
		public class Context : ViewContext
		{
			public Quavibex.Models.Card card;
			public List<Quavibex.Models.Card> cardAll;
			public Action<Quavibex.Models.Card> callback;
		}

		[SerializeField]
		private UICharacterUp characterImage;
		[SerializeField]
		private Text characterName;
		[SerializeField]
		private Text level;
		[SerializeField]
		private Text soul;
		[SerializeField]
		private Text exp;
		[SerializeField]
		private Text hp;
		[SerializeField]
		private Text attack;
		[SerializeField]
		private Text mAttack;
		[SerializeField]
		private Text defence;
		[SerializeField]
		private Text mDefence;
		[SerializeField]
		private Text critical;
		[SerializeField]
		private Text evasion;
		[SerializeField]
		private Text attackAttribute;
		[SerializeField]
		private Text defenceAttributeFire;
		[SerializeField]
		private Text defenceAttributeWater;
		[SerializeField]
		private Text defenceAttributeWind;
		[SerializeField]
		private Text defenceAttributeThunder;
		[SerializeField]
		private Text defenceAttributeEarth;
		[SerializeField]
		private Text defenceAttributeHoly;
		[SerializeField]
		private Text defenceAttributeDark;
		[SerializeField]
		private Sprite emptyIcon;
		[SerializeField]
		private Button weaponIcon;
		[SerializeField]
		private Button protectorIcon;
		[SerializeField]
		private Button accessoryIcon1;
		[SerializeField]
		private Button accessoryIcon2;
		[SerializeField]
		private Button activeSkillIcon;
		[SerializeField]
		private Button passiveSkillIcon;
		[SerializeField]
		private Button runeIcon1;
		[SerializeField]
		private Button runeIcon2;
		[SerializeField]
		private GameObject unit3DPrefab;
		/// <summary>
		/// The prefab is instantiated anew under this container on each refresh; the container's
		/// parent is shown by _Refresh and hidden while a modal view is open.
		/// </summary>
		[SerializeField]
		private GameObject unit3DContainer;
		[SerializeField]
		private Camera unit3DCamera;

		[SerializeField]
		private Image mainIcon;
		[SerializeField]
		private SquadIcon squadIcon;
		[SerializeField]
		private Image leaderIcon;
		[SerializeField]
		private ExpGuage ExpGuage;
		[SerializeField]
		private JobIconManager jobIcon;
		[SerializeField]
		private TrustGuage trustGuage;
		[SerializeField]
		private TribeSetIcon tribeSetIcon;
		[SerializeField]
		private AttributeIcon attackAttributeIcon;

		[SerializeField]
		private Button changeSkillButton;
		[SerializeField]
		private Button changeEquipmentButton;
		[SerializeField]
		private Button showRuneButton;
		[SerializeField]
		private Button autoEquipButton;
		[SerializeField]
		private Button closeButton;

		/// <summary>
		/// Local position and scale given to each freshly instantiated model under the container.
		/// </summary>
		[SerializeField]
		private Vector3 unitPosition;
		[SerializeField]
		private Vector3 unitScale;

		/// <summary>
		/// selectCard and cardAll start from the context but are replaced by Callback, auto-equip
		/// and OnRpcCardBoxGetCardsAll, so later refreshes and the close callback use the latest
		/// card rather than context.card.
		/// </summary>
		private Context context;
		private Quavibex.Models.Card selectCard;
		private List<Quavibex.Models.Card> cardAll;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			this.context = viewLoadEvent.GetContext <Context> ();
			this.cardAll = this.context.cardAll;
			this.selectCard = this.context.card;
			// A null card shows an error and stops here, before _Refresh and before any button is
			// subscribed.
			if (this.selectCard == null) {
				SingletonComponent<ErrorService>.Instance.ShowError (-1, "カード情報が取得できませんでした。");
				yield break;
			}
			// _Refresh must run after selectCard is set, because it dereferences the card with no
			// null check.
			_Refresh ();
			// Skill, equipment and rune each have a text button plus their slot icons wired to one
			// handler, so tapping an icon opens the same modal as the button.
			changeSkillButton.OnClickAsObservable ().Subscribe (_ => {
				OnClickChangeSkillButton ();
			});
			activeSkillIcon.OnClickAsObservable ().Subscribe (_ => {
				OnClickChangeSkillButton ();
			});
			passiveSkillIcon.OnClickAsObservable ().Subscribe (_ => {
				OnClickChangeSkillButton ();
			});
			changeEquipmentButton.OnClickAsObservable ().Subscribe (_ => {
				OnClickChangeEquipmentButton ();
			});
			weaponIcon.OnClickAsObservable ().Subscribe (_ => {
				OnClickChangeEquipmentButton ();
			});
			protectorIcon.OnClickAsObservable ().Subscribe (_ => {
				OnClickChangeEquipmentButton ();
			});
			accessoryIcon1.OnClickAsObservable ().Subscribe (_ => {
				OnClickChangeEquipmentButton ();
			});
			accessoryIcon2.OnClickAsObservable ().Subscribe (_ => {
				OnClickChangeEquipmentButton ();
			});
			showRuneButton.OnClickAsObservable ().Subscribe (_ => {
				OnClickShowRuneButton ();
			});
			runeIcon1.OnClickAsObservable ().Subscribe (_ => {
				OnClickShowRuneButton ();
			});
			runeIcon2.OnClickAsObservable ().Subscribe (_ => {
				OnClickShowRuneButton ();
			});
			autoEquipButton.OnClickAsObservable().Subscribe(_ => {
				EquipAutomatically();
			});

			// The callback is read from the context at click time and receives selectCard, which
			// by then may be a card returned by a modal or by auto-equip rather than the one first
			// passed in.
			closeButton.OnClickAsObservable ().Subscribe (_ => {
				if(viewLoadEvent.GetContext<Context>().callback != null)
				{
					viewLoadEvent.GetContext<Context>().callback(selectCard);
				}
				RemoveSelf();
			});
			yield break;
		}

		public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
		{
			// Shows the 3D preview camera once the view has been added.
			this.unit3DCamera.gameObject.SetActive (true);
		}

		/// <summary>
		/// Rebuilds cardAll from a JSON collection, swapping in the fresh copy of the selected card
		/// (matched by cardSeqId) and leaving it out of cardAll; the return inside the lambda only
		/// skips that element. Example: ids 1, 2, 3 with selected id 2 give selectCard = new card 2
		/// and cardAll = [1, 3].
		/// </summary>
		private void OnRpcCardBoxGetCardsAll(JsonObject result){
			cardAll = new List<Quavibex.Models.Card> ();
			JsonCollection resultCollection = result.collection;
			resultCollection.ForEach (r => {
				Quavibex.Models.Card card = new Quavibex.Models.Card((JsonDictionary)r);
				if(selectCard.cardSeqId == card.cardSeqId){
					selectCard = card;
					return;
				}
				cardAll.Add(card);
			});
		}

		/// <summary>
		/// Redraws the screen from selectCard; it runs on load, after auto-equip and when a modal
		/// closes with TypeNone.
		/// </summary>
		private void _Refresh(){
			Quavibex.Models.Card card = this.selectCard;
			this.characterImage.ShowCharacter(card.cardId);
			// Rarity 5 or more plays the rare effect, at least 3 but under 5 the normal one, and
			// anything lower stops any effect left from a previous card.
			if (5 <= card.rarity) {
				this.characterImage.PlayEffect("rare");
			} else if (3 <= card.rarity) {
				this.characterImage.PlayEffect("normal");
			} else {
				this.characterImage.StopEffect();
			}

			this.characterName.text = card.cardName;
			this.level.text = string.Format ("Lv.{0}", card.level.ToString ());
			this.soul.text = string.Format ("{0}/{1}", card.soul.ToString (), card.maxSoul.ToString());
			this.exp.text = card.exp.ToString ();
			this.hp.text = card.maxHp.ToString ();
			this.attack.text = card.attack.ToString ();
			this.mAttack.text = card.mattack.ToString ();
			this.defence.text = card.defense.ToString ();
			this.mDefence.text = card.mdefense.ToString ();
			this.critical.text = string.Format ("{0}%", card.critical.ToString ());
			this.evasion.text = string.Format ("{0}%", card.evasion.ToString ());
			// Only the first attribute above zero in the order fire, water, wind, thunder, earth,
			// holy, dark is shown: fire 0, wind 12, dark 8 shows 12. With none above zero it shows
			// --.
			this.attackAttribute.text = (0 < card.attackFire) ? card.attackFire.ToString () : ( (0 < card.attackWater) ?  card.attackWater.ToString () : ( (0 < card.attackWind)? card.attackWind.ToString () : ( (0 < card.attackThunder)? card.attackThunder.ToString () : ( (0 < card.attackEarth)? card.attackEarth.ToString () : ( (0 < card.attackHoly)? card.attackHoly.ToString () : ( (0 < card.attackDark)? card.attackDark.ToString () : "--"))))));
			// Zero and negative resistances both display as 0.
			this.defenceAttributeFire.text = (0 < card.defenseFire) ? card.defenseFire.ToString () : "0";
			this.defenceAttributeWater.text = (0 < card.defenseWater)? card.defenseWater.ToString () : "0";
			this.defenceAttributeWind.text = (0 < card.defenseWind) ? card.defenseWind.ToString () : "0";
			this.defenceAttributeThunder.text = (0 < card.defenseThunder) ? card.defenseThunder.ToString () : "0";
			this.defenceAttributeEarth.text = (0 < card.defenseEarth) ? card.defenseEarth.ToString () : "0";
			this.defenceAttributeHoly.text = (0 < card.defenseHoly) ? card.defenseHoly.ToString () : "0";
			this.defenceAttributeDark.text = (0 < card.defenseDark) ? card.defenseDark.ToString () : "0";

			// Skill icons are hidden here and this method does not show them again.
			activeSkillIcon.gameObject.SetActive (false);
			passiveSkillIcon.gameObject.SetActive (false);

			// Slots are reset to the empty sprite first so a slot with no equipment does not keep
			// the previous card's icon.
			weaponIcon.image.sprite = emptyIcon;
			protectorIcon.image.sprite = emptyIcon;
			accessoryIcon1.image.sprite = emptyIcon;
			accessoryIcon2.image.sprite = emptyIcon;
			if(card.equipmentList != null)
			{
				card.equipmentList.ForEach(i=> {
					// partSlot 0 to 3 maps to weapon, protector and the two accessory slots; other
					// values are ignored. If two items share a slot, the later one in the list
					// sets the sprite.
					switch(i.partSlot)
					{
					case 0: // 武器
						weaponIcon.image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite> (ImageHelper.GetEquipmentIconPath(i.equipmentId), BundleCacheLevel.MIN, false);
						break;
					case 1: // 防具
						protectorIcon.image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite> (ImageHelper.GetEquipmentIconPath(i.equipmentId), BundleCacheLevel.MIN, false);
						break;
					case 2: // アクセサリ
						accessoryIcon1.image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite> (ImageHelper.GetEquipmentIconPath(i.equipmentId), BundleCacheLevel.MIN, false);
						break;
					case 3: // アクセサリ
						accessoryIcon2.image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite> (ImageHelper.GetEquipmentIconPath(i.equipmentId), BundleCacheLevel.MIN, false);
						break;
					default:
						break;
					}
				});
				// Find returns the first item in the slot or null, so an empty slot passes null to
				// the tooltip and to EquipmentIcon.Setup, which then hides the level badge.
				weaponIcon.GetComponent<ToolTipImage> ().SetData (card.equipmentList.Find (i => i.partSlot == 0));
				weaponIcon.GetComponent<EquipmentIcon> ().Setup (card.equipmentList.Find (i => i.partSlot == 0));
				protectorIcon.GetComponent<ToolTipImage> ().SetData (card.equipmentList.Find (i => i.partSlot == 1));
				protectorIcon.GetComponent<EquipmentIcon> ().Setup (card.equipmentList.Find (i => i.partSlot == 1));
				accessoryIcon1.GetComponent<ToolTipImage> ().SetData (card.equipmentList.Find (i => i.partSlot == 2));
				accessoryIcon1.GetComponent<EquipmentIcon> ().Setup (card.equipmentList.Find (i => i.partSlot == 2));
				accessoryIcon2.GetComponent<ToolTipImage> ().SetData (card.equipmentList.Find (i => i.partSlot == 3));
				accessoryIcon2.GetComponent<EquipmentIcon> ().Setup (card.equipmentList.Find (i => i.partSlot == 3));
			}

			// count is the rune's index: the first rune goes to runeIcon1, the second to
			// runeIcon2, and any further runes are skipped.
			int count = 0;
			if(card.runesList != null)
			{
				card.runesList.ForEach(i => {
					switch (count){
					case 0:
						runeIcon1.gameObject.SetActive(true);
						// runeId is a string; long.Parse throws FormatException if it is not
						// numeric.
						runeIcon1.image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite> (ImageHelper.GetRuneIconPath(long.Parse(i.runeId)), BundleCacheLevel.MIN, false);
						break;
					case 1:
						runeIcon2.gameObject.SetActive(true);
						runeIcon2.image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite> (ImageHelper.GetRuneIconPath(long.Parse(i.runeId)), BundleCacheLevel.MIN, false);
						break;
					default:
						break;
					}
					count++;
				});
			}
			// Tooltips are set outside the null check so they get null when the card has fewer
			// runes than icons.
			runeIcon1.GetComponent<ToolTipImage>().SetData((card.runesList != null && card.runesList.Count > 0) ? card.runesList[0] : null);
			runeIcon2.GetComponent<ToolTipImage>().SetData((card.runesList != null && card.runesList.Count > 1) ? card.runesList[1] : null);

			mainIcon.gameObject.SetActive (card.mainCard);
			leaderIcon.gameObject.SetActive (card.leader);
			// deckIndex is zero-based; the squad badge shows it plus one, so 0 shows 1.
			squadIcon.ChangeTexture ((card.deckIndex + 1).ToString ());

			// Gauges get progress within the current level: exp 150 with startExp 100 and nextExp
			// 300 passes 50 of 200.
			ExpGuage.SetExpInfo (card.exp - card.startExp, card.nextExp - card.startExp);
			jobIcon.Setup(card);
			trustGuage.SetTrustInfo(card.trustLevel, card.trustExp - card.startTrustExp, card.nextTrustExp - card.startTrustExp);
			tribeSetIcon.SetTribeInfo (card.tribe.ToString(), card.parentTribe1.ToString(), card.parentTribe2.ToString(), card.generation.ToString());
			// Picks the icon in the same fire-to-dark order as the attribute text, but falls back
			// to fire where the text shows --.
			attackAttributeIcon.ChangeTexture ((0 < card.attackFire) ? "fire" : ((0 < card.attackWater) ?  "water" : ((0 < card.attackWind)? "wind" : ((0 < card.attackThunder)? "thunder" : ((0 < card.attackEarth)? "earth" : ((0 < card.attackHoly)? "holy" : ((0 < card.attackDark)? "dark" : "fire")))))));

			// Re-shows the preview parent that the modal handlers hide, then clears models left by
			// earlier refreshes before adding a new one.
			this.unit3DContainer.transform.parent.gameObject.SetActive (true);
			foreach (Transform t in this.unit3DContainer.transform) {
				GameObject.Destroy (t.gameObject);
			}
			var unit = GameObject.Instantiate<GameObject>(this.unit3DPrefab);
			unit.transform.SetParent (this.unit3DContainer.transform);
			unit.transform.localPosition = this.unitPosition;
			unit.transform.localScale = this.unitScale;
			// Expects the prefab's first child to carry UVAnimationTester, which plays the idle
			// animation for this card.
			unit.transform.GetChild (0).GetComponent<Quavibex.Development.UVAnimationTester>().Play (card, 1, "idle", 0, 30);
		}

		/// <summary>
		/// Each modal handler hides the 3D preview parent after opening its modal; it is shown
		/// again when _Refresh runs.
		/// </summary>
		private void OnClickChangeSkillButton(){
			var context = new AllUnitSkillView.Context ();
			context.selectCard = this.selectCard;
			context.closeWindow = this.Callback;
			SingletonComponent<ViewService>.Instance.AddModalView (context);
			this.unit3DContainer.transform.parent.gameObject.SetActive (false);
		}

		/// <summary>
		/// Of the three modals, only the equipment view also receives cardAll.
		/// </summary>
		private void OnClickChangeEquipmentButton(){
			var context = new AllUnitEquipmentView.Context ();
			context.selectCard = this.selectCard;
			context.cardAll = this.cardAll;
			context.closeWindow = this.Callback;
			SingletonComponent<ViewService>.Instance.AddModalView (context);
			this.unit3DContainer.transform.parent.gameObject.SetActive (false);
		}

		private void OnClickShowRuneButton(){
			var context = new AllUnitRuneView.Context ();
			context.selectCard = this.selectCard;
			context.closeWindow = this.Callback;
			SingletonComponent<ViewService>.Instance.AddModalView (context);
			this.unit3DContainer.transform.parent.gameObject.SetActive (false);
		}

		private void EquipAutomatically()
		{
			StartCoroutine (_EquipAutomatically ());
		}
		/// <summary>
		/// Waits for the server's auto-equip call; a primitive result counts as failure and leaves
		/// selectCard unchanged, otherwise the returned dictionary becomes the new selectCard and
		/// the screen is redrawn.
		/// </summary>
		private IEnumerator _EquipAutomatically()
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse ();
			yield return rpc.CallWait (CardBox.AutoEquip (selectCard.cardSeqId), response);
			if(response.result.IsPrimitive)
			{
				SingletonComponent<ErrorService>.Instance.ShowError (-1, "一括装備に失敗しました");
				yield break;
			}
			this.selectCard = new Quavibex.Models.Card(response.result.dictionary);
			this._Refresh ();
		}

		/// <summary>
		/// Keeps the current cardAll and forwards to the list overload.
		/// </summary>
		private void Callback(Quavibex.Models.Card selectCard, CardInfoPanel.eViewType type = CardInfoPanel.eViewType.TypeNone){
			this.Callback (cardAll, selectCard, type);
		}

		/// <summary>
		/// Stores what the closing modal returned, then either chains into another modal named by
		/// type or, for TypeNone and unknown types, redraws. Chaining skips _Refresh, so the
		/// preview stays hidden until a modal closes with TypeNone.
		/// </summary>
		private void Callback(List<Quavibex.Models.Card> cardAll, Quavibex.Models.Card selectCard, CardInfoPanel.eViewType type = CardInfoPanel.eViewType.TypeNone){
			this.cardAll = cardAll;
			this.selectCard =  selectCard;
			switch (type) {
			case CardInfoPanel.eViewType.TypeSkill:
				var context = new AllUnitSkillView.Context();
				context.selectCard = this.selectCard;
				context.closeWindow = this.Callback;
				SingletonComponent<ViewService>.Instance.AddModalView (context);
				break;
			case CardInfoPanel.eViewType.TypeEquipments:
				var context2 = new AllUnitEquipmentView.Context ();
				context2.selectCard = this.selectCard;
				context2.cardAll = this.cardAll;
				context2.closeWindow = this.Callback;
				SingletonComponent<ViewService>.Instance.AddModalView (context2);
				break;
			case CardInfoPanel.eViewType.TypeRune:
				var context3 = new AllUnitRuneView.Context ();
				context3.selectCard = this.selectCard;
				context3.closeWindow = this.Callback;
				SingletonComponent<ViewService>.Instance.AddModalView (context3);
				break;
			case CardInfoPanel.eViewType.TypeNone:
			default:
				this._Refresh ();
				break;
			}
		}
	}
}
