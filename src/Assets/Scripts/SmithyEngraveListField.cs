/*
 * Shows one equipment category (weapon, protector or accessory) as a paged grid of buttons
 * filtered by job, and reports which piece is selected. Each category's data is fetched on demand
 * through CallRequest and cached both in equipmentDataList and on its filter button; switching
 * category reuses the cache when the button holds data. SetJobFilter narrows the cached list into
 * viewEquipments, SetList rebuilds the buttons and pads the grid with empty icons, and
 * SetDefaultSelect selects the first button or raises onNonProductEvent. equipmentIndex holds the
 * selected button's position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Quavibex.Models;
using Quavibex.Commands;
using Quavibex;

namespace Quavibex
{
public class SmithyEngraveListField : MonoBehaviour
{
    public static class Constants
    {
        public const int PageMaxButtonCount = 30;
        public const int PageHeight = 290;
    }

    [SerializeField] private SmithyJobFilterButton swordFilterButton;
    [SerializeField] private SmithyJobFilterButton demonFilterButton;
    [SerializeField] private SmithyJobFilterButton samuraiFilterButton;
    [SerializeField] private SmithyJobFilterButton angelFilterButton;
    [SerializeField] private SmithyJobFilterButton bardFilterButton;
    [SerializeField] private SmithyJobFilterButton priestessFilterButton;
    [SerializeField] private SmithyJobFilterButton starFilterButton;
    [SerializeField] private SmithyJobFilterButton ninjaFilterButton;

    [SerializeField] private SmithyEquipmentFilterButton weaponFilterButton;
    [SerializeField] private SmithyEquipmentFilterButton protectorFilterButton;
    [SerializeField] private SmithyEquipmentFilterButton accessoryFilterButton;

    [SerializeField] private ScrollPager scrollPager;
    [SerializeField] private SmithyEquipmentButton buttonPrefab;
    [SerializeField] private GameObject emptyIconPrefab;

    /// <summary>
    /// Eight job ids in the same order as jobFilterList, so a job button's index picks its id.
    /// </summary>
    private string[] jobIdList;

    private List<SmithyEquipmentButton> equipmentButtonList;
    private List<Equipments> jobEquipments;
    private List<Equipments> userEquipments;
    private List<Equipments> viewEquipments;

    private SmithyEquipmentFilterButton[] equipmentFilterList;
    /// <summary>
    /// One slot per category in equipmentFilterList order, null until that category's response
    /// arrives, and read through upIndex.
    /// </summary>
    List<List<Equipments>> equipmentDataList;

    private SmithyJobFilterButton[] jobFilterList;

    private SmithyEquipmentFilterButton selectEquipmentFilter;
    private SmithyJobFilterButton selectJobFilter;

    /// <summary>
    /// -1 means no button is selected; the methods that touch the selected button check for it.
    /// </summary>
    private int equipmentIndex = -1;
    /// <summary>
    /// Position of the current category in equipmentFilterList and equipmentDataList, from 0 to 2.
    /// </summary>
    private int upIndex;

    public event Action<Equipments, int> onClickEquipmentEvent;
    public event Action onNonProductEvent;

    private void Awake()
    {
        upIndex = 0;
        equipmentDataList = new List<List<Equipments>>();
        // All three slots must exist before any response arrives, because AnalysisJson assigns by
        // index instead of adding.
        for (int i = 0; i < 3; i++)
        {
            equipmentDataList.Add(null);
        }
        jobIdList = new string[] {"101", "102", "103", "104", "105", "106", "107", "108"};

        equipmentFilterList = new SmithyEquipmentFilterButton[]
        {
            weaponFilterButton, protectorFilterButton, accessoryFilterButton
        };

        // コールバック登録
        foreach (var filterButton in equipmentFilterList)
        {
            filterButton.onClickFilterEvent += OnEquipmentSortClick;
        }

        jobFilterList = new SmithyJobFilterButton[]
        {
            swordFilterButton,
            demonFilterButton,
            samuraiFilterButton,
            angelFilterButton,
            bardFilterButton,
            priestessFilterButton,
            starFilterButton,
            ninjaFilterButton,
        };

        // コールバック登録
        foreach (var filterButton in jobFilterList)
        {
            filterButton.onClickFilterEvent += OnJobSortClick;
        }
    }

    public IEnumerator Setup(FacilitySmithy facilitySmithy)
    {
        // Positions 0 to 2 follow the order of equipmentFilterList, which upIndex indexes.
        weaponFilterButton.Setup(0, 0);
        protectorFilterButton.Setup(1, 1);
        accessoryFilterButton.Setup(2, 2);

        for (int i = 0; i < jobFilterList.Length; i++)
        {
            jobFilterList[i].Setup(i);
        }

        // Highlighting only changes the buttons; selectJobFilter must also be set, because
        // SetJobFilter reads it when the response arrives.
        weaponFilterButton.SetSelectFilter();
        swordFilterButton.SetSelectFilter();
        selectJobFilter = swordFilterButton;

        // Setup finishes only after the current category's data has arrived and the list has been
        // drawn.
        yield return StartCoroutine(CallRequest(eRequestType.GetEquipmets));
    }

    private void SetField()
    {
        SetJobFilter();
        SetList();
        
        // SetList has already selected the first button. These lines and SetDefaultSelect select
        // it again, and SetDefaultSelect also raises onNonProductEvent when the list is empty.
        equipmentIndex = 0;
        if (equipmentButtonList.Count > equipmentIndex)
        {
            equipmentButtonList[equipmentIndex].SetSelectEquipment();
        }

        SetDefaultSelect();
    }

    enum eRequestType
    {
        GetEquipmets,
    }

    private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
    {
        RpcService rpc = RpcService.Instance;
        RpcService.Response response = rpc.ObtainResponse();
        // The category is captured before waiting, so a response that arrives after the player has
        // switched category is still stored in the slot it was requested for.
        int requestIndex = upIndex;

        switch (type)
        {
            case eRequestType.GetEquipmets:
                int equipmentType = equipmentFilterList[upIndex].GetFilterType();
                yield return rpc.CallWait(EquipmentBox.GetEquipmentsAtPart(equipmentType, true, false), response);
                break;
        }

        if (response.result != null)
        {
            AnalysisJson(response.result, type, requestIndex);
        }
    }

    private void AnalysisJson(JsonObject jsonObj, eRequestType type, int requestIndex)
    {
        switch (type)
        {
            case eRequestType.GetEquipmets:

                JsonCollection equipmentsCollection = jsonObj.collection;
                List<Equipments> creatEquipmen = new List<Equipments>();

                // A missing collection yields an empty list, which is still stored in both caches.
                if (equipmentsCollection != null)
                {
                    equipmentsCollection.ForEach(i =>
                    {
                        Equipments equipment = new Equipments(i.dictionary);
                        creatEquipmen.Add(equipment);
                    });
                }

                equipmentDataList[requestIndex] = creatEquipmen;

                // The filter button receives the same list object; OnEquipmentSortClick asks it
                // for data to decide whether a fetch is needed.
                equipmentFilterList[requestIndex].SetData(creatEquipmen);
                // Only the category still on screen is redrawn; a late response for another
                // category just fills its cache.
                if (requestIndex == upIndex)
                {
                    SetField();
                }

                break;
        }
    }

    #region ボタン生成・破棄メソッド

    private void SetList()
    {
        // viewEquipments is null only before SetJobFilter has first assigned it; in that case the
        // existing buttons are left in place.
        if (viewEquipments == null)
        {
            return;
        }

        // ページのリセット
        scrollPager.SetForcePageOne();
        DestroyButton();
        equipmentButtonList = new List<SmithyEquipmentButton>();
        for (int i = 0; i < viewEquipments.Count; i++)
        {
            // The pager is activated only when there is at least one equipment to show.
            scrollPager.gameObject.SetActive(true);
            SmithyEquipmentButton button = Instantiate(buttonPrefab);
            scrollPager.SetChild(button.gameObject);

            // A piece whose rune count has reached its slot count is shown locked, for example 3
            // runes in 3 slots.
            bool isLock = viewEquipments[i].runeList.Count >= viewEquipments[i].slotCount ? true : false;

            button.Setup(viewEquipments[i], i, isLock);
            button.onClickEvent += onEquipmentClick;
            equipmentButtonList.Add(button);
        }

        // Raising onClickEquipmentEvent here lets the operation panel follow the first piece
        // whenever the list is rebuilt, including after filter changes.
        if (equipmentButtonList.Count > 0)
        {
            equipmentButtonList[0].SetSelectEquipment();
            equipmentIndex = 0;
            if (onClickEquipmentEvent != null)
            {
                onClickEquipmentEvent(viewEquipments[0], 0);
            }
        }

        SetNeedEmptyIcons();
    }

    private void SetNeedEmptyIcons()
    {
        // pages is the number of rows the buttons fill plus one, at constraintCount buttons per
        // row; for example, 12 buttons at 5 per row give 12 / 5 + 1 = 3.
        int pages = equipmentButtonList.Count / scrollPager.Content.constraintCount + 1;
        // A page is treated as constraintCount rows. When everything fits on one page, that page
        // is padded to a full square; otherwise only the last row, or the last page, is padded.
        if (pages <= scrollPager.Content.constraintCount)
        {
            AddEmptyIconForPage(equipmentButtonList.Count, pages);
        }
        else if (ConfigService.Instance.General.IsSP())
        {
            AddEmptyIconForLine(equipmentButtonList.Count);
        }
        else
        {
            // This leaves the row count of the last page; for example, 30 buttons at 5 per row
            // give 7, and if GetMaxPageNum returns 2 that becomes 7 - 5 = 2.
            pages -=
                (scrollPager.GetMaxPageNum() - 1)*scrollPager.Content.constraintCount;
            AddEmptyIconForPage(equipmentButtonList.Count, pages);
        }
    }

    /// <summary>
    /// 空のアイコンを追加（ベタ表示）
    /// </summary>
    private void AddEmptyIconForLine(int currentItemNum)
    {
        // アイテムの数が一列の表示数で割り切れるかどうか
        int mod = currentItemNum % scrollPager.Content.constraintCount;
        // 割り切れる場合は何もしない
        if (mod == 0)
        {
            return;
        }

        // 割り切れない場合は不足分を空のアイコンで埋める
        int loopNum = scrollPager.Content.constraintCount - mod;
        // For example, 12 items at 5 per row leave mod 2, so 3 empty icons complete the row.
        for (int i = 0; i < loopNum; i++)
        {
            CreateEmptyIcon();
        }
    }

    /// <summary>
    /// 空のアイコンを追加（ページ表示）
    /// </summary>
    private void AddEmptyIconForPage(int currentItemNum, int lineNum)
    {
        // For example, 12 items, 5 per row and lineNum 3: the 2 empty rows give 10 icons, plus 5 -
        // 12 % 5 = 3, so 13 icons fill the grid to 25. With 10 items lineNum is also 3 and the
        // remainder term adds a full row, so 10 + 15 = 25; with 0 items, 25 empty icons are made.
        int notProvidedLineNum = scrollPager.Content.constraintCount -
                                 lineNum;

        // アイテムが存在しない一列のアイコンの数
        int remainingNum = notProvidedLineNum * scrollPager.Content.constraintCount;

        // アイテムの数が一列の表示数で割り切れない余りの分を足す
        remainingNum += scrollPager.Content.constraintCount - (
                            currentItemNum % scrollPager.Content.constraintCount);

        for (int i = 0; i < remainingNum; i++)
        {
            CreateEmptyIcon();
        }
    }

    
    
    private void CreateEmptyIcon()
    {
        GameObject emptyIcon = Instantiate(emptyIconPrefab);
        scrollPager.SetChild(emptyIcon);

        // 縮尺を元に戻す
        emptyIcon.transform.localScale = Vector3.one;
    }

    #endregion ボタン生成・破棄メソッド

    #region インターフェ−ス

    public void resetSelectEquipment()
    {
        // With -1, UpdateSelectEquipment only refreshes the cached category list, and
        // GetSelectEquipment returns null.
        equipmentIndex = -1;
    }

    /// <summary>
    /// viewEquipments is a separate list built by SetJobFilter. The new object has to be written
    /// both there and into the cached category list, or the old data would come back on the next
    /// filter change.
    /// </summary>
    public void UpdateSelectEquipment(Equipments equipment)
    {
        if (equipmentIndex > -1)
        {
            if (equipmentButtonList != null && equipmentButtonList.Count > equipmentIndex)
            {
                equipmentButtonList[equipmentIndex].UpdateEquipmentData(equipment);
            }
            if (viewEquipments != null && viewEquipments.Count > equipmentIndex)
            {
                viewEquipments[equipmentIndex] = equipment;
            }
        }

        // The cached entry is found by equipmentSeqId instead of position, because positions in
        // viewEquipments differ after job filtering.
        if (equipmentDataList.Count > upIndex)
        {
            for (int i = 0; i < equipmentDataList[upIndex].Count; i++)
            {
                if (equipmentDataList[upIndex][i].equipmentSeqId == equipment.equipmentSeqId)
                {
                    equipmentDataList[upIndex][i] = equipment;
                    break;
                }
            }
        }
    }

    public Equipments GetCommand(int equipmentIndex)
    {
        Equipments value = null;
        // Returns null when the index is past the last button.
        if (equipmentButtonList.Count > equipmentIndex)
        {
            value = equipmentButtonList[equipmentIndex].GetEquipmentData();
        }
        return value;
    }

    /// <summary>
    /// 選択中状態に設定
    /// </summary>
    public void SetSelectProduct(int equipmentIndex)
    {
        // An index past the end leaves the current selection unchanged.
        if (equipmentButtonList.Count <= equipmentIndex)
        {
            return;
        }
        equipmentButtonList[equipmentIndex].SetSelectEquipment();
        this.equipmentIndex = equipmentIndex;
    }

    /// <summary>
    /// 非選択状態に設定
    /// </summary>
    public void SetUnSelectProduct(int commandIndex)
    {
        if (equipmentButtonList[commandIndex] == null)
        {
            return;
        }
        equipmentButtonList[commandIndex].SetUnselectEquipment();
        // The selection is cleared to -1 whichever button was passed in.
        equipmentIndex = -1;
    }

    public int GetSelectProductIndex()
    {
        return equipmentIndex;
    }

    public Equipments GetSelectEquipment()
    {
        Equipments value = null;
        // Returns null when nothing is selected or the index is beyond the filtered list.
        if (equipmentIndex > -1 && viewEquipments.Count > equipmentIndex)
        {
            value = viewEquipments[equipmentIndex];
        }
        return value;
    }

    #endregion インターフェ−ス

    /// <summary>
    /// ボタン削除
    /// </summary>
    protected void DestroyButton()
    {
        scrollPager.AllChildDestroy();
    }

    private void SetJobFilter()
    {
        // A negative index leaves viewEquipments as it was.
        int jobButtonIndex = selectJobFilter.GetIndex();
        if (jobButtonIndex < 0)
        {
            return;
        }

        List<Equipments> filterEquipments = new List<Equipments>();

        (equipmentDataList[upIndex] ?? new List<Equipments>()).ForEach(i =>
        {
            // Pieces with job_id 0 appear under every job filter. Others must match the id at the
            // button's index; for example, index 2 matches 103.
            if (jobIdList[jobButtonIndex] == i.job_id.ToString() || i.job_id.ToString() == "0")
            {
                filterEquipments.Add(i);
            }
        });

        // jobEquipments and viewEquipments both refer to this new list, which is separate from the
        // cached category list.
        jobEquipments = filterEquipments;
        viewEquipments = jobEquipments;
    }



    private void SetDefaultSelect()
    {
        equipmentIndex = 0;
        if (equipmentButtonList.Count > equipmentIndex)
        {
            equipmentButtonList[equipmentIndex].SetSelectEquipment();
        }
        else
        {
            // Raised without checking for subscribers, so a listener must be attached before the
            // list can come up empty.
            onNonProductEvent();
        }
    }

    /// <summary>
    /// フィルター選択
    /// </summary>
    private void OnJobSortClick(SmithyJobFilterButton filter)
    {
        // The category is unchanged here, so the cached list is filtered again without a request.
        selectJobFilter.SetUnselectFilter();
        selectJobFilter = filter;
        SetJobFilter();
        SetList();
        SetDefaultSelect();
    }

    private void OnEquipmentSortClick(int index)
    {
        equipmentFilterList[upIndex].SetUnselectFilter();
        upIndex = index;

        // If the filter button holds no list, the category has never loaded. The fetch redraws
        // through AnalysisJson when it returns, as long as upIndex still matches.
        List<Equipments> nowEquipment = (equipmentFilterList[upIndex].GetDatas()) as List<Equipments>;
        if(nowEquipment == null)
        {
            StartCoroutine(CallRequest(eRequestType.GetEquipmets));
            return;
        }
        SetJobFilter();
        SetList();
        SetDefaultSelect();
    }

    private void onEquipmentClick(Equipments equipment, int index, bool isSelect)
    {
        // A click reported with isSelect true is ignored, so no event is raised for it.
        if (isSelect)
        {
            return;
        }

        // The previous button is unselected only if a selection is recorded.
        if (equipmentIndex > -1)
        {
            equipmentButtonList[equipmentIndex].SetUnselectEquipment();
        }

        equipmentButtonList[index].SetSelectEquipment();
        equipmentIndex = index;
        if (onClickEquipmentEvent != null)
        {
            onClickEquipmentEvent(equipment, index);
        }
    }
}
}
