using UnityEngine;

namespace Quavibex
{
/// <summary>
/// デッキのカードベース
/// </summary>
public class DeckCardBase : MonoBehaviour {

	[SerializeField]
	private GameObject fullImage; // fullImage画像


    /// <summary>
    /// The full image starts hidden, so only SetActiveFullImage can show it.
    /// </summary>
    private void Awake()
    {
        // 最初はフル画像の表示をOFFにしておく
        fullImage.SetActive(false);
    }

    /// <summary>
    /// フル画像の表示切り替え
    /// </summary>
    /// <param name="active">アクティブ状態かどうか</param>
    public void SetActiveFullImage(bool active)
    {
        fullImage.SetActive(active);
    }
}
}
