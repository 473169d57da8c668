/*
 * Turns a placed figurine into a wandering, selectable character on the grid. Callers set the cell
 * with SetGrid and build the visuals with SetAnimation (animation prefab, Animator and an
 * invisible click target) before the base Setup runs. Selection lifts the sprite 30 px and sends
 * drags into a pending copy of the model (selectFigurine). SettingFigurine commits that copy and
 * resumes walking, and ResetSelectFigurine discards it. SetState tints the sprite and pauses
 * movement.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace Quavibex
{
	public class WorshipCharacterFuniture : WorshipCharacter
	{
		public static class ChildConstants { 
			public const int SelectUpY = 30;

			public const double MathHeightPixel = 38f;
			public const double MathWidthPixel  = 72f;

			public const double StartPositionX  = 505;
			public const double StartPositionY  = -20;

			public const int StateNormal = 0;
			public const int StateSelect = 1;
			public const int StateMove   = 2;
		}

		public event Action<WorshipCharacterFuniture> onPointerDownEvent;

		private GameObject 		animeObject;
		private Image 			image;

		private Image 			clickImage;

		private bool			isSelect;


		private Quavibex.Models.Figurine		figurine;
		private Quavibex.Models.Figurine  	selectFigurine;
		private int				state;
		private int				index;
		private int mainIndex;
		/// <summary>
		/// True while the sprite is mirrored 180° about Y by ChangeRotation; cleared whenever
		/// selection begins.
		/// </summary>
		private bool			isReversed;

		//作成
		private void Awake(){
			isSelect   = false;
			isReversed = false;

			saveCourse = -1;
			course     = Constants.CourceDown;  // 現在
			state  =  0;
		}

		public void SetAnimation(global::Quavibex.Models.Figurine figurine, int index, int mainIndex){
			this.figurine = figurine;
			this.index    = index;
			this.mainIndex = mainIndex;
			// The pending copy receives drag positions, so the committed model is untouched until
			// SettingFigurine.
			selectFigurine = this.figurine.Clone();
			animeObject = GameObject.Instantiate (SingletonComponent<AssetBundleService>.Instance.LoadAsset<GameObject>(ImageHelper.GetFurnitureAnimetionPath(long.Parse(figurine.iconId))));
			animeObject.transform.SetParent(this.gameObject.transform,false);
			animeObject.transform.localPosition = Vector3.zero;
			animeObject.transform.localScale = Vector3.one;
			animater = animeObject.GetComponent<Animator>();


			// A transparent half-scale Image child catches clicks; its pinch component forwards
			// pointer-down to OnPointerDown, which raises onPointerDownEvent with this figure.
			GameObject obj = new GameObject("buttonObj");
			obj.transform.SetParent(animeObject.transform);
			obj.transform.localScale = new Vector2(0.5f, 0.5f);
			obj.transform.localPosition = Vector3.zero;
			clickImage = obj.AddComponent<Image>();
			clickImage.color = Color.clear;
			WorshipCharacterPinchDecision pinchDecision = obj.AddComponent<WorshipCharacterPinchDecision>();
			pinchDecision.onPointerDownEvent += OnPointerDown;

			image = animeObject.GetComponent<Image>();
		}

		public void SetGrid(int x, int y){
            GridX = x;
            GridY = y;
		}

		public override void SubUpdate(){
			
            if(state == ChildConstants.StateNormal)
            {
                return;
            }

			// Alpha oscillates between 1 and 0.65 with a one-second period while the state is
			// Select or Move.
			float t = Mathf.PingPong(Time.time , 0.5f);
			Color targetColor = new Color(1.0f , 1.0f , 1.0f , 0.3f);
			image.color = Color.Lerp(Color.white, targetColor, t);
		}

		/// <summary>
		/// Normal writes black to the material's _Additive colour. Select (grey) and Move (green)
		/// also stop wandering, and Move also stops the click target from receiving raycasts.
		/// </summary>
		public void SetState(int state){
			this.state = state;
			Color color = new Color();
			switch(this.state)
			{
				case ChildConstants.StateNormal: color = new Color(0f , 0f , 0f , 1f); break;
				case ChildConstants.StateSelect: color = new Color(0.353f, 0.353f, 0.353f, 1f); scene = Constants.SceneStop; break;
				case ChildConstants.StateMove:   color = new Color(0.0f, 0.4f, 0.067f, 1f); scene = Constants.SceneStop;clickImage.raycastTarget = false; break;
			}
			image.material.SetColor ("_Additive", color);
		}

		public Quavibex.Models.Figurine GetFigurine(){
			return figurine;
		}

		public Quavibex.Models.Figurine GetSelectFigurine() {
			return selectFigurine;
		}

		public void SetMaterial(Material material){
			image.material = material;
		}

		/// <summary>
		/// Cancels a pending move: drops the lift if selected, points the pending copy back at the
		/// current cell, snaps into place, un-mirrors, and restores colour, clicks and wandering.
		/// </summary>
		public void ResetSelectFigurine() {
			ChangeSelect(false);
			selectFigurine.gridX = GridX;
			selectFigurine.gridY = GridY;
			SetPosition();
			saveCourse = -1;

			Vector3 euler = this.gameObject.transform.eulerAngles;
			euler.y = 0.0f;
			this.gameObject.transform.eulerAngles = euler;

			image.color = Color.white;
			clickImage.raycastTarget = true;
			scene  = Constants.SceneChange;
		}

		/// <summary>
		/// Does nothing unless selected; the pending copy becomes the model, its cell becomes the
		/// grid position, and the current walking direction is saved as the preferred next course.
		/// </summary>
		public void SettingFigurine() {
		
			if (isSelect == false) {
				return ;
			}

			if(selectFigurine != null){
				figurine = selectFigurine;
			}
			ChangeSelect(false);
			GridX = selectFigurine.gridX;
			GridY = selectFigurine.gridY;
			if(isReversed){
				// Mirroring flips screen x, so Right's motion (x+, y−) appears as Down's (x−, y−)
				// and Left's as Up's; the saved course is mapped to match what was shown.
				switch(course)
				{
					case Constants.CourceRight: saveCourse = Constants.CourceDown; break;
					case Constants.CourceDown:    saveCourse = Constants.CourceRight; break;
					case Constants.CourceLeft: saveCourse = Constants.CourceUp; break;
					case Constants.CourceUp:      saveCourse = Constants.CourceLeft; break;
				}

			}else{
				saveCourse = course;
			}
			SetSort();
			SetPosition();

			Vector3 euler = this.gameObject.transform.eulerAngles;
			euler.y = 0.0f;
			this.gameObject.transform.eulerAngles = euler;

			image.color = Color.white;
			clickImage.raycastTarget = true;
			scene  = Constants.SceneChange;
		}

		/// <summary>
		/// Coordinates are truncated to int: (3.7, 2.2) becomes cell (3, 2), giving x = 541 and y =
		/// -20 - 95 + 30 = -85, lifted like a selected sprite.
		/// </summary>
		public void MoveSelectFigurine(Vector2 vec2) {
			if (isSelect == false) {
				return ;
			}
			selectFigurine.gridX = (int)vec2.x;
			selectFigurine.gridY = (int)vec2.y;


			RectTransform rectTransform = this.GetComponent<RectTransform>();
			int x = 505 + ((selectFigurine.gridX - selectFigurine.gridY) * 72) / 2;
			int y = -20 - ((selectFigurine.gridX + selectFigurine.gridY) * 38) / 2;
			y +=30;
			rectTransform.anchoredPosition = new Vector2(x, y);

		}

		public void ChangeRotation() {
			Vector3 euler = this.gameObject.transform.eulerAngles;
			if(isReversed){
				euler.y = 0.0f;
			}else{
				euler.y = 180.0f;
			}
			this.gameObject.transform.eulerAngles = euler;

			isReversed = !isReversed;
		}

		/// <summary>
		/// Returns early for an unchanged value, so the ±30 lift is never applied twice.
		/// </summary>
		public void ChangeSelect(bool isSelect) {
			if (this.isSelect == isSelect) {
				return ;
			}

			this.isSelect = isSelect;

			if (this.isSelect == true) {
				isReversed = false;
			}

			RectTransform rectTransform = this.GetComponent<RectTransform>();
			Vector2 vector2 = rectTransform.anchoredPosition;
			if (this.isSelect == true) {
				vector2.y += 30.0f;
			} else {
				vector2.y -= 30.0f;
			}
			rectTransform.anchoredPosition = vector2;
		}

		/// <summary>
		/// Called from base Setup; places the sprite on the cell given by SetGrid, then sorts.
		/// </summary>
		public override void InitSetPosition(){
			RectTransform rectTransform = this.GetComponent<RectTransform>();
			int x = 505 + ((GridX - GridY) * 72) / 2;
			int y = -20 - ((GridX + GridY) * 38) / 2;
			rectTransform.anchoredPosition = new Vector2(x, y);
			SetSort();
		}

		/// <summary>
		/// Keeps the pending copy on the figure's current cell after each completed step, so a
		/// selection starts from where the figure stands.
		/// </summary>
		public override void SubUpdateMove(){
                selectFigurine.gridX = GridX;
                selectFigurine.gridY = GridY;
		}

		public void CorrectSet() {
			SetPosition();
		}

		private void OnPointerDown() {
			if (onPointerDownEvent == null) {
				return ;
			}
			onPointerDownEvent(this);
		}

		public int GetIndex() {
			return index;
		}

		public int GetMainIndex() {
			return mainIndex;
		}
	}
}
