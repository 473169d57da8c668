/*
 * Shows a popup after a garden harvest. OnViewDidLoad copies the item, count and rarity flag out
 * of the view context and wires the close button. Setup then fills in the name, description and
 * icon, and plays a sound effect and a voice line chosen by the rarity flag. Closing removes the
 * view and then calls the caller's optional callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Models;

namespace Quavibex
{
	public class GardenHarvestCompletionPopUp: ViewBase 
	{
	#region public

		/// <summary>
		/// The caller fills this in before the view is added, and onCloseEvent may be left null.
		/// </summary>
		public class Context : ViewContext
		{
			public OnCloseEvent onCloseEvent;
			public Quavibex.Models.FacilityGarden.FinishItem itemData;
			public int getItemCount;
			public bool isRare;
		}

		public delegate void OnCloseEvent();

	#endregion

	#region protected

	#endregion

	#region private

		[SerializeField] private Text itemNameText;
		[SerializeField] private Text itemDetailText;
		[SerializeField] private Image itemImage;
		[SerializeField] private Button closeButton;

		private int getItemCount = 0;
		private Quavibex.Models.FacilityGarden.FinishItem itemData;
		private bool isRare = false;
		
		private Context context;

	#endregion

	#region ViewBase methods

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{

			this.context = viewLoadEvent.GetContext<Context>();
			this.getItemCount = context.getItemCount;
			this.itemData = context.itemData;
			this.isRare = context.isRare;

			closeButton.OnClickAsObservable().Subscribe(_ => {
				OnCloseClick();
			});

			Setup();
			yield break;
		}

	#endregion

		private void Setup(){
			// With no item, the texts, icon and sounds are all left untouched, but the close
			// button still works because it was wired before Setup ran.
			if (this.itemData == null) return;
			// Shows the name followed by the multiplication sign and the count; for example, a
			// count of 3 gives the name then ×3.
			this.itemNameText.text = this.itemData.itemName + "×" + this.getItemCount.ToString();
			this.itemDetailText.text = this.itemData.description;
			this.itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(this.itemData.iconId)));
			// Rare and normal results each play their own sound effect, plus a voice line for the
			// user's main card.
			if(this.isRare == true){
				SingletonComponent<SoundService>.Instance.PlaySe("_10160001", SoundService.AudioSourceChannel.COMMON);
				SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(SingletonComponent<UserService>.Instance.status.mainCardId, 10140002L);
			}else{
				SingletonComponent<SoundService>.Instance.PlaySe("_10150001", SoundService.AudioSourceChannel.COMMON);
				SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(SingletonComponent<UserService>.Instance.status.mainCardId, 10140001L);
			}

		}

		/// <summary>
		/// Closeボタンをクリックした時の処理です。
		/// </summary>
		private void OnCloseClick()
		{
			// The view is removed before the callback runs, so a callback that opens another view
			// does so after this popup is gone.
			this.RemoveSelf();
			if(context.onCloseEvent == null) return;
			context.onCloseEvent.Invoke();
		}
	}
}
