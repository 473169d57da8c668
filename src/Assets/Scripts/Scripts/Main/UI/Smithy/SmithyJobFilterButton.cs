/*
 * A filter tab for one job, made like the equipment filter tab but with no type or data. Setup
 * gives it an index, and SmithyListField maps that index to a job id. A click disables the tab,
 * then passes the tab itself to onClickFilterEvent, so the listener can read its index and later
 * call SetUnselectFilter on it.
 */
using Quavibex;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// つるぎ屋お仕事フィルターボタン
    /// </summary>
    public class SmithyJobFilterButton :MonoBehaviour {
        [SerializeField] private Button filterButton;
        private bool selectFlag = false;
        private int index;
        void Awake()
        {
            selectFlag = false;
            // The click subscription is made once in Awake, for the whole life of the component.
            filterButton.OnClickAsObservable().Subscribe(_ => OnFilterClick());
        }
        /// <summary>
        /// ボタン情報
        /// </summary>
        public void Setup(int index)
        {
            this.index = index;
        }

        /// <summary>
        /// 選択中か
        /// </summary>
        public bool GetSelect()
        {
            return selectFlag;
        }
        /// <summary>
        /// ボタンインデックス
        /// </summary>
        public int GetIndex()
        {
            return index;
        }

        /// <summary>
        /// フィルターON
        /// </summary>
        public void SetSelectFilter()
        {
            // A tab that is disabled while selected cannot be clicked again until
            // SetUnselectFilter runs.
            selectFlag =  true;
            SetInactive();
        }

        /// <summary>
        /// フィルターOFF
        /// </summary>
        public void SetUnselectFilter()
        {
            selectFlag =  false;
            SetActivity();
        }

        /// <summary>
        /// ボタン調整
        /// </summary>
        private void SetActivity()
        {
            filterButton.interactable = true;
        }

        /// <summary>
        /// ボタン調整
        /// </summary>
        private void SetInactive()
        {
            filterButton.interactable = false;
        }

        #region Event
        /// <summary>
        /// フィルタークリック
        /// 全データからの抽出データを表示
        /// </summary>
        private void OnFilterClick()
        {
            // The tab disables itself before the listener check, so with no listener it stays
            // disabled and no sound plays.
            SetSelectFilter();
            if(this.onClickFilterEvent == null){
                return;
            }
            // The tab passes itself rather than its index. SmithyListField keeps that reference as
            // the current job filter.
            this.onClickFilterEvent(this);
            SingletonComponent<SoundService>.Instance.PlaySystemSe_forCode(SystemSoundNames.SysSeNames.BUTTON_OK.ToString(), SoundService.AudioSourceChannel.COMMON);
        }
        #endregion Event
        public event Action<SmithyJobFilterButton> onClickFilterEvent;
    }
}
