/*
 * Maps a mission kind id from 1 to 7 onto one of seven serialized sprites. Awake gathers the
 * sprites into an array, so Setup must run after Awake, and an id outside 1 to 7 throws
 * IndexOutOfRangeException.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649

namespace Quavibex
{
    public class MissionKindIcon : MonoBehaviour
    {
        /// <summary>ミッション種別アイコン１</summary>
        [SerializeField]
        private Sprite mission1Sprite;
        /// <summary>ミッション種別アイコン２</summary>
        [SerializeField]
        private Sprite mission2Sprite;
        /// <summary>ミッション種別アイコン３</summary>
        [SerializeField]
        private Sprite mission3Sprite;
        /// <summary>ミッション種別アイコン４</summary>
        [SerializeField]
        private Sprite mission4Sprite;
        /// <summary>ミッション種別アイコン５</summary>
        [SerializeField]
        private Sprite mission5Sprite;
        /// <summary>ミッション種別アイコン６</summary>
        [SerializeField]
        private Sprite mission6Sprite;
        /// <summary>ミッション種別アイコン７</summary>
        [SerializeField]
        private Sprite mission7Sprite;
        /// <summary>ミッション種別アイコン部</summary>
        [SerializeField]
        private Image iconImage;

        private Sprite[] m_spriteList;

        void Awake()
        {
            this.m_spriteList = new Sprite[] {
                mission1Sprite,
                mission2Sprite,
                mission3Sprite,
                mission4Sprite,
                mission5Sprite,
                mission6Sprite,
                mission7Sprite
            };
        }

        /// <summary>
        /// 種別アイコン取得処理
        /// </summary>
        /// <param name="kindId">種別ID</param>
        public void Setup(int kindId)
        {
            // Ids are 1-based: kind 1 uses mission1Sprite at index 0, and kind 7 uses index 6.
            this.iconImage.sprite = this.m_spriteList[kindId - 1];
        }
    }
}
