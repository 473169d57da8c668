/*
 * Swaps the Image sprite on each direct child of panelContainer, using unusablePanel when warned
 * and usablepanel otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelIconManager : MonoBehaviour 
{
	[SerializeField]
	private GameObject panelContainer;
	[SerializeField]
	private Sprite usablepanel;
	[SerializeField]
	private Sprite unusablePanel;
	
	public void SetPanel (bool isSetWarning)
	{	
		foreach (Transform t in panelContainer.transform) {

			t.gameObject.GetComponent<Image> ().sprite = isSetWarning ? unusablePanel : usablepanel;

		}
	}

}
