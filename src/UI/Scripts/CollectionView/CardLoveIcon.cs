/*
 * An icon for one card in a selectable list, built from a JSON record wrapped in Models.Card. It
 * shows the portrait sprite, job, squad, tribe, generation, soul and level, plus the provisional
 * and state badges. OnClick flips the selection and swaps the highlight images, Release clears the
 * selection, and hover shows the emphasis image only while the card is not selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Quavibex.Models;

namespace Quavibex
{
    public class CardLoveIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private Button button;
        private Image image;
        [SerializeField] private Button jobIconButton;
        [SerializeField] private JobIconManager jobIcon;
        [SerializeField] private SquadIcon squadIcon;
        [SerializeField] private GenerationIcon generationIcon;
        [SerializeField] private Text soul;
        [SerializeField] private Text level;
        [SerializeField] private Image emphasizeImage;
        [SerializeField] private Image selectedImage;
        [SerializeField] private Image provisionalIcon;
        [SerializeField] private CardStateIcon stateIcon;
        [SerializeField] private RaceIcon raceIcon;
        [SerializeField] private CardEffect cardEffect;

        public Button Button
        {
            // Returns the serialized jobIconButton, caching it in button, not a Button component
            // on this object.
            get { return button ?? (button = jobIconButton); }
        }

        public Image Image
        {
            get { return image ?? (image = GetComponent<Image>()); }
        }

        public bool IsSelected { get; private set; }
        public Models.Card Card { get; private set; }

        public void Initialize(JsonObject card)
        {
            var c = new Models.Card((JsonDictionary)card);
            Card = c;

            cardEffect.Setup(Card);

            // The portrait sprite is loaded from an asset bundle by a path built from the card id.
            jobIconButton.image.sprite = SingletonComponent<AssetBundleService>.Instance
                .LoadAsset<Sprite>(ImageHelper.GetCardIconLPath(c.cardId));
            // アイコンの載せ替え
            jobIcon.Setup(c);
            // The squad number is shown 1-based, so deckIndex 0 gives texture "1".
            squadIcon.ChangeTexture((c.deckIndex + 1).ToString());
            raceIcon.ChangeTexture(c.tribe.ToString());
            // 代数
            generationIcon.ChangeTexture(c.generation.ToString());
            // 魂
            soul.text = c.soul + "/" + c.maxSoul;
            level.text = c.level.ToString();
            // デビュー前
            provisionalIcon.gameObject.SetActive(c.provisional);

            // ステータス
            if (0 < Card.location)
            {
                stateIcon.ChangeTexture(Card.location.ToString());
            }
            else
            {
                stateIcon.gameObject.SetActive(false);
            }
        }

        public bool OnClick()
        {
            // Toggles the selection and returns the new state; the emphasis image hides while
            // selected and shows again on deselect.
            IsSelected = !IsSelected;
            selectedImage.gameObject.SetActive(IsSelected);
            emphasizeImage.gameObject.SetActive(!IsSelected);
            return IsSelected;
        }

        public void Release()
        {
            // Clears only the selected image; emphasizeImage stays as it was.
            IsSelected = false;
            selectedImage.gameObject.SetActive(false);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Hover emphasis applies only while not selected, so it never shows over a selected
            // icon.
            if (!IsSelected)
            {
                emphasizeImage.gameObject.SetActive(true);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!IsSelected)
            {
                emphasizeImage.gameObject.SetActive(false);
            }
        }
    }
}
