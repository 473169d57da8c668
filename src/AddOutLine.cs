/*
 * Adds a heavier black outline to a UI element by stacking two Outline effects offset by 1.1 and
 * 0.9; Start applies them once when a Text is assigned, unless Init has already run.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddOutLine : MonoBehaviour
{
	[SerializeField] Text txt;

	bool isSet = false;

    // Start is called before the first frame update
    void Start()
    {
		if (txt != null)
		{

			if (!isSet)
			{
				Init();
			}


		}  
    }

	public void Init()
	{
		
		Outline shadow1 = gameObject.AddComponent<Outline>();
		shadow1.effectDistance = new Vector2(1.1f, -1.1f);
		shadow1.effectColor = new Color(0,0,0,1);
		shadow1.useGraphicAlpha = true;
		Outline shadow2 = gameObject.AddComponent<Outline>();
		shadow2.effectDistance = new Vector2(0.9f, -0.9f);
		shadow2.effectColor = new Color(0, 0, 0, 1);
		shadow2.useGraphicAlpha = true;
		isSet = true;
	}
}
