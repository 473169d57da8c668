/*
 * Shows an overlay Image while the pointer is over this UI object and hides it on exit, through
 * the EventSystem pointer enter and exit callbacks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ボタン上に乗った際に背景を出すスクリプト
/// </summary>
public class MouseOnImageManager : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Image mouseOnImage = null;

    public void OnPointerEnter(PointerEventData eventData)
    {
        this.mouseOnImage.gameObject.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.mouseOnImage.gameObject.SetActive(false);
    }
}
