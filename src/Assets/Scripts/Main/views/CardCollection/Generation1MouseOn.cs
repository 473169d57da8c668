/*
 * Swaps the Image's sprite to mouseOn while the pointer is over this object and back to mouseOff
 * when it leaves, as a hover highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Generation1MouseOn : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
  [SerializeField] private Image image;
  [SerializeField] private Sprite mouseOff;
  [SerializeField] private Sprite mouseOn;

  public void OnPointerEnter(PointerEventData eventData)
  {
    image.sprite = mouseOn;
  }

  public void OnPointerExit(PointerEventData eventData)
  {
    image.sprite = mouseOff;
  }
}
