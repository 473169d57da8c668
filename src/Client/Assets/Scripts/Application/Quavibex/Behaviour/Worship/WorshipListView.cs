/*
 * Modal list of the ornaments returned by the server, for placing on the grid. OnViewDidLoad
 * fetches the objects by RPC and reads the Context. It then builds one WorshipListItem per
 * ornament and orders them by the saved sort and filter. Clicking an item selects it, copies its
 * data into a fresh Figurine and checks whether any grid position can take it; hovering shows an
 * info panel. The set button passes the selection to Context.onCloseEvent and closes the view.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using Quavibex.Commands;
using System.Collections;
using UniRx;
using System.Collections.Generic;
using System.Linq;

namespace Quavibex
{
	public class WorshipListView : ViewBase
	{
		public class Context : ViewContext {
			public WorshipGridData[][] grids;        //<! 再配置用.
			public OnCloseEvent onCloseEvent = null; //<! モーダル閉じた際イベント
		}
        /// <summary>
		/// 受け取り用デリゲード
		/// </summary>
		public delegate void OnCloseEvent(Figurine info, int type, string itemId);

		/// <summary>
		/// One footprint orientation tried by CheckCanSet.
		/// </summary>
		private class GridSet {
			public int width;
			public int depth;
		}
	
		[SerializeField] private Button   			closeButton;
		[SerializeField] private WorshipListSetButton	setButton;
		[SerializeField] private Text				itemNumText;
		[SerializeField] private ScrollPager		scrollPager;
		[SerializeField] private GameObject			infoFrame;
		[SerializeField] private Image				itemImage;
		[SerializeField] private Text				nameText;
		[SerializeField] private Text				infoText;
		[SerializeField] private Text				detailText;
		[SerializeField] public  WorshipListItem	itemPrefab;
        [SerializeField] private SortFilterButton sortFilterButton;
		private List<Ornament>	m_ornamentList;

        [SerializeField] private GameObject vacancyPrefab = null;   //!< 要素数の足りない時に配置する空要素
        /// <summary>
        /// Placeholders that pad the pager on SP layouts; unused ones are parked under this view.
        /// </summary>
        private List<UnityEngine.GameObject> vacancys = new List<GameObject>();

		private WorshipListItem m_selectItem;
		private Figurine m_selectFigurine;
		private List<WorshipListItem> m_iconList;
		private Context context;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			var responce = rpc.ObtainResponse();
			
			// The RPC result must be parsed before Initialized, because CreateItem builds from
			// m_ornamentList.
			yield return rpc.CallWait(Palace.GetObjects(true), responce);
			
			OnRpcGetObjects(responce.result);
			
            {
				context = viewLoadEvent.GetContext<Context>();
			}

			Initialized();
			yield break;
		}

		private void OnRpcGetObjects(JsonObject result)
		{
			m_ornamentList = new List<Ornament>();
			var collection = result.collection;
            collection.ForEach(
                (JsonObject dictionary) => {
					Ornament info = new Ornament((JsonDictionary)dictionary);
					m_ornamentList.Add(info);
				}
            );
		}

		private void Initialized()
		{
			// The saved value packs three decimal fields: the ones digit is the order, the next
			// two digits the condition, and thousands and up the filter. For example 2053 gives
			// order 3, condition 5, filter 2; SetSort writes it back in the same layout.
			int value = (int)SingletonComponent<SaveDataService>.Instance.GetValue("SelectFilterSortWorshipFurniture");
			int temp = (int)value % 10;
			int sort = ((int)value / 10) % 100;
            int filter = ((int)value) / 1000;

			closeButton.OnClickAsObservable().Subscribe(_ => {
				OnClickCloseButton();
			});

			setButton.GetButton().OnClickAsObservable().Subscribe(_ => {
				OnClickSetButton();
			});
		
            // Both the sort and the filter callbacks rebuild the list through SetSort.
            sortFilterButton.SetupItem((SortItem.eConditionType)sort, (SortItem.eOrderType)temp, (FilterItem.eFilterType)filter, () => SetSort(), () => SetSort(), SortFilterView.ItemShowConditionType.NotPrice, SortFilterView.ItemShowFilterType.Ornament);


			CreateItem();
			SetSort();


			infoFrame.SetActive(false);
			// Nothing is selected yet, so setting stays disabled until OnClickIcon enables it.
			setButton.GetButton().interactable = false;

			var status = SingletonComponent<UserService>.Instance.status;
			itemNumText.text = status.furnitureCount.ToString() + "/" + status.maxFurnitureCount.ToString();
		}

		//NOTE:配置できる場所を探す処理をここに書くと重いので。コマンド要素を作る時にやる
		private void CreateItem()
		{
			m_iconList = new List<WorshipListItem>();
            vacancys.Clear();

			for(int i = 0; i < m_ornamentList.Count; i++) {
				WorshipListItem item = GameObject.Instantiate(itemPrefab);
				scrollPager.SetChild(item.gameObject);
				item.SetInfo(m_ornamentList[i]);
				item.SetEventClick(OnClickIcon);
				item.SetOnMouseEvent(OnMouseEvent);
				item.SetOffMouseEvent(OffMouseEvent);
				m_iconList.Add(item);
			}

            if (ConfigService.Instance.General.IsSP()) {
                // Creates OnePageShowNum + constraintCount spares, the most SetSort can ever
                // activate.
                for (int i = scrollPager.OnePageShowNum + scrollPager.Content.constraintCount; 0 < i; --i) {
                    GameObject gameObject = GameObject.Instantiate(vacancyPrefab);
                    scrollPager.SetChild(gameObject);
                    vacancys.Add(gameObject);
                }
            }
		}

		private void SetInfoPanel(global::Quavibex.Models.Ornament info)
		{
			itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetFurniturePath(long.Parse(info.iconId)));
			itemImage.SetNativeSize();
			// Object type 2 (carpet in CheckCanSet) is always shown at half size. Other sprites
			// wider or taller than 200 px are scaled by two thirds, so 300×150 shows as 200×100.
			if (info.objectType == 2) {
                itemImage.gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
			} else {
				Transform trans = itemImage.gameObject.transform;
				if (200.0f < trans.GetComponent<RectTransform>().sizeDelta.x || 200.0f < trans.GetComponent<RectTransform>().sizeDelta.y) {
					itemImage.gameObject.transform.localScale =  new Vector3(0.6666667f, 0.6666667f, 1.0f);
				} else {
					itemImage.gameObject.transform.localScale = Vector3.one;
				}
			}
			nameText.text = info.itemName;
			infoText.text = info.description;
			detailText.text = info.quantity.ToString();

		}

		/// <summary>
		/// Tries both orientations (width×depth, then depth×width) at every anchor cell of the
		/// 12×14 grid and stops at the first fit. The footprint spans cells (i-l, j-m) for l below
		/// width and m below depth. A 2×3 item anchored at (1,2) covers x 0–1 and y 0–2, and
		/// anchors too close to 0 are rejected.
		/// </summary>
		private void CheckCanSet()
		{
			bool	canSet = false;
			
			List<GridSet>	gridSetList = new List<GridSet>();
			GridSet gridSet = new GridSet();
			gridSet.width = m_selectItem.GetInfo().gridWidth;
			gridSet.depth = m_selectItem.GetInfo().gridDepth;
			gridSetList.Add(gridSet);
			GridSet gridSet2 = new GridSet();
			gridSet2.width = m_selectItem.GetInfo().gridDepth;
			gridSet2.depth = m_selectItem.GetInfo().gridWidth;
			gridSetList.Add(gridSet2);


			for (int k = 0; k < gridSetList.Count; k++) {
				if (canSet == true) {
					break;
				}
				for (int i = 0; i < 12; i++) {
					if (canSet == true) {
						break;
					}
					for (int j = 0; j < 14; j++) {
						bool isSet = true;
						for (int l = gridSetList[k].width - 1; 0 <= l; l--) {
							if (i - l < 0) {
								isSet = false;
								break;
							}
							for (int m = gridSetList[k].depth - 1; 0 <= m; m--) {
								if (j - m < 0) {
									isSet = false;
									break;
								}

								int state = context.grids[i - l][j - m].GetState();
								// Carpets (type 2) accept cells in state 0 or 2; wall items (type
								// 1) accept state 0 or 1.
								if (m_selectItem.GetInfo().objectType == 2) {
									//carpet
									if (state != 0 ) {
										if (state != 2) {
											isSet = false;
											break;
										}
									}
								} else if (m_selectItem.GetInfo().objectType == 1) {
									//wall
									if (state != 0) {
										if (state != 1) {
											isSet = false;
											break;
										}
									}
								}
							} 
						}
						
						if (isSet) {
							canSet = true;
							break;
						}
					}	
				}
			}	

			//確認
			setButton.GetButton().interactable = canSet;
			// When nothing fits, the tooltip gives lack of free space as the reason.
			if (canSet == false) {
				setButton.SetGramophone(false);
			}
		}

        private void SetSort()
		{
			// Filters, then sorts, the master list and re-adds the existing item objects in that
			// order, matched by itemId; no items are recreated.
			List<Ornament> ornamentList = FilterItem.PalaceGetFilterList(m_ornamentList, sortFilterButton.ItemFilterType);
			ornamentList = SortItem.PalaceGetSortList(ornamentList, sortFilterButton.ItemConditionType, sortFilterButton.ItemOrderType);
			scrollPager.RemoveChildAll();
			foreach (Ornament info in ornamentList) {
				scrollPager.SetChild(m_iconList.First(i => i.GetInfo().itemId == info.itemId).gameObject);
			}
            if (ConfigService.Instance.General.IsSP()) {
                // With h = constraintCount: above one page plus h children, end is the number
                // needed to round the count up to a multiple of h; otherwise the count is filled
                // up to page + h. Example with h=4 and a 12-item page: 18 children need 2 blanks,
                // 5 children need 11.
                int h = scrollPager.Content.constraintCount;
                int end = scrollPager.OnePageShowNum + h;
                int count = scrollPager.Content.transform.childCount;
                if (end < count) {
                    end = (h - (count % h)) % h;
                } else {
                    end -= count;
                }
                for (int i = 0; i < end; ++i) {
                    vacancys[i].SetActive(true);
                    scrollPager.SetChild(vacancys[i]);
                }
                // Unused placeholders are hidden and moved under this view so the pager does not
                // lay them out.
                for (int i = end; i < vacancys.Count; ++i) {
                    vacancys[i].SetActive(false);
                    vacancys[i].transform.SetParent(this.transform);
                }
            }
            scrollPager.SetForcePageOne();

			//save
			int value = (int)(sortFilterButton.ItemOrderType) + (int)(sortFilterButton.ItemConditionType) * 10 + (int)(sortFilterButton.ItemFilterType) * 1000;
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectFilterSortWorshipFurniture", value);
			SingletonComponent<SaveDataService>.Instance.Save();
		}



		private void OnClickIcon(WorshipListItem icon) 
		{
			// Clicking the selected item again (same figurineId) deselects it and disables
			// setting.
			if (m_selectItem != null) {
				m_selectItem.SetSelectFrame(false);
                if (m_selectItem.GetInfo().figurineId == icon.GetInfo().figurineId) {
					//同じやつ

					m_selectItem = null;
					m_selectFigurine = null;

					setButton.GetButton().interactable = false;
					return;
				}
			}

			m_selectItem = icon;
			m_selectItem.SetSelectFrame(true);

			m_selectFigurine = new Figurine();
            m_selectFigurine.figurineId = m_selectItem.GetInfo().figurineId;
            m_selectFigurine.iconId = m_selectItem.GetInfo().iconId;
            m_selectFigurine.figurineName = m_selectItem.GetInfo().itemName;
            m_selectFigurine.description = m_selectItem.GetInfo().description;
            m_selectFigurine.gridWidth = m_selectItem.GetInfo().gridWidth;
            m_selectFigurine.gridDepth = m_selectItem.GetInfo().gridDepth;
            m_selectFigurine.gridHeight = m_selectItem.GetInfo().gridHeight;
            m_selectFigurine.passing = m_selectItem.GetInfo().passing;
            m_selectFigurine.animationFlg = m_selectItem.GetInfo().animationFlg;
            m_selectFigurine.type = m_selectItem.GetInfo().type;
            m_selectFigurine.heightPixel = m_selectItem.GetInfo().heightPixel;
            // Grid -1,-1 and reversed 0 are set because the new figurine has no cell or mirroring
            // yet.
            m_selectFigurine.gridX = -1;
            m_selectFigurine.gridY = -1;
            m_selectFigurine.reversed = 0;

			// Items with setImpossibleFlg == 1 are refused without searching the grid, and the
			// gramophone message is given as the reason.
			if (m_selectItem.GetInfo().setImpossibleFlg == 1) {
				setButton.GetButton().interactable = false; 
				setButton.SetGramophone(true);
		
			} else {
				CheckCanSet();
			}
		}

		private void OnMouseEvent(WorshipListItem icon) 
		{
			infoFrame.SetActive(true);
			SetInfoPanel(icon.GetInfo());
			setButton.SetSelect(true);
		}

		/// <summary>
		/// With nothing selected, the panel and tooltip are turned off; otherwise the panel goes
		/// back to showing the selected item.
		/// </summary>
		private void OffMouseEvent() 
		{
			if (m_selectItem == null) {
				infoFrame.SetActive(false);
				setButton.SetSelect(false);
				return;
			}
			SetInfoPanel(m_selectItem.GetInfo());
		}

		private void OnClickCloseButton() 
		{
			RemoveSelf();
		}

		/// <summary>
		/// The set button is interactable only while an item is selected, so m_selectItem is
		/// expected to be non-null here.
		/// </summary>
		private void OnClickSetButton() 
		{
			if (context == null) {
				return ;
			}

			if (context.onCloseEvent == null) {
				return ;
			}
			
			context.onCloseEvent(m_selectFigurine, m_selectItem.GetInfo().objectType, m_selectItem.GetInfo().itemId);
			RemoveSelf();
		}
	}
}
