/*
 * One selectable row of the normal rune effect list: Setup shows the effect's hand name and effect
 * text and stores its sequence number and fourteen rune ids, and a button click hands both to the
 * callback registered through SetEventClick. The selection frame starts hidden in Awake and is
 * then switched by the owner through SetFrameActive.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

namespace Quavibex
{
    public class AllUnitRuneEffectsSet : MonoBehaviour
    {
        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Text effectText;
        [SerializeField]
        private Button button;
        [SerializeField]
        private GameObject selectFrame;

        private int m_effectSeqNum;
        private long[] m_runeIdList;

        /// <summary>
        /// Holds one callback; SetEventClick replaces it rather than adding to it.
        /// </summary>
        private event Action<int, long[]> m_eventClick;

        void Awake()
        {
            selectFrame.SetActive(false);

            button.OnClickAsObservable()
                .Subscribe(_ => OnClickCButton());
        }

        public void Setup(Models.Rune rune, Models.RuneEffects effects, int effectSeqNum)
        {
            nameText.text = effects.handName;
            effectText.text = effects.effectName;
            m_effectSeqNum = effectSeqNum;
            // Always fourteen entries in field order, zeros included; the receiver compares them
            // as strings against rune ids.
            m_runeIdList = new long[]{ effects.runeId1
                ,effects.runeId2
                ,effects.runeId3
                ,effects.runeId4
                ,effects.runeId5
                ,effects.runeId6
                ,effects.runeId7
                ,effects.runeId8
                ,effects.runeId9
                ,effects.runeId10
                ,effects.runeId11
                ,effects.runeId12
                ,effects.runeId13
                ,effects.runeId14 };
        }

        public void SetFrameActive(bool active)
        {
            selectFrame.SetActive(active);
        }

        public int GetSeqNum()
        {
            return m_effectSeqNum;
        }

        public void SetEventClick(Action<int, long[]> eventClick)
        {
            m_eventClick = eventClick;
        }

        private void OnClickCButton()
        {
            // Clicks do nothing until a callback has been set.
            if (m_eventClick != null)
            {
                m_eventClick(m_effectSeqNum, m_runeIdList);
            }
        }
    }
}
