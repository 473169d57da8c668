/*
 * Keeps child UVAnimatorUI transforms ordered by their Order, so higher orders come later among
 * siblings and draw on top. Animators mark the container dirty, and the next LateUpdate re-sorts
 * the siblings once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public sealed class UVAnimatorUIContainer : MonoBehaviour
    {
        List<UVAnimatorUI> animators = new List<UVAnimatorUI>();
        bool isDirty;

        public void OnUVAnimatorChanged()
        {
            // The true argument makes the scan include inactive animators.
            animators = GetComponentsInChildren<UVAnimatorUI>(true).ToList();
            isDirty = true;
        }

        public void OnUVAnimatorUpdated()
        {
            isDirty = true;
        }

        void LateUpdate()
        {
            if(!isDirty)
            {
                return;
            }
            isDirty = false;

            // OrderBy is ascending and stable, so moving each animator to the last sibling in turn
            // leaves the highest Order last. Ties keep their scanned order.
            foreach(var animator in animators.OrderBy(i=>i.Order))
            {
                if(animator == null)
                {
                    continue;
                }
                animator.transform.SetAsLastSibling();
            }
        }
    }
}
