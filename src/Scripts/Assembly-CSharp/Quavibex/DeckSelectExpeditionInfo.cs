/*
 * Fills the expedition details panel with the conditions (one per line), the required money and
 * whether the user can afford it. It also shows an expectation icon chosen by key.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Quavibex;
using Quavibex.Models;

namespace Quavibex
{
    public class DeckSelectExpeditionInfo : MonoBehaviour
    {
        [SerializeField] private Types.KeySpritePair[] expectSprites;
        [SerializeField] private Image expectImage;
        [SerializeField] private Text conditionText;
        [SerializeField] private Text needMoneyText;
        [SerializeField] private Text warningText;

        public bool IsMoney { get; private set; }

        public void Setup(ExpeditionModel expedition)
        {
            conditionText.text = string.Join("\n", expedition.conditions.ToArray());
            var userResource = SingletonComponent<UserService>.Instance.resource;
            // An equal amount counts as enough: 800 money against a need of 800 sets IsMoney to
            // true, while 799 turns the cost red and shows the warning.
            IsMoney = userResource.money >= expedition.needMoney;
            if (!IsMoney)
            {
                needMoneyText.color = Color.red;
                warningText.gameObject.SetActive(true);
            }
            else
            {
                needMoneyText.color = Color.white;
                warningText.gameObject.SetActive(false);
            }
            needMoneyText.text = expedition.needMoney.ToString();
        }

        public void SetExpect(int key)
        {
            expectImage.enabled = true;
            // Keys are compared as strings, so key 2 matches an entry whose key is "2".
            expectImage.sprite = expectSprites.FirstOrDefault(i => i.key == key.ToString()).sprite;
        }
    }
}
