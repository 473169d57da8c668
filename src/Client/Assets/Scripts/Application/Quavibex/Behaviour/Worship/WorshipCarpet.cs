/*
 * Specializes WorshipFigurine for carpets: Setup records the list index, type code 1 and material,
 * then hands the model to the inherited SetupFigurine.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Quavibex
{
    public class WorshipCarpet :  WorshipFigurine
    {
        public void Setup(global::Quavibex.Models.Figurine furniture, int index, Material material)
        {
            this.index              = index;
            this.figurineType           = 1;
            this.material = material;
            SetupFigurine(furniture);
        }
    }
}
