/*
 * Holds the four resource steppers and the start-cultivation button for the garden. Start builds
 * the stepper array and subscribes to each stepper's change event. Setup gives each stepper the
 * user's matching resource balance. SetSeed stores the chosen seed and either enables or blanks
 * the steppers. The start button is enabled only while a seed is held, and pressing it reports the
 * seed, the chosen amounts and whether every stepper has enough stock.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Quavibex.Models;
using UniRx;

namespace Quavibex
{
	public class GardenOperationField : MonoBehaviour
	{
		#region Public クラス定義

		#endregion

		#region Public メンバ変数

		/// <summary>
		/// The arguments are the seed, one amount per stepper in resource1 to resource4 order, and
		/// whether every amount is covered by the user's stock.
		/// </summary>
		public event System.Action<Quavibex.Models.FacilityGarden.Seed, List<long>, bool> onClickStartEvent;

		#endregion

		#region Private メンバ変数

		[SerializeField] private Button startButton;

		[SerializeField] private GardenResourceField resource1Field;
		[SerializeField] private GardenResourceField resource2Field;
		[SerializeField] private GardenResourceField resource3Field;
		[SerializeField] private GardenResourceField resource4Field;

		/// <summary>
		/// Built in Start. SetSeed, SetButtonState and OnStartClick iterate over it, so they must
		/// run after Start.
		/// </summary>
		private GardenResourceField[] resourceFieldList;

		private Quavibex.Models.UserResource userResource;
		private Quavibex.Models.FacilityGarden.Seed seed;

		#endregion

		#region Unity標準メソッド

		private void Start()
		{
			seed = null;

			// リソースフィールドのボタンをクリックした時に実行する処理を設定する
			resourceFieldList = new GardenResourceField[]{ resource1Field, resource2Field, resource3Field, resource4Field };
			foreach(var field in resourceFieldList){
				field.onClickEvent += ChangeResourceEvent;
			}

			// 栽培する時ボタンがクリックされたら
			startButton.OnClickAsObservable().Subscribe(_ => {
				OnStartClick();
			});
		}
		#endregion

		#region Public メソッド

		/// <summary>
		/// セットアップ
		/// </summary>
		public void Setup(Quavibex.Models.FacilityGarden facilityGarden)
		{
			// Reads balances from UserService on each call, so calling Setup again refreshes each
			// stepper's red or white state against the current stock.
			userResource = SingletonComponent<UserService>.Instance.resource;
			resource1Field.Setup(userResource.resource1);
			resource2Field.Setup(userResource.resource2);
			resource3Field.Setup(userResource.resource3);
			resource4Field.Setup(userResource.resource4);

			SetButtonState();
		}

		/// <summary>
		/// 種を設定
		/// </summary>
		/// <param name="seed">Seed.</param>
		public void SetSeed(Quavibex.Models.FacilityGarden.Seed seed){
			this.seed = seed;

			// A null seed blanks every stepper to "-" and disables its buttons. A seed re-enables
			// the steppers with the amounts they kept.
			if(this.seed != null){
				foreach(var field in resourceFieldList){
					field.SetSelectSeed(true);
				}
			}else{

				foreach(var field in resourceFieldList){
					field.SetSelectSeed(false);
				}
			}

			SetButtonState();
		}

		/// <summary>
		/// 栽培するボタンの表示を 切り替えます
		/// </summary>
		public void SetButtonState(){
			// 全て通常の状態か確認する
			var isDefault = true;
			foreach(var field in resourceFieldList){
				isDefault = field.CheckDefault();
				if(isDefault == false) break;
			}

			// Only the presence of a seed decides whether start is enabled; whether the amounts
			// are sufficient is reported with the click instead.
			if(seed == null){
				startButton.interactable = false;
			}else{
				startButton.interactable = true;
			}
		}

		#endregion
		
		#region Private メソッド

		/// <summary>
		/// startボタンをクリックした時の処理です
		/// </summary>
		private void OnStartClick()
		{
			if(onClickStartEvent != null){
				var useResource = new List<long>();
				var resourceCheck = true;

				// While TutorialService.already is true, the amount list is sent empty and the
				// check stays true.
				if(SingletonComponent<TutorialService>.Instance.already == false){
					for(var i = 0; i < resourceFieldList.Length; i++){
						useResource.Add( resourceFieldList[i].GetResourceCount() );
						// Once any stepper lacks stock the result stays false; for example, enough
						// of resources 1, 3 and 4 but not 2 gives false.
						resourceCheck = (resourceFieldList[i].CheckResource())? resourceCheck: false;
					}
				}
				onClickStartEvent(this.seed, useResource, resourceCheck);
			}
		}

		private void ChangeResourceEvent(){
			SetButtonState();
		}
		#endregion

	}
}
