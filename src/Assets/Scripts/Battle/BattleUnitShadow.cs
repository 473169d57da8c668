/*
 * Keeps a unit's shadow mesh on the ground. LateUpdate pins its world height to a fixed value
 * every frame, after other movement has run. Alpha edits only the alpha channel of the renderer's
 * material, which Unity gives each renderer as its own instance.
 */
using UnityEngine;

namespace Quavibex
{
    public class BattleUnitShadow : MonoBehaviour
    {
        [SerializeField]
        private int sortingOrder;
        [SerializeField]
        private MeshRenderer meshRenderer;
        private Material Mat
        {
            get
            {
                return meshRenderer.material;
            }
        }

        public float Alpha
        {
            get
            {
                return this.Mat.color.a;
            }
            set
            {
                var color = this.Mat.color;
                this.Mat.color = new Color(color.r, color.g, color.b, value);
            }
        }

        /// <summary>
        /// Applies the serialized sorting order once, at start.
        /// </summary>
        void Start()
        {
            this.meshRenderer.sortingOrder = sortingOrder;
        }

        void LateUpdate()
        {
            var p = this.transform.position;
            this.transform.position = new Vector3(p.x,0.067f, p.z);
        }
    }
}
