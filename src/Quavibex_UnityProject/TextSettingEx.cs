/*
 * Colours a Text on the same object from a fixed palette chosen in the inspector. Start does this
 * automatically when isAutoChange is set; otherwise another caller must run Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextSettingEx : MonoBehaviour
{
    public enum Colors
	{
        BASIC_WHITE,
        BASIC_BLACK,
        DOWN_VALUE,
        UP_VALUE,
        PARAM_LABEL,
        BASIC_GRAY,
        WARNING_YELLOW,
        MAGIC_LIGHT_PURPLE,
        MAGIC_DARK_PURPLE,
    }

    [SerializeField]
    private bool isAutoChange;

    [SerializeField]
    private Colors setColor;

    /// <summary>
    /// The array is indexed by the Colors value, so entries must stay in enum order with exactly
    /// one per member; a member with no entry would index past the end.
    /// </summary>
    private string[] ColorParams = {   "#ffffff",//BASIC_WHITE
                                      "#000000",//BASIC_BLACK
                                      "#ee0000",//DOWN_VALUE
                                      "#8c8cff",//UP_VALUE
                                      "#cdb948",//PARAM_LABEL_COLOR
                                      "#a7a7a7",//BASIC_GRAY
                                      "#fff949",//WARNING_YELLOW
                                      "#a600cf",//MAGIC_LIGHT_PURPLE
                                      "#6b028e",//MAGIC_DARK_PURPLE
    };

    public void Init()
    {
        Text txt = this.gameObject.GetComponent<Text>();

        if (txt != null)
        {

            Color col;


            // If the hex string fails to parse, the text keeps its current colour.
            if (ColorUtility.TryParseHtmlString(ColorParams[(int)setColor], out col))
            {
                txt.color = col;
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        if (isAutoChange)
        {
            Init();
        }
    }
}
