/*
 * Chapter button on the scenario collection chapter screen whose sprite is picked by chapter
 * number. A hover image toggles with the pointer, and a click opens the story list for that
 * chapter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using Quavibex.Development;

namespace Quavibex
{ 
	public class ChapterIcon : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
	{
		Button button;
		public Button Button
		{
			get
			{
				return (null == button) ? button = GetComponent<Button>() : button;
			}
		}
		[SerializeField] private Image mouseOnImage;

		public void Initialize(ScenarioCollectionSelectChapterView.Context context ,string chapterId ,string chapterName ,List<JsonObject> stories)
		{
			// chapterId must parse as an int, since int.Parse throws otherwise.
			Button.image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>
				(ImageHelper.GetChapterButtonIconPath(int.Parse(chapterId)),BundleCacheLevel.MIN);
			Button.OnClickAsObservable().Subscribe(_ =>
				{
					// Carries the chapter screen's part and chapter lists forward with false as
					// the last argument, where the talk view's return path passes true.
					var sendData = new ScenarioCollectionSelectStoryView.Context(context.parts , context.partId , context.chapters , chapterId , chapterName , stories,false);
					SingletonComponent<ViewService>.Instance.ChangeView(sendData);
				});
		}


		public void OnPointerEnter(PointerEventData eventData)
		{
			mouseOnImage.gameObject.SetActive(true);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			mouseOnImage.gameObject.SetActive(false);
		}
	}
}
