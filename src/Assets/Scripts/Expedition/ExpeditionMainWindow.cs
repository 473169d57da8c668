using UnityEngine;
using System.Collections.Generic;
using System;

namespace Quavibex
{
    // 探検メインウィンドウ
	public class ExpeditionMainWindow : MonoBehaviour 
    {
        [SerializeField]
        private ExpeditionButton expeditionButtonPrefab;
        [SerializeField]
        private ScrollQuestPager scrollPager;

        private List<Models.ExpeditionModel> expeditions = null;
        private List<ExpeditionButton> expeditionButtons = null;
        private Models.QuestExpedition.Status status = null;

        // 選択番地
        private int selectIndex = 0;

        // 派遣情報
        private bool isExpedition = false;
        private int deckNumber = 0;

        public event Action<Models.ExpeditionModel,bool> onClickEvent;
		
        private void Awake()
        {
            // -1 means no button is selected. Awake overrides the field initialisers.
            selectIndex = -1;
            isExpedition = false;
            status = null;
        }

        /// <summary>
        /// 探検エリアリスト入力
        /// </summary>
        /// <param name="expeditions">探検エリアリスト</param>
        /// <param name="status">派遣情報</param>
		public void Setup(List<Models.ExpeditionModel> expeditions, Models.QuestExpedition.Status status = null)
        {
            this.expeditions = expeditions;
            this.status = status;
            
            // ボタン生成
            CreateButton();
        }


        /// <summary>
        /// ボタン生成
        /// </summary>
        private void CreateButton()
        {
            // 削除
            destroyButton();

            // destroyButton has already removed the old children. selectIndex is not reset here,
            // so it keeps its old position against the new list.
            expeditionButtons = new List<ExpeditionButton>();

            // 探検ボタン生成
            for(int i = 0; i < expeditions.Count; i++)
            {
                var button = Instantiate(expeditionButtonPrefab);
                scrollPager.SetChild(button.gameObject);
                button.onClickEvent += OnClickButton;
                // The index i is what the button reports back to OnClickButton, so it must match
                // the position in expeditions.
                button.Setup(expeditions[i],i);

                expeditionButtons.Add(button);
            }

            scrollPager.SetIndex(0);

            // While an expedition is dispatched, every button gets the cover. Only the one whose
            // expeditionId matches also shows the deck index.
            if(status != null)
            {
                isExpedition = true;

                // 派遣中はカバー表示
                for(int i = 0; i < expeditionButtons.Count; i++)
                {
                    expeditionButtons[i].SetExpedition(true);
                    // デッキ情報のチェック
                    if(expeditions[i].expeditionId == status.expeditionId)
                    {
                        // デッキカバー表記
                        expeditionButtons[i].SetExpeditionState(status.deck.deckIndex);
                    }
                }
            }
            else
            {
                isExpedition = false;
            }
        }

        /// <summary>
        /// 派遣中かどうか
        /// </summary>
        /// <returns>The expedition flag.</returns>
        private bool GetExpeditionFlag()
        {
            return isExpedition;
        }

        /// <summary>
        /// 選択解除
        /// </summary>
        public void ResetSelectButton()
        {
            // The bounds check covers a selectIndex left over from a longer list.
            if(selectIndex > -1 && expeditionButtons.Count > selectIndex)
            {
                expeditionButtons[selectIndex].ChangeClickButton(false);
            }
            selectIndex = -1;
        }

        /// <summary>
        /// ボタンを押すと
        /// </summary>
        /// <param name="index">番号</param>
        private void OnClickButton(int index,bool isExpedition, bool isSelect)
        {
            // 選択済みなら何もしない
            if(isSelect)
            {
                return;
            }

            // 既に選択中のボタンがあるかどうか
            if(selectIndex > -1)
            {
                // The old highlight is cleared before the new one is set, so at most one button is
                // highlighted.
                if(expeditionButtons.Count > selectIndex)
                {
                    expeditionButtons[selectIndex].ChangeClickButton(false);
                }
                
                if(expeditionButtons.Count > index)
                {
                    expeditionButtons[index].ChangeClickButton(true);
                }

                selectIndex = index;
            }
            // 初めての選択
            else
            {
                if(expeditionButtons.Count > index)
                {
                    expeditionButtons[index].ChangeClickButton(true);
                }
                selectIndex = index;
            }

            if(onClickEvent != null)
            {
                // isExpedition here is the button's flag from the parameter, not the field.
                onClickEvent(expeditions[selectIndex],isExpedition);
            }
        }

        /// <summary>
        /// ボタンを削除
        /// </summary>
        private void destroyButton()
        {
            // The pager is forced back to page one before the new buttons are added.
            scrollPager.AllChildDestroy();
            scrollPager.SetForcePageOne();
        }
	}
}
