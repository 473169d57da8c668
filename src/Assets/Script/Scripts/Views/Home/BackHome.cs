/*
 * Sets up the sibling HomeButtonSub, then switches to the home view on the first click only,
 * because First() completes the subscription after that click.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    [RequireComponent(typeof(Button))]
    public class BackHome : MonoBehaviour
	{
		void Start()
		{
			GetComponent<HomeButtonSub>().Setup();

			GetComponent<Button>().OnClickAsObservable().First().Subscribe(_ =>
			{
				SingletonComponent<ViewService>.Instance.ChangeView(new HomeView.Context());
			});
		}
    }
}
