/*
 * Bobs a boss sub-board mesh around basePosition. Start loads one texture into both the main and
 * emission slots of the material, and every frame UpdatePosition offsets the local position along
 * a small vertical sine wave.
 */
using System;
using UnityEngine;

namespace Quavibex.Battle
{
	public class BattleBossSubBoard : MonoBehaviour
	{
		[SerializeField]
		private MeshRenderer meshRenderer;

		[SerializeField]
		private MeshFilter mesh;

		private float count;

		public Vector3 basePosition;

		private Material Mat
		{
			get
			{
				return meshRenderer.material;
			}
		}

		public int BaseOrder
		{
			set
			{
				// The renderer's sorting order is kept two below the value given.
				meshRenderer.sortingOrder = value - 2;
			}
		}

		private void Start()
		{
			Texture2D texture2D = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Texture2D>("ExcludeUnitImages/29000002/enemy_sub/idle_enemy_00.png", BundleCacheLevel.MIN, false);
			Mat.mainTexture = texture2D;
			Mat.SetTexture("_EmissionMap", texture2D);
			UpdatePosition();
		}

		private void Update()
		{
			UpdatePosition();
		}

		private void UpdatePosition()
		{
			// count grows by 30 per second and wraps at 2, so sin(count·π) completes one full
			// cycle every 2/30 of a second.
			count += Time.deltaTime * 30f;
			if (count > 2f)
			{
				count -= 2f;
			}
			float num = Mathf.Sin(count * (float)Math.PI) * 0.001f;
			base.transform.localPosition = basePosition + Vector3.up * num;
		}
	}
}
