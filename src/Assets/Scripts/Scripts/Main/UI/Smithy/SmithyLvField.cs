/*
 * Fills the facility level panel from a FacilityBuilding: the current and maximum level texts, the
 * tooltip type of the level-up button, and the level-up description when a next level exists. A
 * click on the level-up button, reported through its onClickClose event, is passed on as
 * onClickLvUpEvent.
 */
using Quavibex.Models;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class SmithyLvField:MonoBehaviour {
        [SerializeField] private FacilityLevelButton            lvUpButton;
        [SerializeField] private Text                           nowLvText;
        [SerializeField] private Text                           maxLvText;
        [SerializeField] private Text                           appendText;

        private FacilityBuilding  info;

        // Use this for initialization
        void Start () {
            // The button's event is hooked up in Start, so clicks before Start are not passed on.
            lvUpButton.onClickClose += OnClick;
        }

        public void Setup(FacilityBuilding info)
        {
            // A null info leaves the texts and the stored info unchanged.
            if(info == null){
                return;
            }
            this.info       = info;
            if(this.info.current != null){

                nowLvText.text  = this.info.current.level.ToString();
                maxLvText.text  = this.info.current.maxLevel.ToString();
        
                if(this.info.current.state!=null){
                    //奴出現状態なら
                    FacilityLevelButton.LevelButtonType type    = FacilityLevelButton.LevelButtonType.Normal;
                    // state goes through int.Parse, so a non-numeric value throws FormatException.
                    // State 2 wins over the level check: state "2" at maximum level still gives
                    // Oniwaban, not Max.
                    if (int.Parse(this.info.current.state) == 2) {
                        type    = FacilityLevelButton.LevelButtonType.Oniwaban;
                    }else if(this.info.current.level>=this.info.current.maxLevel){
                        type    = FacilityLevelButton.LevelButtonType.Max;
                    }
                    lvUpButton.SetToolTip(type);
                }
            }
            // The description is written only when both levels exist. Otherwise appendText keeps
            // its earlier text.
            if(this.info.next!=null && this.info.current!=null){

                appendText.text = this.info.current.descriptionLvup;
            }
        }


        #region Event
        /// <summary>
        /// レベルアップクリック
        /// </summary>
        private void OnClick()
        {
            // Called without a null check, so a handler must be attached before the button can be
            // clicked.
            this.onClickLvUpEvent();
        }
        #endregion Event

        #region Event呼び出し
        public event Action onClickLvUpEvent;

        #endregion Event呼び出し
    }
}
