/*
 * Furniture on the grid that can carry one other furniture item placed on top of it. The carried
 * item becomes a child of this object, with an offset computed from both items' footprints and
 * this item's heightPixel. Mirroring swaps width and depth. The put-item reset and commit methods
 * clear isSelect directly, without applying the 30-pixel lift.
 */
using UnityEngine;
using Quavibex.Models;

namespace Quavibex
{
	public class WorshipFurniture : WorshipFigurine
	{
		private WorshipFurniture putFurniture;

		private bool isPulFurniture;

		public void Setup(Figurine furniture, int index, Material material)
		{
			base.index = index;
			figurineType = 2;
			base.material = material;
			SetupFigurine(furniture);
		}

		public void SetPutFuniture()
		{
			SetPutFuniture(putFurniture);
		}

		public void SetPutFuniture(WorshipFurniture putFurniture)
		{
			if (putFurniture != null)
			{
				this.putFurniture = putFurniture;
				this.putFurniture.transform.SetParent(base.transform, false);
				// Index 1 puts the carried item after the "image" child that SetupFigurine
				// created, so it draws over this item's sprite.
				this.putFurniture.transform.SetSiblingIndex(1);
				this.putFurniture.SetPutFunitureFlag(true);
				SetPutFunitureGrid();
			}
		}

		private void SetPutFunitureGrid()
		{
			int num = figurine.gridWidth;
			int num2 = figurine.gridDepth;
			if (figurine.reversed == 1)
			{
				num = figurine.gridDepth;
				num2 = figurine.gridWidth;
			}
			Figurine putFigurine = putFurniture.GetSelectFigurine();
			if (putFigurine == null)
			{
				putFigurine = putFurniture.GetFigurine();
			}
			int num3 = putFigurine.gridWidth;
			int num4 = putFigurine.gridDepth;
			int num5 = num4 - num3;
			if (putFigurine.reversed == 1)
			{
				num3 = putFigurine.gridDepth;
				num4 = putFigurine.gridWidth;
			}
			// For a 2 by 2 base with heightPixel 40 and an unmirrored 1 by 1 item on top, x is 0
			// and y is (2+2-2)*19+40 = 78. Note that num5 uses the item's footprint before the
			// mirror swap.
			int num6 = (num2 - num) * 18;
			num6 -= (num4 - num3) * 18;
			int num7 = (num2 + num - 2) * 19 + figurine.heightPixel;
			num7 -= num5 * 9;
			RectTransform component = putFurniture.GetComponent<RectTransform>();
			component.anchoredPosition = new Vector2(num6, num7);
		}

		public bool CheckOnPutFuniture()
		{
			return putFurniture != null;
		}

		public WorshipFurniture GetOnPutFuniture()
		{
			return putFurniture;
		}

		public void RemoveOnPutFuniture()
		{
			if (putFurniture != null)
			{
				putFurniture = null;
			}
		}

		public void SetPutFunitureFlag(bool isSet)
		{
			isPulFurniture = isSet;
		}

		public bool GetPutFunitureFlag()
		{
			return isPulFurniture;
		}

		public void ResetPutSelectFigurine()
		{
			if (isSelect)
			{
				isSelect = false;
				ChangeRotation(figurine.reversed);
				selectFigurine = null;
			}
		}

		public void SettingPutFigurine()
		{
			if (isSelect && selectFigurine != null)
			{
				figurine = selectFigurine;
				selectFigurine = null;
				isSelect = false;
			}
		}
	}
}
