/*
 * Fills a scroll pager with one item set per prize from a finish result and, on non-SP builds,
 * pads it with empty placeholder objects. It then sets whether the vertical scrollbar's
 * PlatformActivator is turned on.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Quavibex.Models;

namespace Quavibex
{

public class Event17010101ShopBuyItemWindow : MonoBehaviour
{
	[SerializeField]
	private Event17010101ItemSet	itemPrefab;

	[SerializeField]
	private GameObject				contentGameObject;

	[SerializeField]
	private ScrollPager				scrollPager;


	//---------------
	//Prvate
	private List<GameObject> emptyObjectList	= new List<GameObject>( );


	public void Setup(List<Event17010101Finish.Prize> prizeList)
	{
		// A null list adds nothing and leaves the scrollbar untouched.
		if(prizeList == null)
		{
			return;
		}

		//--
		for(int id = 0; id < prizeList.Count; id++)
		{
			var itemSet				= Instantiate( itemPrefab );

			scrollPager.SetChild(itemSet.gameObject);

			itemSet.Setup( prizeList[ id ] );
		}

		if(!ConfigService.Instance.General.IsSP( ))
		{
			// Adds 4 minus the number of whole groups of four prizes. For example, 6 prizes add 3
			// empty objects, 0 prizes add 4, and 16 or more add none.
			for(int i = 0; i < 4 - prizeList.Count / 4; i++)
			{
				var emptySet			= new GameObject();

				emptySet.AddComponent<RectTransform>();

				scrollPager.Add(emptySet);

				emptyObjectList.Add(emptySet);
			}
		}

		//縦スクロールバーType2とBlack.TAMANEGIのスクロールバーが干渉してるので、条件によって表示非表示したい
		var scroll					= scrollPager.GetComponent<ScrollRect>();
		if(scroll.verticalScrollbar != null)
		{
			var activator			= scroll.verticalScrollbar.GetComponent<PlatformActivator>();

			if(activator != null)
			{
				// Turned on only on SP when the content has more children than twice the grid's
				// constraint count; for example, 7 children with a constraint count of 3 turns it
				// on.
				activator.SetParameter( ConfigService.Instance.General.IsSP( ) &&
										scroll.content.GetComponent<GridLayoutGroup>( ).constraintCount * 2 <
										scroll.content.childCount );
			}
		}
	}
}
}
