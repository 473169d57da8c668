/*
 * Fills one character slot with a card's large icon and its name.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex;
using Quavibex.Models;

public class OpenLoveCard : MonoBehaviour
{
	[SerializeField] private Image charaImage;
	[SerializeField] private VerticalText charaName;

	private Card info;

	public void Setup(Card info)
	{
		this.info = info;

		SetParam();
	}

	/// <summary>
	/// Reads the stored card, so Setup must have run first.
	/// </summary>
	public void SetParam()
	{
		charaImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconLPath(info.cardId));
		charaName.SetInputText(info.cardName);
	}
}
