/*
 * Swaps the sprite of a bar Image among red, yellow and green according to an integer type code
 * from Constants.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex {
    /// <summary>
    /// Quest用ターゲットをImageとして配置し、情報にあったバーを表示できるようにする
    /// 選定テキスト用？
    /// </summary>
    public class QuestTargetBar : MonoBehaviour {

        /// <summary>
        /// 選定テキスト用？
        /// </summary>
        public static class Constants {

            /// <summary>
            /// Codes accepted by SetImage; 1 to 3 each select one sprite.
            /// </summary>
            public const int TypeRed = 1;
            public const int TypeYellow = 2;
            public const int TypeGreen = 3;

        }

        [SerializeField]
        private Image barImage;
        /// <summary>
        /// 赤いバー
        /// </summary>
        [SerializeField]
        private Sprite barRedSprite;
        /// <summary>
        /// 黄色いバー
        /// </summary>
        [SerializeField]
        private Sprite barYellowSprite;
        /// <summary>
        /// 緑のバー
        /// </summary>
        [SerializeField]
        private Sprite barGreenSprite;


        public void SetImage( int type ) {
            Sprite imageSprite = new Sprite();
            switch ( type ) {
                case Constants.TypeRed:
                    imageSprite = barRedSprite;
                    break;
                case Constants.TypeYellow:
                    imageSprite = barYellowSprite;
                    break;
                case Constants.TypeGreen:
                    imageSprite = barGreenSprite;
                    // Any code other than 1, 2 or 3 skips every case, so the sprite created at the
                    // top of the method is the one assigned.
                    break;
            }
            barImage.sprite = imageSprite;
        }
    }
}
