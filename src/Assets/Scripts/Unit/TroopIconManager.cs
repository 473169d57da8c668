/*
 * Shows leader markers on six fixed image slots: Awake hides all six through Initialize, and each
 * Setup call turns exactly one image on or off. When isFront is false the slot order is mirrored,
 * so the back side counts from leader6 down to leader1.
 */
using Quavibex.Models;

using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class TroopIconManager : MonoBehaviour
	{
		#region SerializeField
		[SerializeField]
		private Image leader1;
		
		[SerializeField]
		private Image leader2;
		
		[SerializeField]
		private Image leader3;
		
		[SerializeField]
		private Image leader4;
		
		[SerializeField]
		private Image leader5;
		
		[SerializeField]
		private Image leader6;
		#endregion
		
		/// <summary>
		/// Hiding everything here means a fresh instance shows no marker until Setup turns one on.
		/// </summary>
		private void Awake()
		{
			Initialize();
		}

		public void Initialize()
		{
			leader1.gameObject.SetActive(false);
			leader2.gameObject.SetActive(false);
			leader3.gameObject.SetActive(false);
			leader4.gameObject.SetActive(false);
			leader5.gameObject.SetActive(false);
			leader6.gameObject.SetActive(false);
		}

		/// <summary>
		/// Front maps slot n to leader n+1 and back maps it to leader 6−n, so slot 1 front is
		/// leader2 and slot 1 back is leader5. Slots outside 0 to 5 hit default and change nothing,
		/// and Setup never touches other images, so clearing earlier markers needs Initialize.
		/// </summary>
		public void Setup(long slot, bool isFront, bool isLeader)
		{
			switch(slot)
			{
			case 0:
				if(isFront)
				{
					leader1.gameObject.SetActive(isLeader);
				}
				else
				{
					leader6.gameObject.SetActive(isLeader);
				}
				break;
			case 1:
				if(isFront)
				{
					leader2.gameObject.SetActive(isLeader);
				}
				else
				{
					leader5.gameObject.SetActive(isLeader);
				}
				break;
			case 2:
				if(isFront)
				{
					leader3.gameObject.SetActive(isLeader);
				}
				else
				{
					leader4.gameObject.SetActive(isLeader);
				}
				break;
			case 3:
				if(isFront)
				{
					leader4.gameObject.SetActive(isLeader);
				}
				else
				{
					leader3.gameObject.SetActive(isLeader);
				}
				break;
			case 4:
				if(isFront)
				{
					leader5.gameObject.SetActive(isLeader);
				}
				else
				{
					leader2.gameObject.SetActive(isLeader);
				}
				break;
			case 5:
				if(isFront)
				{
					leader6.gameObject.SetActive(isLeader);
				}
				else
				{
					leader1.gameObject.SetActive(isLeader);
				}
				break;

			default:
				break;
			}
		}
	}
}
