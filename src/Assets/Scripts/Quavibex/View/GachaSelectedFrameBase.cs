/*
 * Shows one chosen card in a large frame: its name, large icon, rune icons and tribe icon, plus a
 * delete button that reports which side the frame stands for. Awake wires the delete button, hides
 * both the frame and the button, clears the name text's children and calls the Initialized hook.
 * SetData rebuilds all icons on every call and ends with the SetUpSub hook, which subclasses
 * override to add icons. The delete callback receives whatever side SetDirection last stored.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
    public class GachaSelectedFrameBase : MonoBehaviour
    {
        [SerializeField]
        protected Image cardImage;

        [SerializeField]
        protected VerticalText charNameText;

        [SerializeField]
        protected GameObject deleteButtonObject;

        [SerializeField]
        protected GameObject runeIconBase1;

        [SerializeField]
        protected GameObject runeIconBase2;

        [SerializeField]
        protected GameObject jobIconBase;

        [SerializeField]
        protected GameObject tribeIconBase;

        [SerializeField]
        protected GachaRuneIcon runeIconPrefab;
        
        [SerializeField]
        protected TribeIcon tribeIcon;

        /// <summary>
        /// Only one handler is kept, because SetEventDeleteClick replaces it.
        /// </summary>
        private event Action<GachaSelectBaseView.SelectDirection> m_deleteClick;
        private GachaSelectBaseView.SelectDirection m_selectDirection;

        private List<GachaRuneIcon> m_runeIconList;

        protected Models.Card m_cardInfo;

        private void Awake()
        {
            var delButton = deleteButtonObject.GetComponent<Button>();
            delButton.OnClickAsObservable().Subscribe(_ => OnClickDeleteButton());

            gameObject.SetActive(false);
            deleteButtonObject.SetActive(false);

            foreach (Transform child in charNameText.gameObject.transform)
            {
                Destroy(child.gameObject);
            }

            Initialized();
        }

        public virtual void Initialized()
        {

        }

        public void SetData(Models.Card card)
        {
            m_cardInfo = card;

            charNameText.SetInputText(m_cardInfo.cardName);
            cardImage.sprite = AssetBundleService.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconLPath(m_cardInfo.cardId));

            SetRunesIcon();
            SetTribeIcon();
            SetUpSub();
        }

        private void SetRunesIcon()
        {
            // Icons from the previous card are destroyed first, so repeated SetData calls do not
            // pile up icons.
            if (m_runeIconList != null)
            {
                foreach (GachaRuneIcon icon in m_runeIconList)
                {
                    Destroy(icon.gameObject);
                }
            }
            m_runeIconList = new List<GachaRuneIcon>();
            // With no rune list, no rune icons are shown.
            if (m_cardInfo.runesList != null)
            {
                int count = 0;
                foreach (Rune runeInfo in m_cardInfo.runesList)
                {
                    var icon = Instantiate(runeIconPrefab);
                    icon.Setup(runeInfo);
                    m_runeIconList.Add(icon);
                    icon.GetImage().gameObject.transform.localScale = new Vector2(1.4f, 1.4f);
                    // The first rune goes under runeIconBase1 and every later rune under
                    // runeIconBase2.
                    if (count == 0)
                    {
                        icon.gameObject.transform.SetParent(runeIconBase1.transform, false);
                    }
                    else
                    {
                        icon.gameObject.transform.SetParent(runeIconBase2.transform, false);
                    }
                    count++;
                }
            }
        }

        private void SetTribeIcon()
        {
            foreach (Transform child in tribeIconBase.transform)
            {
                Destroy(child.gameObject);
            }
            var icon = Instantiate(tribeIcon);
            // SetParent keeps the world position here, so local position and scale are reset
            // afterwards.
            icon.transform.SetParent(tribeIconBase.transform);
            icon.transform.localPosition = Vector3.zero;
            icon.transform.localScale = Vector3.one;
            icon.ChangeTexture(m_cardInfo.tribe.ToString());
        }

        public virtual void SetUpSub()
        {
        }

        public void SetDirection(GachaSelectBaseView.SelectDirection selectDirection)
        {
            m_selectDirection = selectDirection;
        }

        public void SetActive(bool active)
        {
            this.gameObject.SetActive(active);
        }

        public void SetDeleteButtonActive(bool active)
        {
            this.deleteButtonObject.SetActive(active);
        }

        public void SetEventDeleteClick(Action<GachaSelectBaseView.SelectDirection> deleteClick)
        {
            m_deleteClick = deleteClick;
        }

        private void OnClickDeleteButton()
        {
            // Nothing happens if no handler has been set.
            if (m_deleteClick != null)
            {
                //削除コールバックを呼ぶ
                m_deleteClick(m_selectDirection);
            }
        }

    }
}
