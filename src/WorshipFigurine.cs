/*
 * Places a figurine sprite on an isometric grid and handles selection, move previews and
 * mirroring. The figurine field holds the committed placement, and selectFigurine is a clone
 * edited while the item is selected. The clone is either committed with SettingFigurine or dropped
 * with ResetSelectFigurine. While selected, the item sits 30 pixels higher than its cell position.
 * SetState tints the image through the material's _Additive colour and switches between the
 * animation object and the static sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using System;

namespace Quavibex
{
	public class WorshipFigurine : MonoBehaviour
	{
		/// <summary>
		/// The position and pivot code below uses literals equal to these values: 72 by 38 pixel
		/// cells, origin (505, -20), a 12 by 14 grid, a lift of 30 and a pivot height of 18.
		/// </summary>
		public static class Constants
		{
			public const double MathHeightPixel = 38.0;

			public const double MathWidthPixel = 72.0;

			public const double StartPositionX = 505.0;

			public const double StartPositionY = -20.0;

			public const int MathWidthCount = 12;

			public const int MathHeightCount = 14;

			public const int SelectUpY = 30;

			public const int PivotHeight = 18;

			public const int StateNormal = 0;

			public const int StateSelect = 1;

			public const int StateCanSet = 2;

			public const int StateNoCanSet = 3;

			public const int WindowStateNormal = StateNormal;

			public const int WindowStateSelect = StateSelect;

			public const int WindowStateVisible = StateCanSet;

			public const int WindowStateInVisible = StateNoCanSet;

			public const int FigurineTypeCarpet = WorshipGridData.Constants.TypeCarpet;

			public const int FigurineTypeFurniture = WorshipGridData.Constants.TypeFurniture;

			public const int Reversed = Figurine.Constants.TypeReversedMirror;

			public const int FurnitureTypeFurniture = Figurine.Constants.TypeFigurinePossess;

			public const int FurnitureTypePutFunriture = Figurine.Constants.TypeFigurinePut;

			public const int FurnitureTypeMove = Figurine.Constants.TypeFigurineMove;
		}

		protected Image image;

		protected Figurine figurine;

		protected Figurine selectFigurine;

		protected bool isSelect;

		protected int figurineType;

		protected int index;

		protected Material material;

		protected GameObject parentObject;

		protected GameObject animetion;

		protected int state;

		private void Awake()
		{
			isSelect = false;
			state = 0;
		}

		private void Update()
		{
			if (state != 0)
			{
				// PingPong keeps t between 0 and 0.5, so the alpha pulses between 1 and 1 + (0.3 -
				// 1) * 0.5 = 0.65.
				float t = Mathf.PingPong(Time.time, 0.5f);
				Color b = new Color(1f, 1f, 1f, 0.3f);
				image.color = Color.Lerp(Color.white, b, t);
			}
		}

		public void SetState(int state)
		{
			this.state = state;
			// States other than 1, 2 and 3, including 0, leave this as the all-zero default Color.
			// Only state 0 shows the animation object and hides the sprite behind it.
			Color color = default(Color);
			switch (this.state)
			{
			case 1:
				color = new Color(0.353f, 0.353f, 0.353f, 1f);
				break;
			case 2:
				color = new Color(0f, 0.4f, 0.067f, 1f);
				break;
			case 3:
				color = new Color(0.671f, 0f, 0f, 1f);
				break;
			}
			image.material.SetColor("_Additive", color);
			if (this.state == 0)
			{
				image.color = Color.white;
				if (animetion != null)
				{
					animetion.SetActive(true);
					image.color = Color.clear;
				}
			}
			else if (animetion != null)
			{
				animetion.SetActive(false);
				image.color = Color.white;
			}
		}

		protected void SetupFigurine(Figurine figurine)
		{
			this.figurine = figurine;
			parentObject = new GameObject("image");
			parentObject.transform.SetParent(base.gameObject.transform, false);
			image = parentObject.AddComponent<Image>();
			RectTransform component = parentObject.GetComponent<RectTransform>();
			component.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0f, 0f);
			component.pivot = new Vector2(0.5f, 0f);
			parentObject.transform.localPosition = Vector3.zero;
			// The material must already be set, as the subclass Setup does before calling this
			// method.
			image.material = material;
			if (this.figurine.reversed == 1)
			{
				Vector3 eulerAngles = image.transform.eulerAngles;
				eulerAngles.y = 180f;
				image.transform.eulerAngles = eulerAngles;
			}
			image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetFurniturePath(long.Parse(figurine.iconId)), BundleCacheLevel.MIN, false);
			if (figurine.animationFlg == 1)
			{
				animetion = UnityEngine.Object.Instantiate(SingletonComponent<AssetBundleService>.Instance.LoadAsset<GameObject>(ImageHelper.GetFurnitureAnimetionPath(long.Parse(figurine.iconId)), BundleCacheLevel.MIN, false));
				animetion.transform.SetParent(parentObject.transform, false);
				animetion.transform.localPosition = Vector3.zero;
				animetion.transform.localScale = Vector3.one;
				image.color = Color.clear;
			}
			// SetNativeSize has to run before SetPivot, because SetPivot reads the sizeDelta that
			// it produces.
			image.SetNativeSize();
			SetPivot();
			SetPosition();
		}

		public void UpdateFigurine(Figurine figurine)
		{
			this.figurine = figurine;
			SetPivot();
			SetPosition();
		}

		public void MoveSelectFigurine(Vector2 vec2)
		{
			if (isSelect)
			{
				if (selectFigurine == null)
				{
					selectFigurine = figurine.Clone();
				}
				selectFigurine.gridX = (int)vec2.x;
				selectFigurine.gridY = (int)vec2.y;
				RectTransform component = GetComponent<RectTransform>();
				int x = 505 + (selectFigurine.gridX - selectFigurine.gridY) * 72 / 2;
				// This matches the SetPosition formula plus the 30-pixel selection lift, so the
				// preview follows the cell passed in vec2.
				int y = -20 - (selectFigurine.gridX + selectFigurine.gridY) * 38 / 2 + 30;
				component.anchoredPosition = new Vector2(x, y);
			}
		}

		public void ResetSelectFigurine()
		{
			if (isSelect)
			{
				// ChangeSelect lowers the item by 30 and re-clones selectFigurine. SetPosition and
				// the rotation call then restore the committed cell and mirroring before the clone
				// is dropped.
				ChangeSelect(false);
				SetPosition();
				ChangeRotation(figurine.reversed);
				selectFigurine = null;
			}
		}

		public void SettingFigurine()
		{
			if (isSelect)
			{
				if (selectFigurine != null)
				{
					// The preview is committed first, so ChangeSelect lowers the item from the
					// previewed spot and then leaves selectFigurine as a fresh clone of the new
					// figurine.
					figurine = selectFigurine;
					selectFigurine = null;
				}
				ChangeSelect(false);
			}
		}

		protected void SetPivot()
		{
			Vector2 sizeDelta = parentObject.transform.GetComponent<RectTransform>().sizeDelta;
			int num = figurine.gridDepth - figurine.gridWidth;
			// For a 144 by 100 sprite with gridDepth 3 and gridWidth 1, num is 2. The pivot x is
			// then 0.5 - 18/144*2 = 0.25 and the pivot y is 18/100 = 0.18.
			float x = 0.5f - (float)(18.0 / (double)sizeDelta.x * (double)num);
			float y = (float)(18.0 / (double)sizeDelta.y);
			parentObject.GetComponent<RectTransform>().pivot = new Vector2(x, y);
		}

		public void SetPosition()
		{
			if (figurine != null)
			{
				RectTransform component = GetComponent<RectTransform>();
				int x = 505 + (figurine.gridX - figurine.gridY) * 72 / 2;
				int y = -20 - (figurine.gridX + figurine.gridY) * 38 / 2;
				component.anchoredPosition = new Vector2(x, y);
			}
		}

		public void ChangeSelect(bool isSelect)
		{
			// Calls that do not change the flag return early, so the 30-pixel lift is never
			// applied twice.
			if (this.isSelect != isSelect)
			{
				this.isSelect = isSelect;
				RectTransform component = GetComponent<RectTransform>();
				Vector2 anchoredPosition = component.anchoredPosition;
				if (this.isSelect)
				{
					anchoredPosition.y += 30f;
				}
				else
				{
					anchoredPosition.y -= 30f;
				}
				component.anchoredPosition = anchoredPosition;
				selectFigurine = figurine.Clone();
			}
		}

		public void ChangeRotation()
		{
			int rotationType = 0;
			Figurine figurine = ((selectFigurine == null) ? this.figurine : selectFigurine);
			if (figurine != null)
			{
				int reversed;
				if (figurine.reversed == 0)
				{
					reversed = 1;
				}
				else
				{
					reversed = 0;
				}
				rotationType = reversed;
			}
			ChangeRotation(rotationType);
		}

		public void ChangeRotation(int rotationType)
		{
			if (selectFigurine == null)
			{
				selectFigurine = figurine.Clone();
			}
			selectFigurine.reversed = rotationType;
			Vector3 eulerAngles = parentObject.transform.eulerAngles;
			// Only 0 and 1 change the image child's rotation. Any other value is stored but leaves
			// the current angle unchanged.
			if (selectFigurine.reversed == 0)
			{
				eulerAngles.y = 0f;
			}
			else if (selectFigurine.reversed == 1)
			{
				eulerAngles.y = 180f;
			}
			parentObject.transform.eulerAngles = eulerAngles;
		}

		public Figurine GetFigurine()
		{
			return figurine;
		}

		public Figurine GetSelectFigurine()
		{
			return selectFigurine;
		}

		public int GetFigurineType()
		{
			return figurineType;
		}

		public int GetIndex()
		{
			return index;
		}
	}
}
