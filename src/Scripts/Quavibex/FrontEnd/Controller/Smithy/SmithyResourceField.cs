/*
 * Builds the crafting cost panel: it shows the four resource amounts a recipe needs, coloured by
 * whether the player's holdings cover them, and one material row per required material.
 * CheckResource returns the combined result of the four resource checks, and CheckItem reports
 * whether every material row has enough. SmithyOperationField uses CheckItem to enable confirm,
 * and Setup must run before either check.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;
using UniRx;

using Quavibex.Models;

namespace Quavibex
{
	public class SmithyResourceField : MonoBehaviour
	{
		[SerializeField]
		Text resource1Text;

        [SerializeField]
		Text resource2Text;

        [SerializeField]
		Text resource3Text;

        [SerializeField]
        Text resource4Text;

		[SerializeField]
		GameObject needMaterialGameObject;

		[SerializeField]
		SmithyMaterialData needMaterialPrefab;

		[SerializeField]
		GameObject needMaterialContent;

		private List<SmithyMaterialData> needMaterialList;

		private Recipe product;

		private bool isResource = false;

		public void Setup( Recipe product )
		{
            // Starts true; only the four checks below can clear it.
            this.isResource = true;

			this.product = product;

            // チュートリアル中は必要リソースは0
            if (SingletonComponent<TutorialService>.Instance.already)
            {
                // These writes go into the Recipe object itself, so the zeros remain on that
                // instance for anything else holding it after this call.
                this.product.needResource1 = 0;
                this.product.needResource2 = 0;
                this.product.needResource3 = 0;
                this.product.needResource4 = 0;
            }

            var userResource = SingletonComponent<UserService>.Instance.resource;

            // A failing check clears the flag and a passing one leaves it as it was. For example,
            // needing 100 of resource 2 with 50 owned leaves the flag false even if the other
            // three pass.
            this.isResource = SetResource(resource1Text, this.product.needResource1, userResource.resource1) ? this.isResource : false;
            this.isResource = SetResource(resource2Text, this.product.needResource2, userResource.resource2) ? this.isResource : false;
            this.isResource = SetResource(resource3Text, this.product.needResource3, userResource.resource3) ? this.isResource : false;
            this.isResource = SetResource(resource4Text, this.product.needResource4, userResource.resource4) ? this.isResource : false;

			// Without a prefab, no rows are built and needMaterialList is not created.
			if( needMaterialPrefab != null )
			{
				needMaterialList = new List<SmithyMaterialData>();

				DestroyMaterial();

				// An empty material list hides the whole material group.
				if( this.product.needMaterials.Count <= 0 )
				{
					needMaterialGameObject.SetActive(false);
				}
				else
				{
					needMaterialGameObject.SetActive(true);

					for( int i = 0; i < this.product.needMaterials.Count; i++ )
					{
						SmithyMaterialData materialPrefab = GameObject.Instantiate(needMaterialPrefab);
						materialPrefab.transform.SetParent(needMaterialContent.transform, false);
						materialPrefab.Setup(this.product.needMaterials[i], i);

						needMaterialList.Add(materialPrefab);
					}
				}
			}
		}

		public void SetHidden()
		{
			gameObject.SetActive(false);
		}

        /// <summary>
        /// リソース数の比較
        /// </summary>
        /// <param name="setText">表示するテキスト項目</param>
        /// <param name="haveCount">所有数</param>
        /// <param name="needCount">必要数</param>
        /// <returns>不足している場合にfalse、不足していなければtrue</returns>
        public bool SetResource(Text setText, int needCount, long haveCount)
        {
            bool result = false;
            // Owning exactly the needed amount counts as enough. Only the needed amount is written
            // to the text, not the owned amount.
            if (haveCount < needCount)
            {
                // 足りていない
                setText.color = Color.red;
                result = false;
            }
            else
            {
                // 足りている
                setText.color = Color.white;
                result = true;
            }
            setText.text = needCount.ToString();

            return result;
        }

		public bool CheckItem()
		{
			bool flag = true;
			// An empty list yields true, so a recipe with no materials passes this check.
			foreach( var material in this.needMaterialList )
			{
				if( !material.CheckResource() )
				{
					flag = false;
                    break;
				}
			}
			return flag;
		}

		public bool CheckResource()
		{
			return this.isResource;
		}

		private void DestroyMaterial()
		{
			foreach( Transform transform in needMaterialContent.transform )
			{
				Destroy(transform.gameObject);
			}
		}
	}
}
