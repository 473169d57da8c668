/*
 * Fills one history row from a JSON record: the date text, both parents' tribe icons and names,
 * and a possession icon shown only when is_have is true. Button returns the row's Button, looked
 * up once and cached.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
  public class CollectionHistory : MonoBehaviour
  {
    private Button button;
    public Button Button {
      get {
        if (button == null)
          return button = GetComponent<Button>();
        return button;
      }
    }
    [SerializeField] private Text date;
    [SerializeField] private TribeIcon parentTribeIcon1;
    [SerializeField] private TribeIcon parentTribeIcon2;
    [SerializeField] private Text parentName1;
    [SerializeField] private Text parentName2;
    [SerializeField] private Image possessionIcon;

    public void Initialize(JsonObject history)
    {
      date.text = (string)history["create_at"];
      parentTribeIcon1.ChangeTexture((string)history["parent_tribe_id_1"]);
      parentTribeIcon2.ChangeTexture((string)history["parent_tribe_id_2"]);
      parentName1.text = (string)history["parent_card_name_1"];
      parentName2.text = (string)history["parent_card_name_2"];
      possessionIcon.gameObject.SetActive((bool)history["is_have"]);
    }
  }
}
