/*
 * Wraps the battle HUD held on a CanvasGroup. Initialize fills the quest title, battle-group
 * digits and four box counters from QuestShared, restores the saved fast-forward setting and hooks
 * up the give-up, fast-forward and skill controls. Show and Hide fade the group's alpha with
 * iTween over half a second, and isVisible reads that alpha. Button clicks are re-raised as
 * ClickGiveupButtonEvent and ClickSkillButtonEvent, while fast-forward changes Time.timeScale
 * directly.
 */
using System;
using Quavibex.Models;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
namespace Quavibex.Battle
{
	[RequireComponent(typeof(CanvasGroup))]
	public class BattleUI : MonoBehaviour
	{
		public CanvasGroup Group
		{
			get
			{
				// Falls back to GetComponent when the group field is null; RequireComponent
				// ensures a CanvasGroup exists.
				return group != null ? group : GetComponent<CanvasGroup>();
			}
		}
		
		public bool isVisible
		{
			get
			{
				// Any alpha above zero counts, so a fade still in progress reads as visible.
				return Group.alpha > 0f;
			}
		}
		
		public bool Interactable
		{
			get
			{
				return Group.interactable;
			}
			set
			{
				Group.interactable = value;
			}
		}
		
		public bool IsFastforward
		{
			get
			{
				// Exact comparison: only a time scale of exactly 2 reads as fast-forward.
				return Time.timeScale == 2f;
			}
			set
			{
				// This changes the global time scale for the whole game and syncs the toggle.
				// Unity's Toggle does not raise onValueChanged when isOn is set to its current
				// value, so the round trip through OnChangeFastforwardButton stops after one pass.
				Time.timeScale = value ? 2f : 1f;
				fastforwardButton.isOn = value;
			}
		}
		
		public bool EnableSkillButton
		{
			get
			{
				return skillButton.Intaractable;
			}
			set
			{
				skillButton.Intaractable = value;
			}
		}
		
		public bool EnableGiveupButton
		{
			get
			{
				return giveupButton.interactable;
			}
			set
			{
				giveupButton.interactable = value;
			}
		}
		
		public int BattleGroup
		{
			set
			{
				int num = value;
				// All three images are hidden first so that a digit left over from an earlier,
				// larger value does not stay on screen.
				battleGroup100.gameObject.SetActive(false);
				battleGroup010.gameObject.SetActive(false);
				battleGroup001.gameObject.SetActive(false);
				// The value is split into hundreds, tens and ones. For 125: the hundreds digit 1
				// leaves 25, the tens digit 2 leaves 5, and the ones digit is 5, loading
				// title_number01, 02 and 05. For 7 only the ones image appears; a negative value
				// leaves all three images hidden.
				if(num >= 100)
				{
					battleGroup100.gameObject.SetActive(true);
					int num2 = Mathf.FloorToInt((float)(num / 100));
					battleGroup100.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<UnityEngine.Sprite>(string.Format("BattleImages/Images/Raw/font/title_number{0:D2}.png", num2), BundleCacheLevel.MIN);
					num -= num2 * 100;
				}
				if(num >= 10)
				{
					battleGroup010.gameObject.SetActive(true);
					int num3 = Mathf.FloorToInt((float)(num / 10));
					battleGroup010.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<UnityEngine.Sprite>(string.Format("BattleImages/Images/Raw/font/title_number{0:D2}.png", num3), BundleCacheLevel.MIN);
					num -= num3 * 10;
				}
				if(num >= 0)
				{
					battleGroup001.gameObject.SetActive(true);
					int num4 = Mathf.FloorToInt((float)(num / 1));
					battleGroup001.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<UnityEngine.Sprite>(string.Format("BattleImages/Images/Raw/font/title_number{0:D2}.png", num4), BundleCacheLevel.MIN);
				}
			}
		}
		
		/// <summary>
		/// Starting with an empty delegate lets the click handlers invoke these events without a
		/// null check.
		/// </summary>
		public event Action ClickGiveupButtonEvent = delegate()
		{
		};
		
		public event Action ClickSkillButtonEvent = delegate()
		{
		};
		
		/// <summary>
		/// Boxes is indexed by rarity from 1 to 4. Listeners are added on every call, so calling
		/// this twice would raise each click event twice.
		/// </summary>
		public void Initialize(QuestShared shared)
		{
			this.questTitle.text = shared.QuestTitle;
			this.BattleGroup = shared.BattleGroup;
			// The saved value is unboxed straight to bool, so the BattleFastforward entry must
			// hold a bool.
			this.IsFastforward = (bool)SingletonComponent<SaveDataService>.Instance.GetValue("BattleFastforward");
			this.boxIcon1.Initialize(shared.Boxes[1]);
			this.boxIcon2.Initialize(shared.Boxes[2]);
			this.boxIcon3.Initialize(shared.Boxes[3]);
			this.boxIcon4.Initialize(shared.Boxes[4]);
			this.giveupButton.OnClickAsObservable().Subscribe(delegate(UniRx.Unit _)
			{
				this.OnClickGiveupButton();
			});
			this.fastforwardButton.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.OnChangeFastforwardButton));
			this.skillButton.ClickEvent += OnClickSkillButton;
		}
		
		public void Show()
		{
			if(!isVisible)
			{
				// Skipped when the HUD is already partly or fully visible. iTween calls OnUpdate
				// by name with each tweened value, so renaming that method breaks the fade.
				iTween.ValueTo(gameObject, iTween.Hash(new object[]{"from",0f,"to",1f,"time",0.5f,"onupdate","OnUpdate","oncomplete","ShowComplete"}));
			}
		}
		
		public void Hide()
		{
			// Runs regardless of the current alpha and always starts from 1.
			iTween.ValueTo(gameObject, iTween.Hash(new object[]{"from",1f,"to",0f,"time",0.5f,"onupdate","OnUpdate","oncomplete","ShowComplete"}));
		}
		
		private void OnUpdate(float value)
		{
			this.Group.alpha = value;
		}
		
		private void OnCompleteShow()
		{
			this.Group.alpha = 1f;
		}
		
		private void OnCompleteHide()
		{
			this.Group.alpha = 0f;
		}
		
		public UnitStatusPanel GetPanel(Quavibex.Models.Unit unit)
		{
			UnitStatusPanels unitStatusPanels = this.allyPanels;
			// Units with isLeft get the enemy panels; every other unit gets the ally panels.
			if(unit.isLeft)
			{
				unitStatusPanels = this.enemyPanels;
			}
			return unitStatusPanels.GetPanel(unit);
		}
		
		public void Reset()
		{
			this.allyPanels.Reset();
			this.enemyPanels.Reset();
		}
		
		private void OnClickGiveupButton()
		{
			ClickGiveupButtonEvent();
		}
		
		private void OnChangeFastforwardButton(bool toggle)
		{
			IsFastforward = toggle;
		}
		
		private void OnClickSkillButton()
		{
			ClickSkillButtonEvent();
		}
		
		public void SetVitality(int vitality)
		{
			skillButton.SetVitality(vitality);
		}
		
		public BoxIcon GetBox(int rarity)
		{
			// Rarities 2 to 4 pick their own icon; 1 and any other value fall back to boxIcon1.
			BoxIcon box = this.boxIcon1;
			switch(rarity)
			{
			case 2:
				box = this.boxIcon2;
				break;
			case 3:
				box = this.boxIcon3;
				break;
			case 4:
				box = this.boxIcon4;
				break;
			}
			return box;
		}
		
		public void AddBox(int rarity)
		{
			BoxIcon box = GetBox(rarity);
			box.AddCount();
		}
		
		[SerializeField] private UnitStatusPanels allyPanels;
		
		[SerializeField] private UnitStatusPanels enemyPanels;
		
		[SerializeField] private Image battleGroup100;
		
		[SerializeField] private Image battleGroup010;
		
		[SerializeField] private Image battleGroup001;
		
		[SerializeField] private Text questTitle;
		
		[SerializeField] private BoxIcon boxIcon1;
		
		[SerializeField] private BoxIcon boxIcon2;
		
		[SerializeField] private BoxIcon boxIcon3;
		
		[SerializeField] private BoxIcon boxIcon4;
		
		[SerializeField] private BattleSkillButton skillButton;
		
		[SerializeField] private Button giveupButton;
		
		[SerializeField] private Toggle fastforwardButton;
		
		private CanvasGroup group;
		
		public class Constants
		{
			/// <summary>
			/// Same format the BattleGroup setter writes inline. D2 pads to two digits, so 5
			/// becomes title_number05.png.
			/// </summary>
			public const string BattleGroupPath = "BattleImages/Images/Raw/font/title_number{0:D2}.png";
		}
	}
}
