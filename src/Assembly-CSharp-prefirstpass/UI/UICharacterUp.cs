/*
 * Wraps a UICharacter and forwards show and face-pattern calls straight to it. It switches effects
 * by turning three existing scene objects on and off rather than creating any. Those objects must
 * therefore stay assigned in the inspector.
 */
using UnityEngine;

namespace Quavibex
{
    public class UICharacterUp : MonoBehaviour
    {
        [SerializeField] private UICharacter character;

        [SerializeField] private GameObject hakketuEffect1;
        [SerializeField] private GameObject hakketuEffect2;
        [SerializeField] private GameObject rareEffect;

        public void ShowCharacter(long cardId)
        {
            character.ShowCharacter(cardId);
        }

        public void ChangePattern(FacePattern pattern)
        {
            character.ChangePattern(pattern);
        }

        public void PlayEffect(string key)
        {
            // With "normal", only rareEffect is turned on. With "rare", both hakketuEffect objects
            // are turned on and rareEffect is turned off.
            switch (key)
            {
                case Constants.KeyNormal :
                    hakketuEffect1.SetActive(false);
                    hakketuEffect2.SetActive(false);
                    rareEffect.SetActive(true);
                    break;
                case Constants.KeyRare :
                    hakketuEffect1.SetActive(true);
                    hakketuEffect2.SetActive(true);
                    rareEffect.SetActive(false);
                    break;
                // An unknown key changes nothing, so whatever effect was active keeps showing.
                default :
                    break;
            }
        }

        public void StopEffect()
        {
            // This turns all three off no matter which key played last.
            hakketuEffect1.SetActive(false);
            hakketuEffect2.SetActive(false);
            rareEffect.SetActive(false);
        }

        public static class Constants
        {
            public const string KeyNormal = "normal";
            public const string KeyRare = "rare";
        }
    }
}
