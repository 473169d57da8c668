/*
 * A cost panel that also shows how far the user falls short of each of four resources, and the
 * user's money beside the money cost. SetField reads the user's current resources, writes the
 * needed and shortage labels, and caches whether all resources and the money suffice, for
 * CheckResource and CheckMoney. InitField zeroes every label and resets both flags to true. Every
 * label is accessed without a null check, so all must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
	/// <summary>
	/// 加工補填魔力フィールド.
	/// </summary>
	public class SmithyEngraveResourceMagicField : MonoBehaviour
	{		
		/// <summary>魔力テキスト.</summary>
		[SerializeField]
		private Text resource1Text;

		[SerializeField]
		private Text resource2Text;

		[SerializeField]
		private Text resource3Text;

		[SerializeField]
		private Text resource4Text;

		/// <summary>不足リソース.</summary>
		[SerializeField]
		private Text shortageResource1Text;

		[SerializeField]
		private Text shortageResource2Text;

		[SerializeField]
		private Text shortageResource3Text;

		[SerializeField]
		private Text shortageResource4Text;

		/// <summary>資金テキスト.</summary>
		[SerializeField]
		private Text quantityText;

		/// <summary>所持テキスト.</summary>
		[SerializeField]
		private Text ownedText;

		/// <summary>必要リソース.</summary>
		private SmithyEngraveResourceField.NeedResource resource;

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
			resource2Text.text = "0";
			resource3Text.text = "0";
			resource4Text.text = "0";
			quantityText.text = "0";
			ownedText.text = "0";

			shortageResource1Text.text = "0";
			shortageResource2Text.text = "0";
			shortageResource3Text.text = "0";
			shortageResource4Text.text = "0";
		}

		/// <summary>
		/// 表示設定.
		/// </summary>
		public void SetField(SmithyEngraveResourceField.NeedResource resource)
		{
			UserResource userResource = SingletonComponent<UserService>.Instance.resource;
			this.resource = resource;

			resource1Text.text = this.resource.resource1.ToString ();
			resource2Text.text = this.resource.resource2.ToString ();
			resource3Text.text = this.resource.resource3.ToString ();
			resource4Text.text = this.resource.resource4.ToString ();

			// The difference is need minus held; for example, need 10 with 4 held shows a shortage
			// of 6, and need 3 with 4 held gives -1, shown as 0.
			long resource1 = (this.resource.resource1 - userResource.resource1);
			shortageResource1Text.text = (0 < resource1) ? resource1.ToString () : "0";

			long resource2 = (this.resource.resource2 - userResource.resource2);
			shortageResource2Text.text = (0 < resource2) ? resource2.ToString () : "0";

			long resource3 = (this.resource.resource3 - userResource.resource3);
			shortageResource3Text.text = (0 < resource3) ? resource3.ToString () : "0";

			long resource4 = (this.resource.resource4 - userResource.resource4);
			shortageResource4Text.text = (0 < resource4) ? resource4.ToString () : "0";
			// All four differences must be zero or less; a single shortage makes the check fail.
			isResource = (resource1 <= 0 && resource2 <= 0 && resource3 <= 0 && resource4 <= 0);

			// The owned label always shows the user's full money, not a remainder.
			ownedText.text = userResource.money.ToString ();
			quantityText.text = this.resource.quantity.ToString();
			// The money and cost labels turn red together when money is short; an equal amount
			// counts as enough.
			isMoney = (userResource.money >= this.resource.quantity);
			if (userResource.money >= this.resource.quantity) {
				quantityText.color = Color.white;
				ownedText.color = Color.white;
			} else {
				quantityText.color = Color.red;
				ownedText.color = Color.red;
			}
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
