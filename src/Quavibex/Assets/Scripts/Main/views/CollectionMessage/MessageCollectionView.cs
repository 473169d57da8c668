/*
 * Lists the messages of the card passed in the context as buttons with item icons. Tapping one
 * selects it, and tapping it again clears the selection. The selection lives in the message field
 * and gates the play button, which opens a gift lottery view for the selected message and is
 * interactable only while something is selected. The close button removes this view, and the
 * lottery view is given RemoveSelf as its closeWindow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace Quavibex
{
  public class MessageCollectionView : ViewBase
  {
    public class Context : ViewContext
    {
      public JsonObject card;
    }

    private JsonObject message;
    private Context context;

    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private GameObject messagePrefab;
    [SerializeField] private Image selectedEffect;
    [SerializeField] private Button pagerLeft;
    [SerializeField] private Button pagerRight;
    [SerializeField] private Button playButton;
    [SerializeField] private Button closeButton;

    public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
    {
      context = viewLoadEvent.GetContext<Context>();

      JsonCollection messages = (JsonCollection)context.card["messages"];

      messages.ForEach(message =>
      {
        var messageObject = Instantiate(messagePrefab);
        messageObject.transform.SetParent(scrollRect.content);

        var button = messageObject.transform.GetChild(0).GetComponent<Button>();
        button.image.sprite = SingletonComponent<AssetBundleService>.Instance
          .LoadAsset<Sprite>(ImageHelper.GetItemIconPath((long)message["item_id"]));
        button.OnClickAsObservable()
          .Subscribe(_ =>
        {
          // Reference comparison: tapping the selected entry again deselects it and hides the
          // effect.
          if (this.message == message)
          {
            this.message = null;
            selectedEffect.gameObject.SetActive(false);
            return;
          }

          this.message = message;
          selectedEffect.gameObject.SetActive(true);
          // The effect is moved under the tapped button so it sits on the current selection.
          selectedEffect.transform.SetParent(button.transform);
          selectedEffect.transform.localPosition = Vector3.zero;
        });
      });

      // Pager buttons appear only when the content holds more than three children.
      if (scrollRect.content.childCount > 3)
      {
        pagerLeft.gameObject.SetActive(true);
        pagerLeft.OnClickAsObservable().Subscribe();
        pagerRight.gameObject.SetActive(true);
        pagerRight.OnClickAsObservable().Subscribe();
      }

      playButton.OnClickAsObservable().Where(_ => this.message != null).Subscribe(_ =>
      {
        SingletonComponent<ViewService>.Instance.AddView(new CardGiftLotteryView.Context() { closeWindow = RemoveSelf, messageInfo = new Quavibex.Models.GiftGive.EventMessageInfo(this.message.dictionary) });
      });

      // Checked every frame, which keeps interactable in line with the message field.
      playButton.UpdateAsObservable().Subscribe(_ =>
      {
        playButton.interactable = message != null;
      });

      closeButton.OnClickAsObservable().Subscribe(_ =>
      {
        RemoveSelf();
      });

      yield break;
    }
  }
}
