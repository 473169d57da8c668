/*
 * Shows one reward, a quest drop or an expedition prize, hidden in a treasure box that a
 * frame-stepped animation opens. Setup with a Drop adds a treasure image chosen by rarity, while
 * Setup with a Prize only stores it. The caller calls PlayAnimation repeatedly until it returns
 * true, or calls SkipAnimation. Either path swaps in the reward sprite and quantity text. Hover,
 * pointer up on SP, and button clicks are forwarded to handlers set by the owner, and each setter
 * replaces the earlier handler.
 */
using System;
using static Quavibex.Models.QuestFinish;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quavibex
{
	public class QuestResultBoxesItemIcon : MonoBehaviour, IEventSystemHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		private static class Constants
		{
			/// <summary>
			/// Names for the values of the scene field that PlayAnimation steps through: grow the
			/// box, shrink and reveal, grow the item.
			/// </summary>
			public const int SceneTransureBig = 0;

			public const int SceneTransureSmall = 1;

			public const int SceneItemBig = 2;

			public const float MoveBigScale = 0.05f;

			public const float MaxBigScale = 1.2f;

			public const float MoveSmallScale = 0.05f;

			public const float MaxSmallScale = 0.8f;

			/// <summary>
			/// Indexed by drop rarity. Setup skips rarities at or above the array length.
			/// </summary>
			public static readonly string[] TreasureImageName = new string[]
			{
				string.Empty,
				"blonze",
				"silver",
				"gold",
				"black"
			};
		}

		[SerializeField]
		private Image itemImage;

		[SerializeField]
		private GameObject treasureObject;

		[SerializeField]
		private Text quentityText;

		[SerializeField]
		private GameObject treasureParent;

		[SerializeField]
		private TreasureIcon treasureImagePrefab;

		[SerializeField]
		private UnityEngine.UI.Button iconButton;

		[SerializeField]
		private Sprite rareSprite;

		[SerializeField]
		private Sprite normalSprite;

		private int m_index;

		/// <summary>
		/// Current step of PlayAnimation, starting at 0 in Awake. It reaches 3 once the animation
		/// has ended.
		/// </summary>
		private int scene;

		/// <summary>
		/// The reveal code uses drop when it is non-null and otherwise prize, so one of the two
		/// must be set before revealing.
		/// </summary>
		private Quavibex.Models.QuestFinish.Drop drop;

		private Quavibex.Models.ExpeditionFinish.Prize prize;

		private event Action<QuestResultBoxesItemIcon> m_onMouseEvent;

		private event Action m_offMouseEvent;

		private event Action m_eventClick;

		public Image ItemImage
		{
			get
			{
				return this.itemImage;
			}
		}

		private void Awake()
		{
			this.scene = 0;
			this.quentityText.text = string.Empty;
			this.iconButton.OnClickAsObservable().Subscribe(delegate(Unit _)
			{
				this.OnClickButton();
			});
		}

		public void Setup(Quavibex.Models.QuestFinish.Drop drop)
		{
			this.drop = drop;
			// Each call adds another treasure image under treasureParent, so calling it twice
			// leaves two images.
			TreasureIcon treasureImg = UnityEngine.Object.Instantiate<TreasureIcon>(this.treasureImagePrefab);
			treasureImg.transform.SetParent(this.treasureParent.transform, false);
			treasureImg.transform.localScale = new Vector3(1f, 1f, 1f);
			// A rarity of 5 or more keeps the texture the prefab has.
			if (this.drop.rarity < Constants.TreasureImageName.Length)
			{
				treasureImg.ChangeTexture(Constants.TreasureImageName[this.drop.rarity]);
			}
		}

		/// <summary>
		/// Adds no treasure image.
		/// </summary>
		public void Setup(Quavibex.Models.ExpeditionFinish.Prize prize)
		{
			this.prize = prize;
		}

		public Quavibex.Models.QuestFinish.Drop GetDrop()
		{
			return this.drop;
		}

		public void SetupIndex(int index)
		{
			this.m_index = index;
		}

		public int GetIndex()
		{
			return this.m_index;
		}

		/// <summary>
		/// Each call does one step and returns true only on the call that finishes. For example, a
		/// box starting at scale 1 grows in about four steps of 0.05 to 1.2, then shrinks in about
		/// eight steps to 0.8 before the reveal.
		/// </summary>
		public bool PlayAnimation()
		{
			bool isEnd = false;
			switch (this.scene)
			{
				case 0:
					if (this.treasureObject.transform.localScale.x < 1.2f)
					{
						Vector3 treasureScale = this.treasureObject.transform.localScale;
						treasureScale.x += 0.05f;
						treasureScale.y += 0.05f;
						this.treasureObject.transform.localScale = treasureScale;
					}
					else
					{
						// Advancing the scene uses up a call without changing the scale.
						this.scene++;
					}
					break;
				case 1:
					if (this.treasureObject.transform.localScale.x > 0.8f)
					{
						Vector3 treasureScale2 = this.treasureObject.transform.localScale;
						treasureScale2.x -= 0.05f;
						treasureScale2.y -= 0.05f;
						this.treasureObject.transform.localScale = treasureScale2;
					}
					else
					{
						// Reveal: the item shows at full color with its quantity, and the box is
						// hidden.
						this.itemImage.color = Color.white;
						this.quentityText.gameObject.SetActive(true);
						this.treasureObject.SetActive(false);

						if (drop != null)
						{
							if (this.drop.itemId != 0L)
							{
								itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath((int)this.drop.itemIconId), BundleCacheLevel.MIN, false);
							}
							else if (this.drop.recipeId != 0L)
							{
								// Recipe drops show the rare sprite from rarity 3 up; e.g. rarity
								// 2 shows the normal sprite and rarities 3 and 4 the rare one.
								if (drop.rarity >= 3L)
								{
									itemImage.sprite = this.rareSprite;
								}
								else
								{
									itemImage.sprite = this.normalSprite;
								}
							}
							if (1L < this.drop.quantity)
							{
								// Drop quantities use rich-text color from the drop's colorCode,
								// while prize quantities below use plain "x" text.
								this.quentityText.text = "<color=" + this.drop.colorCode + ">×" + this.drop.quantity.ToString() + "</color>";
							}
						}
						else
						{
							if (prize.itemId != 0L)
							{
								itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath((int)this.prize.iconId), BundleCacheLevel.MIN, false);
							}
							if (1L < this.prize.quantity)
							{
								quentityText.text = string.Format("x{0}", this.prize.quantity.ToString());
							}
						}

						this.scene++;
					}
					break;
				case 2:
					// The item grows by 0.05 per call until its x scale reaches 1. Its starting
					// scale comes from the prefab.
					if (this.itemImage.transform.localScale.x < 1f)
					{
						this.itemImage.transform.localScale += new Vector3(0.05f, 0.05f, 0f);
					}
					else
					{
						this.scene++;
						// After this, scene is 3, so later calls match no case and return false.
						isEnd = true;
					}
					break;
			}
			return isEnd;
		}

		/// <summary>
		/// Jumps straight to the revealed sprite and text without the scale steps. It leaves scene
		/// unchanged, so a later PlayAnimation resumes from the current scene.
		/// </summary>
		public void SkipAnimation()
		{
			if (this.drop != null)
			{
				if (this.drop.itemId != 0L)
				{
					itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath((int)this.drop.itemIconId), BundleCacheLevel.MIN, false);
				}
				else if (this.drop.recipeId != 0L)
				{
					if (this.drop.rarity >= 3L)
					{
						itemImage.sprite = this.rareSprite;
					}
					else
					{
						itemImage.sprite = this.normalSprite;
					}
				}
				if (1L < this.drop.quantity)
				{
					this.quentityText.text = "<color=" + this.drop.colorCode + ">×" + this.drop.quantity.ToString() + "</color>";
				}
			}
			else
			{
				if (this.prize.itemId != 0L)
				{
					itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath((int)this.prize.iconId), BundleCacheLevel.MIN, false);
				}
				if (1L < this.prize.quantity)
				{
					quentityText.text = string.Format("x{0}", this.prize.quantity.ToString());
				}
			}

			this.treasureObject.SetActive(false);
			this.itemImage.color = Color.white;
		}

		public void SetOnMouseEvent(Action<QuestResultBoxesItemIcon> onMouseEvent)
		{
			this.m_onMouseEvent = onMouseEvent;
		}

		public void SetOffMouseEvent(Action offMouseEvent)
		{
			this.m_offMouseEvent = offMouseEvent;
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			if (this.m_onMouseEvent != null)
			{
				this.m_onMouseEvent(this);
			}
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			if (this.m_offMouseEvent != null) {
				this.m_offMouseEvent();
			}
		}

		/// <summary>
		/// Fires the off handler on release only when the general config reports SP.
		/// </summary>
		public void OnPointerUp(PointerEventData eventData)
		{
			if (!global::Quavibex.ConfigService.Instance.General.IsSP())
			{
				return;
			}
			if (this.m_offMouseEvent != null) {
				this.m_offMouseEvent();
			}
		}

		public void SetEventClick(Action eventClick)
		{
			this.m_eventClick = eventClick;
		}

		/// <summary>
		/// Button clicks are subscribed in Awake and forwarded to the handler set by SetEventClick,
		/// if any.
		/// </summary>
		private void OnClickButton()
		{
			if (this.m_eventClick != null) {
				this.m_eventClick();
			}
		}
	}
}
