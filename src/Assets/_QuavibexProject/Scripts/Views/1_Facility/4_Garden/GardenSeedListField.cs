/*
 * Builds the scrollable grid of seed buttons for the garden and tracks which one is selected.
 * Setup stores the garden data, and SetList rebuilds the pager: it destroys old children, creates
 * one GardenSeedButton per seed, wires click and hover handlers, and then pads the grid with empty
 * icons. Clicks are forwarded through onClickSeedEvent after the previous highlight is cleared,
 * while the caller decides what to select via SetSelectSeed and SetUnSelectSeed. Hovering shows a
 * shared tooltip placed relative to the hovered button.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quavibex
{
	public class GardenSeedListField : MonoBehaviour {

		#region インスペクター設定メンバ

		[SerializeField] private ScrollPager scrollPager;
		[SerializeField] private GardenSeedButton buttonPrefab;
		[SerializeField] private GameObject emptyIconPrefab;
		[SerializeField] private GardenSeedTooltip seedTooltip;

		#endregion

		#region 公開メンバ

		/// <summary>
		/// 種選択
		/// </summary>
		public event Action<Quavibex.Models.FacilityGarden.Seed, int, bool> onClickSeedEvent;

		#endregion
		#region 非公開メンバ

		/// <summary>
		/// Constants.
		/// </summary>
		private static class Constants
		{
			/// <summary>
			/// 1ページのライン数.
			/// </summary>
			public const int SeedLineNum = 5;
			/// <summary>
			/// ツールチップのX方向オフセット.
			/// </summary>
			public const float DefaultToolTipX = 250.0f;
			/// <summary>
			/// ツールチップのY方向オフセット.
			/// </summary>
			public const float DefaultToolTipY = 330.0f;
		}
		/// <summary>
		/// 各種ボタン
		/// </summary>
		private List<GardenSeedButton> seedButtonList;

		/// <summary>
		/// 農場情報.
		/// </summary>
		private Quavibex.Models.FacilityGarden facilityGarden;

		/// <summary>
		/// 選択している種番号
		/// </summary>
		private int selectIndex = 0;

	   
		#endregion

		/** MonoBehaviour関数　**/

		private void Awake()
		{
			// -1 means nothing is selected. It is also reset on each rebuild and by
			// SetUnSelectSeed.
			selectIndex = -1;
		}

		#region 公開関数

		/// <summary>
		/// 農場の情報を登録して、種のリストを更新する
		/// </summary>
		/// <param name="facilityGarden">Facility garden.</param>
		public void Setup(Quavibex.Models.FacilityGarden facilityGarden)
		{
			this.facilityGarden = facilityGarden;


			SetList();
		}

		/// <summary>
		/// リストに農場の種を登録する
		/// </summary>
		private void SetList()
		{
			// Null seeds leave the previous buttons and selection in place. An empty list clears
			// them and pads a full five rows with empty icons.
			if (this.facilityGarden.seeds == null)
			{
				return;
			}
			DestroyButton();
			this.selectIndex = -1;

			seedButtonList = new List<GardenSeedButton>();
			for (int i = 0; i < this.facilityGarden.seeds.Count; ++i)
			{
				// The pager is activated only when at least one seed exists; with none, it stays
				// as it was.
				this.scrollPager.gameObject.SetActive(true);

				GardenSeedButton seedButton = GameObject.Instantiate<GardenSeedButton>(this.buttonPrefab);

				this.scrollPager.SetChild(seedButton.gameObject);

				seedButton.Setup(this.facilityGarden.seeds[i]);
				seedButton.SetIndex(i);
				// The index set just above is what later clicks report and what SetSelectSeed and
				// SetUnSelectSeed expect.
				seedButton.onClickSeedEvent += onSeedClick;
				seedButton.SetEventMouseOver(OnMouseOverSeed);
				seedButton.SetEventMouseOut(OnMouseOutSeed);

				seedButtonList.Add(seedButton);
			}

			SetNeedEmptyIcons();
		}

		/// <summary>
		/// 必要なだけダミーアイコンを表示する.
		/// </summary>
		private void SetNeedEmptyIcons()
		{
			// ページ数
			var line = ((int)seedButtonList.Count / this.scrollPager.Content.constraintCount) + 1;
			// line is the number of rows started plus one; for example, with 4 columns, 6 seeds
			// give 6/4+1 = 2 and 8 seeds give 3.
			if (line <= Constants.SeedLineNum)
			{
				// With 4 columns and 6 seeds, AddEmptyIconForPage(6, 2) adds (5-2)*4 + (4 - 6%4) =
				// 14 icons, making 20 cells in five rows.
				AddEmptyIconForPage(seedButtonList.Count, line);
			}
			else if (ConfigService.Instance.General.IsSP())
			{
				// When ConfigService reports IsSP and there are more than five rows, only the last
				// row is completed.
				AddEmptyIconForLine(seedButtonList.Count);
			}
			else
			{
				// For example, with 4 columns, 26 seeds and 2 pages, line goes from 7 to 7 - 4 =
				// 3, so (5-3)*4 + (4-2) = 10 icons are added.
				line -= (this.scrollPager.GetMaxPageNum() - 1) * this.scrollPager.Content.constraintCount;
				AddEmptyIconForPage(seedButtonList.Count, line);
			}
		}

		/// <summary>
		/// 1列に収めるためにダミーアイコンを追加する.
		/// </summary>
		/// <param name="currentItemNum">現在の個数</param>
		private void AddEmptyIconForLine(int currentItemNum)
		{
			// 1列に収めるためにダミーアイコンを追加する.
			int leftover = currentItemNum % this.scrollPager.Content.constraintCount;
			// An exact multiple adds nothing; with 4 columns, 26 items leave 2 over, so 2 icons
			// are added.
			if (leftover == 0)
			{
				return;
			}
			int dummyIconNum = this.scrollPager.Content.constraintCount - leftover;
			for (int i = 0; i < dummyIconNum; ++i)
			{
				CreateEmptyIcon();
			}
		}

		/// <summary>
		/// 上限のページに収めるためにダミーアイコンを追加する.
		/// </summary>
		/// <param name="currentItemNum">現在の個数.</param>
		/// <param name="lineNum">ライン数.</param>
		private void AddEmptyIconForPage(int currentItemNum, int lineNum)
		{
			int restNum = Constants.SeedLineNum - lineNum;
			int dummyIconNum = restNum * this.scrollPager.Content.constraintCount;
			dummyIconNum += this.scrollPager.Content.constraintCount - (currentItemNum % this.scrollPager.Content.constraintCount);
			for (int i = 0; i < dummyIconNum; ++i)
			{
				CreateEmptyIcon();
			}
		}

		/// <summary>
		/// ダミーアイコンを追加する.
		/// </summary>
		private void CreateEmptyIcon()
		{
			GameObject icon = GameObject.Instantiate<GameObject>(this.emptyIconPrefab);
			this.scrollPager.SetChild(icon);
			icon.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
		}

		/// <summary>
		/// 操作するモードの処理を移行する.
		/// </summary>
		public void resetSelectCommand()
		{
		}

		/// <summary>
		/// 指定番号の種を返す
		/// </summary>
		/// <returns>The seed.</returns>
		public Quavibex.Models.FacilityGarden.Seed GetSeed(int seedIndex)
		{
			Quavibex.Models.FacilityGarden.Seed outSeed = null;
			// Only the upper bound is checked, so an index past the end gives null.
			if (this.facilityGarden.seeds.Count > seedIndex)
			{
				outSeed = this.facilityGarden.seeds[seedIndex];
			}
			return outSeed; 
		}


		/// <summary>
		/// 指定の種を選択状態にする
		/// </summary>
		/// <param name="seedIndex">Seed index.</param>
		public void SetSelectSeed(int seedIndex)
		{
			// An index past the end is ignored. Otherwise this only highlights the button and
			// records the index; it does not clear an earlier highlight.
			if (this.seedButtonList.Count <= seedIndex)
			{
				return;
			}

			this.seedButtonList[seedIndex].SetSelectButton();
			this.selectIndex = seedIndex;
		}

		/// <summary>
		/// 指定の種の選択を解除する
		/// ※インデックスは0オリジン
		/// </summary>
		public void SetUnSelectSeed(int seedIndex)
		{
			if (this.seedButtonList.Count <= seedIndex)
			{
				return;
			}

			this.seedButtonList[seedIndex].SetUnselectButton();
			// Clears the recorded selection no matter which index was selected.
			this.selectIndex = -1;
		}

		/// <summary>
		/// 選択している種の番号を返す
		/// </summary>
		/// <returns>The select seed index.</returns>
		public int GetSelectSeedIndex()
		{
			return this.selectIndex;
		}

		#endregion
		#region 非公開関数

		/// <summary>
		/// 現在のボタンを削除する.
		/// </summary>
		protected void DestroyButton()
		{
			scrollPager.AllChildDestroy();
		}

		/// <summary>
		/// 種をクリックしたときのイベント
		/// </summary>
		/// <param name="seed">Seed.</param>
		/// <param name="index">Index.</param>
		/// <param name="selectFlag">Select flag.</param>
		protected void onSeedClick(Quavibex.Models.FacilityGarden.Seed seed, int index, bool selectFlag)
		{
			// Clicking an unselected button clears the previous highlight here, and the caller
			// then decides whether to select the new one. Clicking the selected button leaves
			// highlighting to the caller.
			if (selectFlag == false)
			{
				if (this.selectIndex > -1)
				{
					this.seedButtonList[this.selectIndex].SetUnselectButton();
				}
			}

			if (this.onClickSeedEvent != null)
			{
				this.onClickSeedEvent(seed, index, selectFlag);
			}
		}

		/// <summary>
		/// マウスが乗る事で情報を表示
		/// </summary>
		/// <param name="seedButton">Seed button.</param>
		protected void OnMouseOverSeed(GardenSeedButton seedButton)
		{
			seedTooltip.Setup(seedButton.seed);

			RectTransform rectTransform = seedTooltip.gameObject.GetComponent<RectTransform>();
			Vector2 anchoredPosition = seedButton.GetComponent<RectTransform>().anchoredPosition;
			// Places the tooltip 250 to the left of and 330 above the hovered button's anchored
			// position.
			rectTransform.anchoredPosition = new Vector2(anchoredPosition.x - Constants.DefaultToolTipX, anchoredPosition.y + Constants.DefaultToolTipY);
			seedTooltip.gameObject.SetActive(true);
		}

		/// <summary>
		/// マウスが離れた時
		/// </summary>
		protected void OnMouseOutSeed()
		{
			seedTooltip.gameObject.SetActive(false);
		}
		#endregion

	}
}
