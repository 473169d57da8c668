/*
 * One entry in the story list for a card pair. It shows the story name, a locked frame and a new
 * badge, and on click it opens CollectionTalkView for that story with the card, the card list and
 * the partner id. Hover shows overObject only for opened stories.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Quavibex.Development;

namespace Quavibex
{
    /// <summary>
    /// 卍伝承一覧で使用するアイコン
    /// </summary>
    public class CardLoveDetailStory : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private Button button;
        [SerializeField] private VerticalText storyName;
        [SerializeField] private Image unreleasedFrame;
        [SerializeField] private BadgeLwf newIcon;
        [SerializeField] private GameObject overObject;

        /// <summary>
        /// Copy of quest_opened; the hover handlers act only when it is true.
        /// </summary>
        private bool isRereased;
        private bool isClickButton;
        /// <summary>
        /// Whether the hover highlight is shown, so each enter or exit toggles it only once.
        /// </summary>
        private bool isOverButton;

        public Button Button
        {
            // Looks up the Button on first access and caches it.
            get { return button ?? (button = GetComponent<Button>()); }
        }
        
        public void Setup(JsonObject info, JsonObject card, JsonCollection cards, JsonObject partnerId)
        {
            storyName.SetInputText(info["quest_name"].ToString());
            // quest_opened drives the locked frame (shown when false), isRereased and the button's
            // interactable state, so locked stories cannot be clicked.
            unreleasedFrame.gameObject.SetActive(!(bool) info["quest_opened"]);
            newIcon.gameObject.SetActive((bool) info["new"]);
            newIcon.ChangeAnimation("new");
            isRereased = (bool) info["quest_opened"];
            Button.interactable = (bool) info["quest_opened"];
            overObject.SetActive(false);
            // The subscription captures info, card, cards and partnerId, so the view opened on
            // click uses the values passed to this Setup call.
            Button.OnClickAsObservable().Subscribe(_ =>
            {
                var context = new CollectionTalkView.Context();
                context.questId = (string) info["quest_id"];
                context.card = card;
                context.cards = cards;
                context.partnerId = partnerId;
                // CardLove tells CollectionTalkView which collection the story comes from.
                context.type = CollectionTalkView.CollectionType.CardLove;
                SingletonComponent<ViewService>.Instance.ChangeView(context);
            });
        }

        private void Awake()
        {
            isOverButton = false;
            isClickButton = false;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (isRereased)
            {
                if(isClickButton) return;
                if (isOverButton) return;
                overObject.SetActive(true);
                isOverButton = true;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (isRereased)
            {
                if (isClickButton) return;
                if (!isOverButton) return;
                overObject.SetActive(false);
                isOverButton = false;
            }
        }
    }
}
