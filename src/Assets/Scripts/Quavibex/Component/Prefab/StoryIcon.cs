/*
 * A clickable story entry in the recollection list. Initialize writes the quest name into the
 * vertical text and subscribes the button, so a click switches to CollectionTalkView with the
 * chosen quest id plus the part, chapter and story data copied from the selection view's context.
 * Pointer enter and exit show and hide the hover image.
 */
namespace Quavibex
{
  using System;
  using Quavibex.Development;
  using UniRx;
  using UnityEngine;
  using UnityEngine.EventSystems;
  using UnityEngine.UI;
  using Button = UnityEngine.UI.Button;

  public class StoryIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
  {
    public Button Button
    {
      get
      {
        // Looks up the Button component on first access and caches it; Unity's overloaded ==
        // treats a destroyed component as null, so it is fetched again in that case.
        return this.button = this.button == null ? GetComponent<Button>() : this.button;
      }
    }
    private Button button;

    [SerializeField]
    private VerticalText vText;

    [SerializeField]
    private Image mouseOnImage;

    public void Initialize(ScenarioCollectionSelectStoryView.Context context, string questId, string questName)
    {
      this.vText.SetInputText(questName);
      this.Button.OnClickAsObservable().Subscribe(_ =>
      {
        SingletonComponent<ViewService>.Instance.ChangeView(
          new CollectionTalkView.Context()
          {
            questId = questId,
            parts = context.parts,
            partId = context.partId,
            chapters = context.chapters,
            chapterId = context.chapterId,
            chapterName = context.chapterName,
            type = CollectionTalkView.CollectionType.ScenarioCollectionMain,
            stories = context.stories,
          });
      });
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
      mouseOnImage.gameObject.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
      mouseOnImage.gameObject.SetActive(false);
    }
  }
}
