/*
 * Shows the four amounts of a Resource as text, one field per amount, and keeps the Resource it
 * was given. Setup needs a non-null Resource because every field is read from it.
 */
using static Quavibex.Models.ExpeditionFinish;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class ExpeditionResultResourceField : MonoBehaviour
	{
		[SerializeField]
		private Text resource1;

		[SerializeField]
		private Text resource2;

		[SerializeField]
		private Text resource3;

		[SerializeField]
		private Text resource4;

		private Resource resource;

		public void Setup(Resource resource)
		{
			this.resource = resource;
			this.resource1.text = this.resource.resource1.ToString();
			this.resource2.text = this.resource.resource2.ToString();
			this.resource3.text = this.resource.resource3.ToString();
			this.resource4.text = this.resource.resource4.ToString();
		}
	}
}
