/*
 * Shows a tap particle at the pointer whenever the primary mouse button is released, but only once
 * the asset bundle index is valid and IsEnable is true. Update creates the first effect from the
 * bundle prefab under this object on a later frame. Each frame it destroys older animators that
 * have reached the stop state. On release it either reuses the newest animator or, if that one is
 * still playing, instantiates another. The newest entry in tapEffects is the one moved and
 * triggered, and tapEffectRect follows it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Quavibex.Types;

namespace Quavibex
{
	/// <summary>
	/// タップエフェクトを管理するサービス
	/// Scene内に配置する
	/// 対応したanimationが再生されたゲームオブジェクトを削除する
	/// </summary>
	public class TapEffectService : SingletonComponent<TapEffectService> {
		/// <summary>
		/// Live effect instances in creation order; the last element is reused for the next tap.
		/// Stays null until the prefab loads.
		/// </summary>
		List<Animator> tapEffects;
		RectTransform tapEffectRect;		// それぞれのエフェクトのRect Transform
		public bool IsEnable = true;		// タップエフェクトを再生するかどうか
		/// <summary>
		/// Compared with AnimatorStateInfo.fullPathHash, so the layer prefix must match the
		/// controller's state paths.
		/// </summary>
		int statePlay = Animator.StringToHash("Base Layer.tap_particle");
		int stateStop = Animator.StringToHash("Base Layer.tap_stop");

		void Update() {
			// assetbundle lost対策
			if(!SingletonComponent<AssetBundleService>.Valid || SingletonComponent<AssetBundleService>.Instance.AssetIndices == null || !SingletonComponent<AssetBundleService>.Instance.AssetIndices.Valid) {
				return;
			}
			// タップエフェクトEnable判定
			if(!IsEnable) {
				return;
			}
			// タップエフェクトパーティクル読み込み
			if(tapEffects == null) {
				GameObject tapEffectPrefab = SingletonComponent<AssetBundleService>.Instance.LoadAsset<GameObject>("Common/Animation/TapEffect/tap_partcile.prefab");
				if(tapEffectPrefab != null) {
					tapEffects = new List<Animator>();
					GameObject commTapEffect = Instantiate(tapEffectPrefab, transform, false) as GameObject;
					tapEffects.Add(commTapEffect.GetComponent<Animator>());
					tapEffectRect = commTapEffect.GetComponent<RectTransform>();
				}
			}
			// If the prefab failed to load, tapEffects stays null and loading is retried next
			// frame.
			if(tapEffects == null || tapEffects.Count <= 0) {
				return;
			}
			// エフェクトの削除
			for(int i = 0; i < tapEffects.Count - 1; i++) {
				AnimatorStateInfo info = tapEffects[i].GetCurrentAnimatorStateInfo(0);
				if(stateStop == info.fullPathHash) {
					Destroy(tapEffects[i].gameObject);
					tapEffects.RemoveAt(i);
					i--;
				}
			}
			// エフェクトの新規再生
			if(Input.GetMouseButtonUp(0)) {
				AnimatorStateInfo info = tapEffects[tapEffects.Count - 1].GetCurrentAnimatorStateInfo(0);
				// A new instance is added only while the newest one is mid-animation; otherwise
				// the existing one is retriggered.
				if(statePlay == info.fullPathHash) {
					// 新規タップエフェクト追加
					GameObject tapEffectPrefab = SingletonComponent<AssetBundleService>.Instance.LoadAsset<GameObject>("Common/Animation/TapEffect/tap_partcile.prefab");
					if(tapEffectPrefab != null) {
						GameObject commTapEffect = Instantiate(tapEffectPrefab, transform, false) as GameObject;
						tapEffects.Add(commTapEffect.GetComponent<Animator>());
						tapEffectRect = commTapEffect.GetComponent<RectTransform>();
					}
				}
				// タップ位置にエフェクトを移動
				Camera camera = SingletonComponent<CameraService>.Instance.UiCamera;
				Vector3 pos = camera.ScreenToWorldPoint(Input.mousePosition);
				// The Vector3 world point converts implicitly to Vector2, dropping z.
				tapEffectRect.anchoredPosition = pos;
				// エフェクト再生
				tapEffects[tapEffects.Count - 1].SetTrigger("Play");
			}
		}
	}

}
