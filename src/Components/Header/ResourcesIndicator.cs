/*
 * Pushes a UserResource into the header's currency texts and into four ResourceIndicator bars,
 * indexed by the ResourceType enum.
 */
using UnityEngine;
using Quavibex.Models;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Quavibex
{
	public class ResourcesIndicator : MonoBehaviour
	{
		public enum ResourceType : int
		{
			Resource1 = 0,
			Resource2,
			Resource3,
			Resource4
		}

		[SerializeField]
		private Text moneyText;

		[SerializeField]
		private Text magicText;

		[SerializeField]
		private Text battleCoinText;

		/// <summary>
		/// Must hold at least four entries in ResourceType order: index 0 receives resource1 and
		/// maxResource1, and so on up to index 3.
		/// </summary>
		[SerializeField]
		private List<ResourceIndicator> indicators;

		public void Initialize(UserResource resource)
		{
			moneyText.text = GetResourceText(resource.money);
			battleCoinText.text = GetResourceText(resource.battleCoin);
			// Magic is printed without the cap that applies to money and battle coin.
			magicText.text = resource.magic.ToString();

			indicators[(int)ResourceType.Resource1].Refresh(resource.resource1, resource.maxResource1);
			indicators[(int)ResourceType.Resource2].Refresh(resource.resource2, resource.maxResource2);
			indicators[(int)ResourceType.Resource3].Refresh(resource.resource3, resource.maxResource3);
			indicators[(int)ResourceType.Resource4].Refresh(resource.resource4, resource.maxResource4);
		}

		/// <summary>
		/// リソース系の表示.Max100億以上はみ出ている状態であれば、9999999999+
		/// </summary>
		/// <returns>The resource text.</returns>
		/// <param name="resource">Resource.</param>
		string GetResourceText(long resource)
		{
			string resourceStr = resource.ToString();

			// Values above 9999999999 collapse to the capped text, so 10000000000 prints as
			// "9999999999+".
			if (resource > 9999999999)
			{
				resourceStr = "9999999999+";
			}

			return resourceStr;
		}
	}
}
