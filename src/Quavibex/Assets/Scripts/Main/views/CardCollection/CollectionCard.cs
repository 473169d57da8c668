/*
 * Shows one card in the collection grid and opens its detail view when clicked. Cards with is_disp
 * false stay transparent and get no sprite, name, badge or click handler, and they ignore
 * hovering. Shown cards load their icon, tribe, name and new badge, and pass resetNewIconAction on
 * so the detail view can clear the badge through the owning tab.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

namespace Quavibex
{
  [RequireComponent(typeof(Image))]
  public class CollectionCard : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
  {
    private Image image;
    public Image Image {
      get {
        if (image == null)
          return image = GetComponent<Image>();
        return image;
      }
    }

    public JsonObject Card { get; private set; }

    [SerializeField] private VerticalText cardName;
    [SerializeField] private BadgeLwf newIcon;
    [SerializeField] private TribeIcon tribeIcon;
    [SerializeField] private Image mouseOnFrame; 

    private bool isDisp;

    public void Initialize(JsonObject card, JsonCollection cards, bool isNew, System.Action<long> resetNewIconAction)
    {
      Card = card;
      // The tribe icon appears only for shown cards whose card_type is 1.
      tribeIcon.gameObject.SetActive((bool)card["is_disp"] && (long)card["card_type"] == 1);
      isDisp = (bool)card["is_disp"];

      if (!isDisp)
      {
        // Returning here skips the click subscription, so hidden cards open nothing.
        Image.color = Color.clear;
        return;
      }

      Image.sprite = SingletonComponent<AssetBundleService>.Instance
        .LoadAsset<Sprite>(ImageHelper.GetCardIconMPath((long)card["card_id"]));

      tribeIcon.ChangeTexture((string)card["tribe"]);
      cardName.SetInputText((string)card["card_name"]);
      newIcon.gameObject.SetActive(isNew);
      newIcon.ChangeAnimation("new");

      GetComponent<Button>().OnClickAsObservable().Subscribe(_ =>
      {
        SingletonComponent<ViewService>.Instance.AddView(new CardCollectionDetailView.Context()
        {
          card = card,
          cards = cards,
          resetNewIconAction = resetNewIconAction,
        });
      });
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
      if (!isDisp)
        return;
      mouseOnFrame.gameObject.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
      // Hides the frame unconditionally; for hidden cards it was never shown.
      mouseOnFrame.gameObject.SetActive(false);
    }

    public void ResetNewicon()
    {
      newIcon.gameObject.SetActive(false);
    }
  }
}
