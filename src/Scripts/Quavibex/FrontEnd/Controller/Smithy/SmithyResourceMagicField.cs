/*
 * Shows a variant of the cost panel: for each of the four resources, the amount needed and the
 * shortfall against the player's current holdings, then the required materials as rows. Unlike
 * SmithyResourceField, it does not colour the resource texts or keep a combined resource result.
 * CheckResource here covers only the material rows and needs Setup to have run first.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;
using UniRx;

using Quavibex.Models;

namespace Quavibex
{
    public class SmithyResourceMagicField : MonoBehaviour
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
        Text shortageResource1Text;

        [SerializeField]
        Text shortageResource2Text;

        [SerializeField]
        Text shortageResource3Text;

        [SerializeField]
        Text shortageResource4Text;

        [SerializeField]
        SmithyMaterialData needMaterialPrefab;

        [SerializeField]
        GameObject needMaterialContent;

        private List<SmithyMaterialData> needMaterialList;

        private Recipe product;

        private UserResource userResource;

        public void Setup(Recipe product)
        {
            gameObject.SetActive(true);

            this.product = product;

            userResource = SingletonComponent<UserService>.Instance.resource;

            resource1Text.text = this.product.needResource1.ToString();
            resource2Text.text = this.product.needResource2.ToString();
            resource3Text.text = this.product.needResource3.ToString();
            resource4Text.text = this.product.needResource4.ToString();

            // The shortfall is need minus owned, shown as 0 when not positive: needing 300 with
            // 120 owned shows 180, and with 500 owned shows 0. The int need is widened to long for
            // the subtraction.
            long res1 = this.product.needResource1 - userResource.resource1;
            shortageResource1Text.text = res1 > 0 ? res1.ToString() : "0";

            long res2 = this.product.needResource2 - userResource.resource2;
            shortageResource2Text.text = res2 > 0 ? res2.ToString() : "0";

            long res3 = this.product.needResource3 - userResource.resource3;
            shortageResource3Text.text = res3 > 0 ? res3.ToString() : "0";

            long res4 = this.product.needResource4 - userResource.resource4;
            shortageResource4Text.text = res4 > 0 ? res4.ToString() : "0";

            needMaterialList = new List<SmithyMaterialData>();

            // Destroy takes effect at the end of the frame, and the existing children are
            // enumerated before new rows are added, so only the previous recipe's rows are
            // removed.
            DestroyMaterial();

            // There is no prefab check and the group is not hidden; zero materials just leave the
            // content empty.
            for (int i = 0; i < this.product.needMaterials.Count; i++)
            {
                SmithyMaterialData materialPrefab = GameObject.Instantiate(needMaterialPrefab);
                materialPrefab.transform.SetParent(needMaterialContent.transform, false);
                materialPrefab.Setup(this.product.needMaterials[i], i);

                needMaterialList.Add(materialPrefab);
            }
        }

        public void SetHidden()
        {
            gameObject.SetActive(false);
        }

        public bool CheckResource()
        {
            bool flag = true;
            // Stops at the first row lacking materials; an empty list returns true.
            foreach (var material in this.needMaterialList)
            {
                if (!material.CheckResource())
                {
                    flag = false;
                    break;
                }
            }
            return flag;
        }

        private void DestroyMaterial()
        {
            foreach (Transform transform in needMaterialContent.transform)
            {
                Destroy(transform.gameObject);
            }
        }
    }
}
