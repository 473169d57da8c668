/*
 * Thin view wrapper that passes the chosen deck on to the 3D unit display and shows or hides the
 * expedition marker.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex;
using Quavibex.Models;

namespace Quavibex
{
    public class DeckSelect3D : MonoBehaviour
    {
        [SerializeField] private Unit3DManager unit3DContainer;
        [SerializeField] private GameObject expeditionObject;

        public void Set3DModel(Deck deck)
        {
            unit3DContainer.Set3DModel(deck);
        }

        public void SetExpedition(bool isExpedition)
        {
            expeditionObject.SetActive(isExpedition);
        }
    }
}
