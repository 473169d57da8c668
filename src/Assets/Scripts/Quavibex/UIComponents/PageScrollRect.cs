using System;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ScrollRect that snaps horizontally to pages one grid cell plus spacing wide. Page indices are
/// zero or negative, because content x is index times page width. After a drag or tab click,
/// content is tweened to the page and callbacks report the target page. While no move is in
/// progress, Update pins content to the current page.
/// </summary>
public class PageScrollRect : ScrollRect {

	private int pageIndex;
	private float pageWidth;
	private int prevPageIndex;
	private bool isMove = false;

	private System.Action onBeginDragCallback;
	private System.Action<int> onEndDragCallback;
	private System.Action<int> afterMoveCallback;

	protected override void Awake(){
		base.Awake ();
		GridLayoutGroup layout = content.GetComponent<GridLayoutGroup> ();
		pageWidth = layout.cellSize.x + layout.spacing.x;
	}

	public void SetBeginDragCallback(System.Action callback){
		this.onBeginDragCallback = callback;
	}

	public void SetEndDragCallback(System.Action<int> callback){
		this.onEndDragCallback = callback;
	}

	public void SetAfterMoveCallback(System.Action<int> callback){
		this.afterMoveCallback = callback;
	}

	void Update(){
		if(!isMove){
			content.anchoredPosition = new Vector2 (pageIndex * pageWidth, content.anchoredPosition.y);
		}
	}

	public override void OnBeginDrag(PointerEventData eventData){
		this.isMove = true;

		if (this.onBeginDragCallback != null) {
			this.onBeginDragCallback ();
		}
		
		base.OnBeginDrag (eventData);
	}

	public override void OnEndDrag (PointerEventData eventData){
		base.OnEndDrag (eventData);
		StopMovement ();

		// For example, with pageWidth 200, an x of -430 rounds to page -2.
		pageIndex = Mathf.RoundToInt(this.content.anchoredPosition.x / pageWidth);

		// If rounding lands on the same page, a last-frame delta of at least 5 pixels moves one
		// page in the drag direction, so a quick flick still turns the page.
		if (pageIndex == prevPageIndex) {
			if (Mathf.Abs (eventData.delta.x) >= 5) {
				pageIndex += (int)Mathf.Sign (eventData.delta.x);
			}
		}

		// The index is clamped to 0 .. -(childCount - 1); with 5 children that is -4 to 0.
		pageIndex = 0 < pageIndex ? 0 : pageIndex;
		pageIndex = pageIndex <= (-1 * this.content.transform.childCount) ? (-1 * this.content.transform.childCount) + 1 : pageIndex; 

		float pos = pageIndex * pageWidth;

		if (this.onEndDragCallback != null) {
			this.onEndDragCallback (pageIndex);
		}

		// Copied before prevPageIndex is overwritten, since the tween callback runs later.
		int lastPageIndex = prevPageIndex;
		Uween.TweenX.Add(this.content.gameObject, 0.1f,pos).Then(() => {
			this.isMove = false;
			if(this.afterMoveCallback != null && lastPageIndex != pageIndex){
				this.afterMoveCallback(pageIndex);
			}
		});

		prevPageIndex = pageIndex;
	}

	public void OnClickTab(int pageNum){
		this.isMove = true;
		float pos = pageNum * pageWidth;
		if (this.onEndDragCallback != null && prevPageIndex != pageNum) {
			this.onEndDragCallback (pageNum);
		}

		int lastPageIndex = prevPageIndex;
		Uween.TweenX.Add(this.content.gameObject, 0.1f,pos).Then(() => {
			this.isMove = false;
			if(this.afterMoveCallback != null && lastPageIndex != pageNum){
				this.afterMoveCallback(pageNum);
			}
		});
		pageIndex = pageNum;

		prevPageIndex = pageNum;
	} 

	public int GetPageIndex(){
		return this.pageIndex;
	}

}
