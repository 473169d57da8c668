/*
 * Shows one inventory item. Initialize stores the item JSON, clears the selection flag and loads
 * an icon sprite, using the equipment icon path when the item has an equipment_id and the item
 * icon path otherwise. For equipment, it also sets up an element attribute icon and a level icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class ItemIcon : MonoBehaviour
    {
        [SerializeField]
        private Image Image;

        [SerializeField]
        protected Image attributeIcon;

        [SerializeField]
        protected Image levelIcon;

        public JsonObject Item
        {
            get;
            protected set;
        }

        public bool IsSelected
        {
            get;
            protected set;
        }

        public void Initialize(JsonObject item)
        {
            this.Item = item;
            this.IsSelected = false;

            if (item.dictionary.ContainsKey("equipment_id") == true)
            {
                this.Image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath((long)item["icon_id"]));

                this.SetAttribute(item);
                this.SetLevel(item);
            }
            else
            {
                this.Image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath((long)item["icon_id"]));
            }
        }

        private void SetAttribute(JsonObject item)
        {
            this.attributeIcon.gameObject.SetActive(true);

            // The first positive attack value wins, in the order fire, water, wind, thunder,
            // earth, holy; for example, attack_fire 0 and attack_water 15 give water, and all zero
            // gives dark.
            var attribute = 0 < (int)item["attack_fire"]    ? "fire"    :
                            0 < (int)item["attack_water"]   ? "water"   :
                            0 < (int)item["attack_wind"]    ? "wind"    :
                            0 < (int)item["attack_thunder"] ? "thunder" :
                            0 < (int)item["attack_earth"]   ? "earth"   :
                            0 < (int)item["attack_holy"]    ? "holy"    : "dark";

            // The object is activated for all equipment, but the icon is drawn only for part type
            // 0.
            this.attributeIcon.enabled = (int)item["part_type"] == 0; // 武器

            this.attributeIcon.GetComponent<AttributeIcon>().ChangeTexture(attribute);
        }

        private void SetLevel(JsonObject item)
        {
            this.levelIcon.gameObject.SetActive(true);
            // A level of 0 leaves the icon hidden; the texture is still set from the level read as
            // a string.
            this.levelIcon.enabled = 0 < (int)item["equipment_level"];
            this.levelIcon.GetComponent<EquipmentLevelIcon>().ChangeTexture((string)item["equipment_level"]);
        }
    }
}
