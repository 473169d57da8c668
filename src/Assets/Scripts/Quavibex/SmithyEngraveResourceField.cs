/*
 * A cost panel that shows four needed resource amounts and a money amount for engraving, turning
 * each red when the user holds less. SetField compares them with the user's current resources and
 * caches two flags, one covering all four resources and one for money, which CheckResource and
 * CheckMoney return later. InitField resets both flags to true and the labels to zero, and the
 * money label may be absent.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
	/// <summary>
	/// 加工補填魔力フィールド.
	/// </summary>
	public class SmithyEngraveResourceField : MonoBehaviour
	{		
		/// <summary>
		/// A plain holder of needed amounts filled by callers; quantity holds the money cost.
		/// </summary>
		public class NeedResource
		{
			public int resource1;

			public int resource2;

			public int resource3;

			public int resource4;

			public int quantity;
		}

		/// <summary>魔力テキスト.</summary>
		[SerializeField]
		private Text resource1Text;

		[SerializeField]
		private Text resource2Text;

		[SerializeField]
		private Text resource3Text;

		[SerializeField]
		private Text resource4Text;

		/// <summary>資金テキスト.</summary>
		[SerializeField]
		private Text quantityText;

		/// <summary>必要リソース.</summary>
		private NeedResource resource;

		/// <summary>リソースが足りているかどうか.</summary>
		private bool isResource;

		/// <summary>資金が足りているかどうか.</summary>
		private bool isMoney;

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Setup()
		{
			InitField ();
		}

		/// <summary>
		/// フィールド初期化.
		/// </summary>
		public void InitField()
		{
			// The flags start true, so both checks pass before any cost is shown.
			isResource = true;
			isMoney = true;
			resource1Text.text = "0";
			resource1Text.color = Color.white;
			resource2Text.text = "0";
			resource2Text.color = Color.white;
			resource3Text.text = "0";
			resource3Text.color = Color.white;
			resource4Text.text = "0";
			resource4Text.color = Color.white;
			if (null != quantityText) {
				quantityText.text = "0";
			}
		}

		/// <summary>
		/// 表示設定.
		/// </summary>
		public void SetField(NeedResource resource)
		{
			// The flag is reset, then any failing resource forces it false; for example, enough of
			// resources 1, 2 and 4 but not 3 leaves it false.
			isResource = true;

			UserResource userResource = SingletonComponent<UserService>.Instance.resource;
			this.resource = resource;

			isResource = (SetText (resource1Text, userResource.resource1, this.resource.resource1) ? isResource : false);
			isResource = (SetText (resource2Text, userResource.resource2, this.resource.resource2) ? isResource : false);
			isResource = (SetText (resource3Text, userResource.resource3, this.resource.resource3) ? isResource : false);
			isResource = (SetText (resource4Text, userResource.resource4, this.resource.resource4) ? isResource : false);

			// Without a money label, isMoney keeps its previous value, which is true after
			// InitField.
			if( null != quantityText ){
				quantityText.text = this.resource.quantity.ToString();
				if (userResource.money >= this.resource.quantity) {
					quantityText.color = Color.white;
					isMoney = true;
				} else {
					quantityText.color = Color.red;
					isMoney = false;
				}
			}
		}

		/// <summary>
		/// Writes the needed amount and returns whether the held amount covers it; an equal amount
		/// counts as enough.
		/// </summary>
		private bool SetText(Text setText, long haveResource, int needResource) {
			bool isResource = true;
			setText.text = needResource.ToString ();
			if (haveResource >= needResource) {
				setText.color = Color.white;
				isResource = true;
			} else {
				setText.color = Color.red;
				isResource = false;
			}
			return isResource;
		}

		/// <summary>
		/// リソース判定.
		/// </summary>
		public bool CheckResource(){
			return isResource;
		}

		/// <summary>
		/// 資金判定.
		/// </summary>
		public bool CheckMoney(){
			return isMoney;
		}
	}
}
