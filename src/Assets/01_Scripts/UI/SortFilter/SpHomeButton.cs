/*
 * Swaps the attached Image's sprite to one of several serialized sprites, chosen by a SpriteType
 * value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpHomeButton : MonoBehaviour
{
    public enum SpriteType
    {
        HOME,       // ホーム
        FORMATION,  // 編成
        FACILITY,   // 施設
        UNIT,       // ユニット一覧
        GACHA,      // ガチャ
        QUEST,      // クエスト
        COLLECTION, // 図鑑
    }

    /// <summary>
    /// Must be ordered like SpriteType, since SetSprite indexes it by the enum's number; for
    /// example, QUEST (5) reads the sixth sprite.
    /// </summary>
    [SerializeField]
    private List<Sprite> Sprites;

    /// <summary>
    /// 切り替えるスプライトを設定
    /// </summary>
    public void SetSprite(SpriteType spriteType)
    {
        // スプライトを変更
        GetComponent<Image>().sprite = Sprites[(int)spriteType];
    }
}
