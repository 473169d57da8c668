/*
 * Shows the smithy's recipes as a grid of product buttons inside a ScrollPager, filtered in two
 * steps. An equipment tab chooses one recipe list from FacilitySmithy, then a job tab keeps the
 * recipes whose jobId equals that job's id or is "0". Each rebuild runs SetJobFilter, then
 * SetList, which recreates the buttons and pads the grid with empty icons. Setup and tab clicks
 * then run SetDefaultSelect, which selects the first product and raises onClickProductEvent, or
 * raises onNonProductEvent when the list is empty. productIndex holds the selected button's
 * position, or -1 for none.
 */
using Quavibex.Models;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{

    public class SmithyListField:MonoBehaviour {
        /// <summary>
        /// SetJobFilter compares the job ids below with Recipe.jobId. Awake places them in
        /// jobIdList in the same order as jobFilterList, so job tab i matches the (i+1)th id.
        /// </summary>
        public static class Constants{
            public const string     IdAll       = "0";
            public const string     IdJob1      = "101";
            public const string     IdJob2      = "102";
            public const string     IdJob3      = "103";
            public const string     IdJob4      = "104";
            public const string     IdJob5      = "105";
            public const string     IdJob6      = "106";
            public const string     IdJob7      = "107";
            public const string     IdJob8      = "108";
            public const int        PageMaxButtonCount      = 30;
            public const int        PageHeight              = 290;
        }
        [SerializeField] private SmithyJobFilterButton          swordFilterButton;
        [SerializeField] private SmithyJobFilterButton          demonFilterButton;
        [SerializeField] private SmithyJobFilterButton          samuraiFilterButton;
        [SerializeField] private SmithyJobFilterButton          angelFilterButton;
        [SerializeField] private SmithyJobFilterButton          bardFilterButton;
        [SerializeField] private SmithyJobFilterButton          priestessFilterButton;
        [SerializeField] private SmithyJobFilterButton          starFilterButton;
        [SerializeField] private SmithyJobFilterButton          ninjaFilterButton;
        [SerializeField] private SmithyEquipmentFilterButton    weaponFilterButton;
        [SerializeField] private SmithyEquipmentFilterButton    protectorFilterButton;
        [SerializeField] private SmithyEquipmentFilterButton    accessoryFilterButton;
        [SerializeField] private ScrollPager                    scrollPager;
        [SerializeField] private SmithyProductButton            buttonPrefab;
        [SerializeField] private GameObject                        emptyIconPrefab;
        /// <summary>
        /// Parallel to jobFilterList: the index of a job tab selects its id here.
        /// </summary>
        private string[]                                        jobIdList; 

        /// <summary>
        /// Built in the same order as viewProducts, so one index addresses both a button and its
        /// recipe.
        /// </summary>
        private List<SmithyProductButton>                       productDataList;
        /// <summary>
        /// The full recipe list of the selected equipment tab, before the job filter.
        /// </summary>
        private List<Recipe>                                    equipmentProducts;
        private List<Recipe>                                    jobProducts;
        private List<Recipe>                                    userProducts;
        /// <summary>
        /// After SetJobFilter this is the same list object as jobProducts.
        /// </summary>
        private List<Recipe>                                    viewProducts;
        private FacilitySmithy                                  facilitySmithy;
        private SmithyEquipmentFilterButton[]                   equipmentFilterList;
        private SmithyJobFilterButton[]                         jobFilterList;
        private SmithyEquipmentFilterButton                     selectEquipmentFilter;
        private SmithyJobFilterButton                           selectJobFilter;
        /// <summary>
        /// -1 means no product is selected. Other values are positions in productDataList.
        /// </summary>
        protected int                                           productIndex            = -1;

        
        /// <summary>
        /// OnEquipmentSortClick finds the clicked tab by the index it reports. The order here
        /// (weapon, protector, accessory) must therefore match the indexes 0, 1 and 2 given in
        /// Setup.
        /// </summary>
        void Awake()
        {
            this.jobIdList = new string[]{
                Constants.IdJob1,
                Constants.IdJob2,
                Constants.IdJob3,
                Constants.IdJob4,
                Constants.IdJob5,
                Constants.IdJob6,
                Constants.IdJob7,
                Constants.IdJob8,
            };
            this.equipmentFilterList = new SmithyEquipmentFilterButton[]{
                this.weaponFilterButton,
                this.protectorFilterButton,
                this.accessoryFilterButton,
            };
            foreach(SmithyEquipmentFilterButton button in this.equipmentFilterList){
                button.onClickFilterEvent += OnEquipmentSortClick;
                
            }

            this.jobFilterList = new SmithyJobFilterButton[]{
                this.swordFilterButton,
                this.demonFilterButton,
                this.samuraiFilterButton,
                this.angelFilterButton,
                this.bardFilterButton,
                this.priestessFilterButton,
                this.starFilterButton,
                this.ninjaFilterButton,
            };
            foreach(SmithyJobFilterButton button in this.jobFilterList){
                button.onClickFilterEvent += OnJobSortClick;
                
            }
        }
        /// <summary>
        /// SetDefaultSelect and onProductClick call this event without a null check, so a handler
        /// must be attached before Setup runs.
        /// </summary>
        public event Action<Recipe,int>                         onClickProductEvent;


        /// <summary>
        /// Called without a null check when a rebuild leaves no products, so a handler must be
        /// attached before Setup runs.
        /// </summary>
        public event Action	        							onNonProductEvent;

        /// <summary>
        /// Job tabs receive their array position as their index, and SetJobFilter uses it into
        /// jobIdList. The starting state is the first job tab with the weapon tab.
        /// </summary>
        public void Setup(FacilitySmithy facilitySmithy)
        {
            this.facilitySmithy        = facilitySmithy;
            
            weaponFilterButton.Setup(0,0);
            weaponFilterButton.SetData(this.facilitySmithy.weaponRecipes);

            protectorFilterButton.Setup(1,1);
            protectorFilterButton.SetData(this.facilitySmithy.protectorRecipes);

            accessoryFilterButton.Setup(2,2);
            accessoryFilterButton.SetData(this.facilitySmithy.accessoryRecipes);

            for(int i = 0 ; this.jobFilterList.Length > i ;i++){
                jobFilterList[i].Setup(i);
            }
            swordFilterButton.SetSelectFilter();
            weaponFilterButton.SetSelectFilter();
            selectJobFilter = swordFilterButton;
            selectJobFilter.SetSelectFilter();
            selectEquipmentFilter = weaponFilterButton;
            selectEquipmentFilter.SetSelectFilter();
            // If the tab's data is not a List<Recipe>, the as cast gives null.
            equipmentProducts = selectEquipmentFilter.GetDatas() as List<Recipe>;
            SetJobFilter();
            SetList();
            SetDefaultSelect();
        }

        /// <summary>
        /// Reloads the recipe lists but keeps the chosen tabs and, when still in range, the
        /// selected position. Unlike Setup it raises no product event. For example, productIndex 4
        /// with only 3 products after the refresh is reset to -1, with nothing highlighted.
        /// </summary>
        public void UpdateField(FacilitySmithy facilitySmithy){
            this.facilitySmithy        = facilitySmithy;

            weaponFilterButton.SetData(this.facilitySmithy.weaponRecipes);
            protectorFilterButton.SetData(this.facilitySmithy.protectorRecipes);
            accessoryFilterButton.SetData(this.facilitySmithy.accessoryRecipes);

            equipmentProducts = selectEquipmentFilter.GetDatas() as List<Recipe>;
            SetJobFilter();
            SetList();
            if(productIndex > -1 && productDataList.Count > productIndex){
                productDataList[productIndex].SetSelectProduct();
            }else{
                productIndex        = -1;
            }
        }

        /// <summary>
        /// data表示
        /// </summary>
        private void SetList()
        {
            // viewProducts stays null until SetJobFilter has run once. Until then, nothing is
            // built.
            if(viewProducts == null){
                return;
            }
            // The pager goes back to page one before the old children are destroyed and new ones
            // added.
            scrollPager.SetForcePageOne();
            DestroyButton();
            productDataList = new List<SmithyProductButton>();
            for(int i = 0 , size = viewProducts.Count ; i < size ; i++){
                SmithyProductButton button      = Instantiate(this.buttonPrefab);
                scrollPager.SetChild(button.gameObject);
                button.Setup(viewProducts[i]);
                button.SetIndex(i);
                // Every button reports its clicks to onProductClick, which moves the selection.
                button.onClickProductEvent += onProductClick;
                productDataList.Add(button);
            }
            SetNeedEmptyIcons();
        }


        /// <summary>
        /// bottomLineItemNum counts rows as items / constraintCount + 1. For example,
        /// constraintCount 6 with 10 items gives 2 rows, which is within 6, so the grid is padded
        /// up to 6×6 cells. When the rows exceed constraintCount, only the last row is filled if
        /// IsSP is true. Otherwise the rows of all pages before the last are subtracted first,
        /// counting constraintCount rows per page.
        /// </summary>
        private void SetNeedEmptyIcons(){
            int bottomLineItemNum   = productDataList.Count/scrollPager.Content.constraintCount + 1;
            if(bottomLineItemNum        <= scrollPager.Content.constraintCount){
            AddEmptyIconForPage(productDataList.Count,bottomLineItemNum);
            }else if(ConfigService.Instance.General.IsSP()){
            AddEmptyIconForLine(productDataList.Count);
                
            }else{
                //The max is 30 items (five raw of each page). so basically no need to solve two page to cover it.
                bottomLineItemNum               -= (scrollPager.GetMaxPageNum() - 1) * scrollPager.Content.constraintCount;
                AddEmptyIconForPage(productDataList.Count,bottomLineItemNum);
            }
        }

    
        /// <summary>
        /// Fills the last row only. For example, constraintCount 6 with 10 items leaves 4 in the
        /// last row, so 2 empty icons are added; with 12 items none are added.
        /// </summary>
        private void AddEmptyIconForLine(int currentItemNum){
            int mod     = currentItemNum % scrollPager.Content.constraintCount;
            if(mod          == 0){
                return;

            }
            int needEmptyNum    = scrollPager.Content.constraintCount - mod;
            for(int i = 0,length = needEmptyNum; i < length; i++){
                CreateEmptyIcon();
            }
        }

        /// <summary>
        /// Adds empty rows for the rest of the page, then fills the partial row. For example,
        /// constraintCount 6, 10 items and lineNum 2 give 4 rows × 6 = 24 icons, plus 6 − 4 = 2, so
        /// 26 are added and the grid reaches 36 cells. With 12 items, lineNum is 3, giving 18 + 6 =
        /// 24 icons and again 36 cells.
        /// </summary>
        private void AddEmptyIconForPage(int currentItemNum,int lineNum){
            int raw     = scrollPager.Content.constraintCount - lineNum;
            int needEmpty       = raw * scrollPager.Content.constraintCount;
            needEmpty     += scrollPager.Content.constraintCount - currentItemNum % scrollPager.Content.constraintCount;
            for(int i = 0,length = needEmpty; i < length; i++){
                CreateEmptyIcon();
            }

        }

        private void CreateEmptyIcon(){
            GameObject emptyIcon    = Instantiate(this.emptyIconPrefab);
            this.scrollPager.SetChild(emptyIcon);
            // Scale is reset after the icon is parented into the pager.
            emptyIcon.transform.localScale = Vector3.one;
        }


        /// <summary>
        /// Clears only the index. The highlight on the button is left as it is.
        /// </summary>
        public void resetSelectProduct()
        {
            productIndex         = -1;
        }

        /// <summary>
        /// productIndex must lie within productDataList. The null check covers only an empty or
        /// destroyed entry at that position.
        /// </summary>
        public Recipe GetCommand(int productIndex)
        {
            Recipe command  = null;
            if(this.productDataList[productIndex] != null){
                command = this.productDataList[productIndex].GetProduct();
            }
            return command;
        }

        /// <summary>
        /// 生産物決める
        /// </summary>
        public void SetSelectProduct(int productIndex)
        {
            // The index must be in range. The stored productIndex changes only when the button
            // exists.
            if(this.productDataList[productIndex] == null){
                return;
            }
            this.productDataList[productIndex].SetSelectProduct();
            this.productIndex         = productIndex;
        }

        /// <summary>
        /// productIndex becomes -1 whichever index was passed in.
        /// </summary>
        public void SetUnSelectProduct(int commandIndex)
        {
            if(this.productDataList[commandIndex] == null){
                return;
            }
            this.productDataList[commandIndex].SetUnselectProduct();
            this.productIndex         = -1;
        }

        public int GetSelectProductIndex()
        {
            return productIndex;
        }

        /// <summary>
        /// 選んいるRecipe
        /// </summary>
        public Recipe GetSelectProduct()
        {
            // Reads from viewProducts, not from the buttons. With no selection it falls back to
            // the first recipe, so it returns null only when viewProducts is empty. For example,
            // productIndex -1 with 5 recipes gives viewProducts[0].
            int index       = 0;
            Recipe product  = null;
            if(productIndex > -1){
                index       = productIndex;
            }
            if(viewProducts.Count > index){
                product     = viewProducts[index];
            }
            return product;
        }

        /// <summary>
        /// 子供削除
        /// </summary>
        protected void DestroyButton()
        {
            scrollPager.AllChildDestroy();
        }

        /// <summary>
        /// ジョブフィルターをする
        /// </summary>
        private void SetJobFilter()
        {
            // Setup gives the job tabs indexes 0 to 7, so this guard only stops negative values.
            int jobButtonIndex      = selectJobFilter.GetIndex();
            if(jobButtonIndex < 0){
                return;
            }
            List<Recipe> filterProducts    = new List<Recipe>();
            equipmentProducts.ForEach(i => {
                // For example, job tab 2 reads jobIdList[2], which is "103", and keeps the recipes
                // whose jobId is "103" or "0".
                if( jobIdList[jobButtonIndex] == i.jobId || i.jobId == "0"){
            	    filterProducts.Add(i);
                }
            });
            jobProducts               = filterProducts;
            viewProducts              = jobProducts;
        }

        private void SetDefaultSelect()
        {
            // The default selection is always the first button, whatever was selected before.
            productIndex        = 0;
            if(productDataList.Count > productIndex){
                productDataList[productIndex].SetSelectProduct();
                Recipe product  = productDataList[productIndex].GetProduct();
                onClickProductEvent(product,productIndex);
            }else{
                
                onNonProductEvent();
            }
        }
        #region Event
        /// <summary>
        /// 職業フィルタークリック
        /// </summary>
        private void OnJobSortClick(SmithyJobFilterButton filter)
        {
            // The clicked tab has already disabled itself, so here only the tab chosen before is
            // re-enabled. A disabled tab cannot be clicked twice in a row.
            selectJobFilter.SetUnselectFilter();
            selectJobFilter                       = filter;
            SetJobFilter();
            SetList();
            SetDefaultSelect();
        }
        /// <summary>
        /// 装備フィルタークリック
        /// </summary>
        private void OnEquipmentSortClick(int index)
        {
            
            // index is the value the tab received in Setup and matches its position in
            // equipmentFilterList.
            selectEquipmentFilter.SetUnselectFilter();
            selectEquipmentFilter               = equipmentFilterList[index];
            equipmentProducts                   = selectEquipmentFilter.GetDatas() as List<Recipe>;
            SetJobFilter();
            SetList();
            SetDefaultSelect();
        }
        /// <summary>
        /// プロダクトクリック
        /// </summary>
        private void onProductClick(Recipe product,int index,bool selectFlag)
        {
            // A true flag from the button makes the click do nothing.
            if(selectFlag){
                return;
            }
            // The old button is deselected before the new one, so at most one button stays
            // highlighted.
            if(productIndex > -1){
                productDataList[productIndex].SetUnselectProduct();
            }
            productDataList[index].SetSelectProduct();
            
            productIndex        = index;
            onClickProductEvent(product,index);
        }
        #endregion Event
    }
}
