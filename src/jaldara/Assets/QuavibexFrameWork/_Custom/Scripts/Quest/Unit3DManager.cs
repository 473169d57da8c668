/*
 * Shows a deck as 3D models. Set3DModel removes the previous models, then for each card
 * instantiates the prefab under the container at its slot's position, starts its idle animation
 * and registers the slot's troop icon. Show3DModel and Hide3DModel toggle the whole container.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Development;
using Quavibex.Models;


namespace Quavibex {
	public class Unit3DManager : MonoBehaviour {

		[SerializeField]
		private GameObject unit3DPrefab;

		[SerializeField]
		private GameObject unit3DContainer;

		[SerializeField]
		private TroopIconManager troopIconManager;

		/// <summary>
		/// 3Dモデルを全て消す
		/// </summary>
		public void Remove3DModel() {
			UVAnimationTester[] uvAnimationTesters = unit3DContainer.GetComponentsInChildren<UVAnimationTester>();
			for ( int i = 0; i < uvAnimationTesters.Length; i++ ) {
				// DestroyImmediate removes the objects at once rather than at the end of the
				// frame, so the old ones are gone before new models are created in the same call.
				DestroyImmediate( uvAnimationTesters[i].gameObject );
			}
		}

		/// <summary>
		/// 編成データから3Dモデルを表示
		/// </summary>
		public void Set3DModel( Deck deck ) {
			Remove3DModel();
			
			// One local position per slot, indexed by card.slot; a slot outside 0 to 5 throws.
			Vector3[] position = new Vector3[6] {
				new Vector3( -117f, -101f, 0f ),
				new Vector3( -226f, -130f, 0f ),
				new Vector3( -334f, -158f, 0f ),
				new Vector3( -199f, -51f, 1f ),
				new Vector3( -308f, -80f, 1f ),
				new Vector3( -416f, -108f, 1f ),
			};
			troopIconManager.Initialize();
			for ( int i = 0; i < deck.cards.Count; i++ ) {
				Card card = deck.cards[i];
				
				GameObject gameobject = (GameObject)Instantiate( unit3DPrefab );
				gameobject.transform.SetParent( unit3DContainer.transform );
				gameobject.transform.localPosition = position[card.slot];
				gameobject.transform.localScale = new Vector3( 1000f, 1000f, 1000f );

				// The animation component sits on the prefab's first child, not on its root.
				UVAnimationTester uVAnimationTester = gameobject.transform.GetChild( 0 ).GetComponent<UVAnimationTester>();
				uVAnimationTester.Play( card, 1, "idle", 0, 30 );

				troopIconManager.Setup( card.slot, true, card.leader );
			}
		}
		
		/// <summary>
		/// 3Dモデルを表示する
		/// </summary>
		public void Show3DModel() {
			unit3DContainer.SetActive( true );
		}
		
		/// <summary>
		/// 3Dモデルを非表示する
		/// </summary>
		public void Hide3DModel() {
			unit3DContainer.SetActive( false );
		}

	}
}
