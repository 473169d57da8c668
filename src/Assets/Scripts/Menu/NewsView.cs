using UnityEngine;

namespace Quavibex
{
	/// <summary>
	/// お知らせ・お問い合わせ等のページ表示.
	/// 空の GameObject に付けて SetCategory で種類を選ぶと、そのページを WebViewPlayer で開き、
	/// 閉じられたら自身の GameObject を破棄する.
	/// </summary>
	public class NewsView : MonoBehaviour
	{
		/// <summary>ページの種類.</summary>
		public enum Category
		{
			News,
			Contact,
			Ident,
			Link,
		}

		private Category category = Category.News;

		public void SetCategory(Category category)
		{
			this.category = category;
		}

		private void Start()
		{
			var general = ConfigService.Instance.General;
			var url = PathHelper.Combine(general.AppUri, general.OSPlatformPath, category.ToString().ToLower());
			gameObject.AddComponent<WebViewPlayer>().Open(url);
		}

		private void Update()
		{
			// WebViewPlayer が閉じた (WebViewObject が破棄された) ら自身も破棄
			if (GetComponent<WebViewObject>() == null)
			{
				Destroy(gameObject);
			}
		}
	}
}
