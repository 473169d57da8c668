/*
 * Plays the card sale animation. SetupCardInfo fills the card panel and starts loading the LWF
 * movie, and the load callback stops the movie and marks it ready. StartEffect plays a voice
 * chosen by trust level, starts the movie and arms the frame counter. Update steps a counter at 30
 * frames per second. From frame 45 the card panel fades and rises each frame, at frame 76 it is
 * hidden, and at frame 106 the movie is hidden and the end action from SetupEndAction is invoked.
 */
namespace Quavibex
{
    using Quavibex.Models;
    using LWF;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class CardSaleEffect : MonoBehaviour
    {
        [SerializeField]
        private UILWFPlayer lwf;
        [SerializeField]
        private CardSaleParameter cardParam;
        /// <summary>
        /// Set by the load callback. Update does nothing until both this and m_isStartEffect are
        /// true.
        /// </summary>
        private bool m_isLoad;
        private bool m_isStartEffect;
        /// <summary>
        /// The fraction of an effect frame built up from real time.
        /// </summary>
        private float m_updateCount;
        /// <summary>
        /// The number of 30 fps effect frames elapsed since StartEffect.
        /// </summary>
        private float m_effectCount;
        private Action m_endEffectEvent;
        private Card m_cardInfo;

        private void Awake()
        {
            this.m_isLoad = false;
            this.m_isStartEffect = false;
            this.m_updateCount = 0f;
            this.m_effectCount = 0f;
        }

        private void OnLoadHomeButtonLwfPlayer(Movie movieObj)
        {
            // The movie is stopped right after loading so it does not run before StartEffect calls
            // Play.
            this.lwf.Stop();
            this.m_isLoad = true;
        }

        public void SetupCardInfo(Card cardInfo)
        {
            this.m_cardInfo = cardInfo;
            this.cardParam.Setup(this.m_cardInfo);
            this.lwf.Load(new Action<Movie>(this.OnLoadHomeButtonLwfPlayer));
        }

        public void StartEffect()
        {
            // A trust level below 50 selects one voice id; 50 or above selects the other.
            if (this.m_cardInfo.trustLevel < 50L)
            {
                SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(this.m_cardInfo.cardId, 10190001L);
            }
            else
            {
                SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(this.m_cardInfo.cardId, 10190002L);
            }
            this.lwf.Play();
            this.m_isStartEffect = true;
        }

        public void SetupEndAction(Action endEffectEvent)
        {
            this.m_endEffectEvent = endEffectEvent;
        }

        private void SetAlpha()
        {
            // Each call subtracts this from every alpha. An alpha of 1 goes to 0.69, 0.38, 0.07
            // and then below zero, so the visible fade takes about four effect frames.
            float num = 0.31f;
            List<Image> images = this.cardParam.GetAllImage();
            foreach (Image image in images)
            {
                if (image != null)
                {
                    image.color = new Color(image.color.r, image.color.g, image.color.b, image.color.a - num);
                }
            }
            List<Text> texts = this.cardParam.GetAllText();
            foreach (Text text in texts)
            {
                if (text != null)
                {
                    text.color = new Color(text.color.r, text.color.g, text.color.b, text.color.a - num);
                }
            }
        }

        private void SetRise()
        {
            this.cardParam.gameObject.GetComponent<RectTransform>().localPosition = new Vector2(this.cardParam.gameObject.GetComponent<RectTransform>().localPosition.x, this.cardParam.gameObject.GetComponent<RectTransform>().localPosition.y + 1f);
        }

        private void Update()
        {
            if (this.m_isLoad)
            {
                if (this.m_isStartEffect)
                {
                    // 30 / (1 / deltaTime) equals 30 * deltaTime. At 60 fps each Update adds 0.5,
                    // so one effect frame passes every second Update. At most one frame is counted
                    // per Update, and any surplus is kept for later calls.
                    this.m_updateCount += 30f / (1f / Time.deltaTime);
                    if (1f <= this.m_updateCount)
                    {
                        this.m_updateCount -= 1f;
                        this.m_effectCount += 1f;
                        // Fade and rise run for effect frames 45 to 75, which is 31 steps that
                        // raise the panel 31 units. Frame 76 hides the panel, and the activeSelf
                        // check then skips this block.
                        if (this.cardParam.gameObject.activeSelf && (45f <= this.m_effectCount))
                        {
                            if (76f <= this.m_effectCount)
                            {
                                this.cardParam.gameObject.SetActive(false);
                            }
                            else
                            {
                                this.SetAlpha();
                                this.SetRise();
                            }
                        }
                        if (106f <= this.m_effectCount)
                        {
                            this.lwf.gameObject.SetActive(false);
                            if (this.m_endEffectEvent != null)
                            {
                                this.m_endEffectEvent();
                            }
                            // Clearing this stops the counting, so the end action fires once per
                            // StartEffect.
                            this.m_isStartEffect = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Frame numbers and rate that match the literals used in Update.
        /// </summary>
        private static class Constants
        {
            public const int EffectStartCardFrame = 0x2d;
            public const int EffectEndCardFrame = 0x4c;
            public const int EffectEndFrame = 0x6a;
            public const int FlashFrameRate = 30;
        }
    }
}
