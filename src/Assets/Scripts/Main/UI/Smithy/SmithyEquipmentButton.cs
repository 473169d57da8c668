/*
 * A tile that shows one equipment item and turns pointer input into a click event. Setup, and
 * later UpdateEquipmentData, load the icon sprite from the path ImageHelper builds for the item's
 * iconId. Setup also shows or hides the equipped marker and adds a level badge when the level is
 * above zero. Three flags decide whether a release counts as a click: isOnButton records a press
 * that began on this tile, isOverButton tracks hover, and isClickButton marks the tile as
 * selected. Only SetSelectEquipment and SetUnselectEquipment change the selection, and a release
 * raises onClickEvent only when all three flags allow it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using Quavibex.Models;

namespace Quavibex
{
    public class SmithyEquipmentButton : MonoBehaviour ,IPointerDownHandler,IPointerUpHandler,IPointerEnterHandler,IPointerExitHandler
    {
        //----------------------- UI ------------------------------
        [SerializeField] private Button                     	iconButton;
        [SerializeField] private GameObject                     equipmentLevelObject;
        [SerializeField] private EquipmentLevelIcon             equipmentLevelPrefab;
        [SerializeField] private Image                          iconImage;
        [SerializeField] private Image                          stateImage;
        [SerializeField] private Image                          soubiImage;
        [SerializeField] private GameObject                     mouseOver;
        [SerializeField] private Sprite                         selectSprite;
        [SerializeField] private Sprite                         soubiSprite;
        [SerializeField] private GameObject                     attributeObject;
        [SerializeField] private AttributeIcon                  attributePrefab;
        private AttributeIcon                                   attributeIcon;
        /// <summary>
        /// True while this tile is the selected one. While it is set, press and release do nothing,
        /// and enter and exit only toggle the hover marker.
        /// </summary>
        private bool isClickButton;
        /// <summary>
        /// Set on enter and cleared on exit or by SetUnselectEquipment. A release counts only while
        /// this is true.
        /// </summary>
        private bool isOverButton;
        /// <summary>
        /// Set by a press on this tile and cleared by the next release. A release with no matching
        /// press here is ignored.
        /// </summary>
        private bool isOnButton;
        private long[]                                          attributeList;
        /// <summary>
        /// Raised with the item, the index given to Setup and isClickButton. That flag is always
        /// false when the event fires, because OnPointerUp returns earlier when it is true.
        /// </summary>
        public event Action<Equipments, int,bool>                  onClickEvent;
        private bool                                            isEquipment;
        //----------------------- Data ------------------------------
        private Equipments equipment;
        private int index;
                
        /// <summary>
        /// Only two flags are reset here; isOverButton starts at the bool default, false.
        /// </summary>
        private void Awake()
        {
            isClickButton = false;
            isOnButton    = false;
        }

        /// <summary>
        /// Each call with a level above zero creates one more badge under equipmentLevelObject, and
        /// nothing in this class removes earlier badges.
        /// </summary>
        public void Setup(Equipments equipment, int index,bool isEquipment = false)
        {
            this.equipment  = equipment;
            this.index      = index;
            this.isEquipment = isEquipment;
            iconImage.gameObject.SetActive(true);
            iconImage.sprite    = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(this.equipment.iconId),BundleCacheLevel.MIN);
            // A tile that has just been set up shows no highlight, whatever its selection flag
            // says.
            stateImage.gameObject.SetActive(false);
            if (this.isEquipment) {
                soubiImage.gameObject.SetActive(true);
            }
            else{
                soubiImage.gameObject.SetActive(false);
            }
            SetAttribute();
            // For example, level 3 creates one badge and passes it the text "3".
            if( this.equipment.equipmentLevel > 0){
                EquipmentLevelIcon levelIcon = Instantiate(equipmentLevelPrefab);
                levelIcon.transform.SetParent(equipmentLevelObject.transform,false);
                levelIcon.ChangeTexture(this.equipment.equipmentLevel.ToString());
            }
        }

        public void SetAttribute()
        {
            if( this.equipment.partType != 0){
                return;
            }
        }


        /// <summary>
        /// Replaces the item and its sprite in place. The equipped marker, the level badge from
        /// Setup and all selection flags stay as they were.
        /// </summary>
        public  void UpdateEquipmentData(Equipments equipment)
        {
            this.equipment          = equipment;
            iconImage.sprite    = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(this.equipment.iconId),BundleCacheLevel.MIN);
            SetAttribute();
        }
        public Equipments GetEquipmentData()
        {
            return this.equipment;
        }

        /// <summary>
        /// After this call, presses and releases on the tile are ignored until SetUnselectEquipment
        /// runs.
        /// </summary>
        public void SetSelectEquipment()
        {
            isClickButton = true;
            stateImage.gameObject.SetActive(true);
        }
        /// <summary>
        /// Clearing hover here means a later release cannot fire until the pointer enters the tile
        /// again.
        /// </summary>
        public void SetUnselectEquipment()
        {
            isClickButton = false;
            isOverButton = false;
            stateImage.gameObject.SetActive(false);
        }
        public bool GetSelect()
        {
            return isClickButton;
        }
        #region OnPointerUpHandler
        /// <summary>
        /// isOnButton is cleared before the hover check, so a release away from the tile still uses
        /// up the press. For example, press on the tile, drag off (exit clears isOverButton), then
        /// release: no event fires, and a later release over the tile fires nothing without a new
        /// press.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            if(isClickButton){
                return;
            }
            //ボタンの上になかったら入らない
            if(!isOnButton){
                return;
            }
            isOnButton = false;
            //ボタンの上にいるか
            if(!isOverButton){
                return;
            }
            if(this.onClickEvent == null){
                return;
            }
            this.onClickEvent(equipment,index,isClickButton);
        }
        #endregion

        #region OnPointerDownHandler
        /// <summary>
        /// A second press is ignored while one is pending. The highlight appears at press time,
        /// before the release confirms the click.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if(isClickButton){
                return;
            }
            if(isOnButton){
                return;
            }
            
            stateImage.gameObject.SetActive(true);
            isOnButton = true;
        }
        #endregion OnPointerDownHandler

        #region OnPointerEnterHandler
        /// <summary>
        /// The hover marker is shown before the selection check, so even the selected tile shows
        /// it.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            mouseOver.SetActive(true);
            if(isClickButton){
                return;
            }
            if(isOverButton){
                return;
            }
            isOverButton = true;
        }
        #endregion OnPointerEnterHandler

        #region OnPointerExitHandler
        /// <summary>
        /// The hover marker is hidden before the selection check, so this also happens on the
        /// selected tile.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            mouseOver.SetActive(false);
            if(isClickButton){
                return;
            }
            if(!isOverButton){
                return;
            }
            isOverButton = false;
        }
        #endregion OnPointerExitHandler
    }
}
