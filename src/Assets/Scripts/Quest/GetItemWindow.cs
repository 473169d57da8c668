/*
 * Lists a quest stage's rare drops in a scroll pager, one GetItemModel per drop, or shows an
 * information text when the stage has none.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using Json = LitJson.JsonObject;

namespace Quavibex
{
	public class GetItemWindow : MonoBehaviour {
		private static class Constants {
			public const int PageMaxButtonCount = 8;
			public const int PageHeight = 224;
		}

		[SerializeField] private GameObject contentGameObject;
		[SerializeField] private GetItemModel getItemPrefab;
		[SerializeField] private GameObject backGroundObj;
		[SerializeField] private ScrollPager scrollPager;
		[SerializeField] private Text informationText;//ドロップデータがなかったときのテキスト

		private GetItemModel[] getItemModels;

		public enum WindowType{
			Quest,
			Lore,
		}

		private WindowType eWindowType;
		//総ページ数（ページング文章の左下コメント）；
		private int pageCount = 0;
		//総ページ数（内部処理用）
		private int maxPageCount = 0;

		private QuestStage questStage;

		void Awake()
		{
			
		}

		/// <summary>
		/// Stores the stage and window type, then builds the list straight away.
		/// </summary>
		public void setup(QuestStage questStage, WindowType eWindowType = WindowType.Quest){

			this.eWindowType = eWindowType;
			this.questStage = questStage;
			creatUI();
		}

		/// <summary>
		/// isBaseImage stays false on both branches, so every item's base image ends hidden; the
		/// Quest type also turns on the background.
		/// </summary>
		void creatUI(){

			bool isBaseImage = false;
			if (eWindowType == GetItemWindow.WindowType.Lore) {
				isBaseImage = false;
			}
			else
			{
				backGroundObj.SetActive(true);
			}

			//クエストstageにデータが入っていなかったら
			//入っていないですの表示
			if (questStage.rareDrops.Count <= 0) {
				informationText.gameObject.SetActive(true);
				return;
			}
			else
			{//データがあったら非表示
				informationText.gameObject.SetActive(false);
			}

			//dropの配列分で取得できたらその数分出力
			getItemModels = new GetItemModel[questStage.rareDrops.Count > 0 ? questStage.rareDrops.Count : 1];

			// The pager is reset to its first page and emptied before new items are added, so
			// repeated setup calls do not pile up entries.
			scrollPager.SetForcePageOne();

			DestroyItem();

			//drop情報を渡す
			for (int i = 0; i < questStage.rareDrops.Count; i++) {
				GetItemModel g1 = Instantiate (getItemPrefab);
				scrollPager.SetChild(g1.gameObject);
				// SetBaseImage must follow setup, since setup hides the base image itself.
				g1.setup (questStage.rareDrops [i], i);
				g1.SetBaseImage (isBaseImage);
				getItemModels[i] = g1;
			}

		}

		/// <summary>
		/// ドロップ情報全削除
		/// </summary>
		public void DestroyItem()
		{
			scrollPager.AllChildDestroy();
		}
	}
}
