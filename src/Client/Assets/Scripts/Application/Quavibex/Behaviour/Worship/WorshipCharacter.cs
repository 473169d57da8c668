/*
 * Moves a UI character across an isometric 12×14 grid one cell at a time, using a per-frame state
 * machine in Update. Setup stores the shared grid and sprite lists and switches to the choosing
 * state. UpdateChange picks an open neighbouring cell, and UpdateMove slides the RectTransform
 * toward it over 60 frames. It then commits the grid coordinates, snaps the position and reorders
 * the sibling index so the character draws after the objects behind it. Subclasses hook in through
 * InitSetPosition, SubUpdate, SubUpdateMove and UpdatePinch, and must assign animater before the
 * first choice runs.
 */
using UnityEngine;
using System.Collections.Generic;
using Quavibex.Models;

namespace Quavibex
{
	public class WorshipCharacter : MonoBehaviour
	{
		protected static class Constants
		{
			public const int FrameCount 	= 60;
			/// <summary>
			/// 60 frames × 0.6 = 36 px and 60 × 0.31666666 ≈ 19 px, half of a cell's 72 × 38 pixel
			/// size, so one step lands on the next cell's position.
			/// </summary>
			public const float MoveX 	= 0.6f;
			public const float MoveY	= (0.31666666f);

			public const int SceneLoad			= 0;
			public const int SceneChange		= 1;
			public const int SceneMove			= 2;
			public const int SceneStop			= 3;
			public const int ScenePinch 		= 4;

			public const int CourceRight 		= 0;
			public const int CourceDown			= 1;
			public const int CourceLeft			= 2;
			public const int CourceUp 			= 3;

			/// <summary>
			/// Animator "Move" values indexed by course: Right→2, Down→1, Left→3, Up→4, the same
			/// numbers as the MoveParam constants below.
			/// </summary>
			public static readonly int[] CourceLabel = new int[]
												{2,
												 1,
												 3,
												 4};
			
			public const double StartPositionX  = 548;
			public const double StartPositionY  = 495;
			public const double MathHeightPixel = 38f;
			public const double MathWidthPixel  = 72f;

			public const int MoveParamFrontLeft  = 1;
			public const int MoveParamFrontRight = 2;
			public const int MoveParamBackLeft   = 3;
			public const int MoveParamBackRight  = 4;
		}

		protected int GridX { set; get; }
		protected int GridY { set; get; }

		private List<WorshipFigurine> 			furnitureList;
		private List<WorshipCharacterFuniture>	moveFunitureList;
		private WorshipCharacterMain			mainChar;
		protected WorshipGridData[][] 			grids;  //パレットのグリッド情報

		protected int course;
		/// <summary>
		/// Preferred course for the next choice, where -1 means none; UpdateChange uses it only if
		/// that direction is still open.
		/// </summary>
		protected int saveCourse;
		protected int scene;
		private int count;


		protected Animator 	animater;

		public int GetGridX(){
			return GridX;
		}

		public int GetGridY(){
			return GridY;
		}

		private void Awake(){
			count      = 0;
			course     = 0;
			// SceneLoad (0) has no case in Update, so the character stays idle until Setup
			// switches to SceneChange.
			scene      = 0;
			saveCourse = -1;
		}

		public void Setup(WorshipGridData[][] grids, List<WorshipFigurine> furnitureList, List<WorshipCharacterFuniture> moveFunitureList, WorshipCharacterMain mainChar){

			this.moveFunitureList 	= moveFunitureList;
			this.mainChar           = mainChar;
			this.furnitureList 	    = furnitureList;
			this.grids				= grids;

			scene = Constants.SceneChange;
			InitSetPosition();
		}

		public virtual void InitSetPosition(){
		}

		public void Update()
		{
			switch(scene){
				case Constants.SceneChange:
				UpdateChange();
				break;

				case Constants.SceneMove:
				UpdateMove();
				break;

				case Constants.SceneStop:
				UpdateStop();
				break;

				case Constants.ScenePinch:
				UpdatePinch();
				break;
			}
			SubUpdate();
		}

		public virtual void SubUpdate(){
		}

		private void UpdateChange()
		{
			System.Random	rndm = new System.Random();

			// Candidate courses are neighbours inside the 0–11 by 0–13 grid whose state lacks bit
			// 0x02, checked in the order left, right, up, down.
			List<int> courseList = new List<int>();
			//左をみる
			if (0 < GridX) {
				int state = grids[GridX - 1][GridY].GetState();
				if ((state & 0x02) == 0) {
					courseList.Add(Constants.CourceLeft);
				}
			}
			//右をみる
			if (GridX < 11) {
				int state = grids[GridX + 1][GridY].GetState();
				if ((state & 0x02) == 0) {
					courseList.Add(Constants.CourceRight);
				}
			}
			if (0 < GridY) {
				int state = grids[GridX][GridY - 1].GetState();
				if ((state & 0x02) == 0) {
					courseList.Add(Constants.CourceUp);
				}
			}
			if (GridY < 13) {
				int state = grids[GridX][GridY + 1].GetState();
				if ((state & 0x02) == 0) {
					courseList.Add(Constants.CourceDown);
				}
			}
			
			// With no open neighbour the scene stays SceneChange, so the check repeats every frame
			// until a cell opens.
			if (courseList.Count == 0) {
				return ;
			}

			bool	nextFlg = false;
			// A saved course wins only if it is among the candidates; otherwise a uniform random
			// pick is made.
			if (saveCourse != -1) {
				for (int i = 0; i < courseList.Count; i++) {
					if (courseList[i] == saveCourse) {
						course  = saveCourse;
						nextFlg = true;
						break;
					}
				}
			}

			if (nextFlg == false) {
				int ran = rndm.Next(0, courseList.Count);
				course = courseList[ran];
			}

			animater.SetInteger("Move" , Constants.CourceLabel[course]);

			scene  = Constants.SceneMove;
			count  = 0;
			// Clearing the saved course limits the preference to a single step.
			saveCourse = -1;
		}

		private void UpdateMove()
		{
			// Movement is per frame, not per second, so a step always takes 60 Update calls
			// whatever the frame rate.
			if(Constants.FrameCount > count){
				RectTransform rectTransform = this.GetComponent<RectTransform>();
				Vector2 vector2 = rectTransform.anchoredPosition;
				switch(course){
					case Constants.CourceRight:
					vector2.x += Constants.MoveX;
					vector2.y -= Constants.MoveY;
					break;
					case Constants.CourceDown:
					vector2.x -= Constants.MoveX;
					vector2.y -= Constants.MoveY;
					break;
					case Constants.CourceLeft:
					vector2.x -= Constants.MoveX;
					vector2.y += Constants.MoveY;
					break;
					case Constants.CourceUp:
					vector2.x += Constants.MoveX;
					vector2.y += Constants.MoveY;
					break;
				}
				rectTransform.anchoredPosition = vector2;
				count ++;
			}else{
				//アトリビュじゃグリット上の変数変更
				switch(course){
					case Constants.CourceRight:
					GridX ++;
					break;

					case Constants.CourceDown:
					GridY ++;
					break;

					case Constants.CourceLeft:
					GridX --;
					break;

					case Constants.CourceUp:
					GridY --;
					break;
				}
				// After the grid moves, SetSort reorders drawing and SetPosition snaps to the
				// exact cell, removing float drift from the 60 small steps.
				SetSort();
				SetPosition();
				SubUpdateMove();
				scene = Constants.SceneChange;
			}
			SubUpdate();
		}

      public virtual void SubUpdateMove()
      {
      }

		/// <summary>
		/// Finds the highest sibling index among things behind this cell. These are figurines in
		/// blocked cells with x ≤ GridX and y ≤ GridY, plus other moving figures or the main
		/// character lying strictly behind on both axes. The result stays 0 when nothing is found,
		/// which sends this object to the front of the sibling list.
		/// </summary>
		protected void SetSort(){
			int clearIndex = 0;
			for(int i = 0; i <= GridX; i++){
				for(int j = 0; j <= GridY; j++){
					int state = grids[i][j].GetState();
					if((state & 0x02) == 0x02){
						int oIndex  = grids[i][j].GetFurnitureIndex();
						if(furnitureList[oIndex] != null){
							int index = furnitureList[oIndex].transform.GetSiblingIndex();
							clearIndex = clearIndex < index ? index : clearIndex;
						}
					}
				}
			}

            if(moveFunitureList != null)
            {
                for (int i = 0; i < moveFunitureList.Count; i++)
                {                    
                    if(moveFunitureList[i] != null)
                    {
                        if(moveFunitureList[i].gameObject != this.gameObject)
                        {
                            if( GridX > moveFunitureList[i].GetGridX() && GridY > moveFunitureList[i].GetGridY())
                            {
                                int index = moveFunitureList[i].transform.GetSiblingIndex();
                                clearIndex = clearIndex < index ? index : clearIndex;
                            }
                        }
                    }
                }
            }

			if(mainChar != null && mainChar.gameObject != this.gameObject){
                if (GridX > mainChar.GetGridX() && GridY > mainChar.GetGridY()){
                    int index = mainChar.transform.GetSiblingIndex();
                    clearIndex = clearIndex < index ? index : clearIndex;
                }
			}

			// Moving to a lower index would land before that object, so one is added to sit just
			// after it. Moving up needs no adjustment because removing this object shifts the
			// others down. Example: own index 5 and max 2 gives 3; own index 2 and max 6 gives 6.
			if (0 < clearIndex && clearIndex < this.transform.GetSiblingIndex()) {
				clearIndex ++;
			}

			if(clearIndex != this.transform.GetSiblingIndex()){
				this.transform.SetSiblingIndex(clearIndex);
			}
		}


		private void UpdateStop(){

		}

		public virtual void UpdatePinch(){
			
		}

		/// <summary>
		/// Isometric placement: GridX=2, GridY=1 gives x = 505 + 72/2 = 541 and y = -20 - 114/2 =
		/// -77.
		/// </summary>
		protected void SetPosition(){
			RectTransform rectTransform = this.GetComponent<RectTransform>();
			int x = 505 + ((GridX - GridY) * 72) / 2;
			int y = -20 - ((GridX + GridY) * 38) / 2;
			rectTransform.anchoredPosition = new Vector2(x, y);
		}
	}
}
