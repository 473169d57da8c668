/*
 * Displays a character that the user can drag across the 12 by 14 isometric grid. SetAnimation
 * builds the character's visuals and an invisible touch area, forwards that area's pointer down
 * and up through this class's events, and places the character on the first free cell. StartPinch
 * resets the hold state, UpdatePinch makes the character follow the pointer each time it is
 * called, and EndPinch snaps it to the nearest cell.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Quavibex
{
	public class WorshipCharacterMain : WorshipCharacter
	{
		public static class ChildConstants
		{
			public const int MoveParamFrontLeftPick1 = 5;

			public const int MoveParamFrontLeftPick2 = 6;

			public const int MoveParamFrontRightPick1 = 7;

			public const int MoveParamFrontRightPick2 = 8;
		}

		private float pinchTimeLeft;

		/// <summary>
		/// Set once the 2.5-second hold has switched the animation, so that switch happens only
		/// once per pinch.
		/// </summary>
		private bool isSuffer = false;

		public event Action onPointerDownEvent;

		public event Action onPointerUpEvent;

		public void SetAnimation(long eightCrowId)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(SingletonComponent<AssetBundleService>.Instance.LoadAsset<GameObject>("Furniture/Animations/" + eightCrowId + "/" + eightCrowId + ".prefab", BundleCacheLevel.MIN, false));
			gameObject.transform.SetParent(base.gameObject.transform, false);
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localScale = Vector3.one;
			animater = gameObject.GetComponent<Animator>();
			// A fully clear Image still catches raycasts, so this half-scale child works as an
			// invisible touch area centred on the animation.
			GameObject gameObject2 = new GameObject("buttonObj");
			gameObject2.transform.SetParent(gameObject.transform);
			gameObject2.transform.localScale = new Vector2(0.5f, 0.5f);
			gameObject2.transform.localPosition = Vector3.zero;
			Image image = gameObject2.AddComponent<Image>();
			image.color = Color.clear;
			WorshipCharacterPinchDecision worshipCharacterPinchDecision = gameObject2.AddComponent<WorshipCharacterPinchDecision>();
			worshipCharacterPinchDecision.onPointerDownEvent += OnPointerDown;
			worshipCharacterPinchDecision.onPointerUpEvent += OnPointerUp;
			InitSetPosition();
		}

		public override void UpdatePinch()
		{
			Vector3 vector = Input.mousePosition;
			// The grid cell is computed from raw screen pixels. If the pointer is outside the 12
			// by 14 cells the method returns early, so the timer pauses and the character stops
			// following.
			double num = (vector.x - 548.0) / 72.0;
			double num2 = (495.0 - vector.y) / 38.0;
			double num3 = 0.0;
			double num4 = 0.0;
			num3 = System.Math.Ceiling(num + num2) - 1.0;
			num4 = System.Math.Ceiling(num2 - num) - 1.0;
			if (num3 < 0.0 || num4 < 0.0)
			{
				return;
			}
			if (num3 >= 12.0 || num4 >= 14.0)
			{
				return;
			}
			// Below 2.5 seconds only the timer advances. After that, course 1 or 2 sets Move to 6,
			// course 0 or 3 sets it to 8, and any other course sets 0.
			if (pinchTimeLeft < 2.5f)
			{
				pinchTimeLeft += Time.deltaTime;
			}
			else if (!isSuffer)
			{
				isSuffer = true;
				int num5 = 0;
				switch (course)
				{
				case 1:
				case 2:
					num5 = 6;
					break;
				case 0:
				case 3:
					num5 = 8;
					break;
				}
				animater.SetInteger("Move", num5);
			}
			Vector3 vector2 = Camera.main.ScreenToWorldPoint(vector);
			base.gameObject.transform.position = new Vector3(vector2.x, vector2.y, base.gameObject.transform.position.z);
		}

		public void StartPinch()
		{
			pinchTimeLeft = 0f;
			isSuffer = false;
			int num = 0;
			switch (course)
			{
			case 1:
			case 2:
				num = 5;
				break;
			case 0:
			case 3:
				num = 7;
				break;
			}
			animater.SetInteger("Move", num);
			scene = 4;
		}

		public void EndPinch()
		{
			Vector3 vector = Input.mousePosition;
			Vector3 vector2 = Camera.main.ScreenToWorldPoint(vector);
			double num = (vector2.x - WorshipMathChecker.Constants.StartPositionX) / 72.0;
			double num2 = (WorshipMathChecker.Constants.StartPositionY - vector2.y) / 38.0;
			// With num 0.3 and num2 0.9, GridX is ceil(1.2)-1 = 1 and GridY is ceil(0.6)-1 = 0.
			// Results outside the grid are clamped to the range 0..11 and 0..13.
			GridX = (int)System.Math.Ceiling(num + num2) - 1;
			GridY = (int)System.Math.Ceiling(num2 - num) - 1;
			if (GridX < 0)
			{
				GridX = 0;
			}
			else if (12 <= GridX)
			{
				GridX = 11;
			}
			if (GridY < 0)
			{
				GridY = 0;
			}
			else if (14 <= GridY)
			{
				GridY = 13;
			}
			SetSort();
			SetPosition();
			animater.SetInteger("Move", WorshipCharacter.Constants.CourceLabel[course]);
			scene = 1;
		}

		public override void InitSetPosition()
		{
			bool flag = false;
			// Takes the first cell without furniture, scanning in i-then-j order, and the flag
			// ends the outer loop. If every cell is taken, GridX and GridY keep their earlier
			// values.
			for (int i = 0; i < 12; i++)
			{
				if (flag)
				{
					break;
				}
				for (int j = 0; j < 14; j++)
				{
					if (grids[i][j].GetFurniture() == null)
					{
						flag = true;
						GridX = i;
						GridY = j;
						break;
					}
				}
			}
			RectTransform component = GetComponent<RectTransform>();
			// Placement uses integer arithmetic. For example, GridX 3 and GridY 1 give x = 505 +
			// 72 = 577 and y = -20 - 76 = -96.
			int x = 505 + (GridX - GridY) * 72 / 2;
			int y = -20 - (GridX + GridY) * 38 / 2;
			component.anchoredPosition = new Vector2(x, y);
			SetSort();
		}

		private void OnPointerDown()
		{
			if (this.onPointerDownEvent != null)
			{
				this.onPointerDownEvent();
			}
		}

		private void OnPointerUp()
		{
			if (this.onPointerUpEvent != null)
			{
				this.onPointerUpEvent();
			}
		}
	}
}
