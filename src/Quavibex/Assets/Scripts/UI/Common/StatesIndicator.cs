/*
 * Shows a unit's status effects as a row of icons, one StateIcon per string. Each icon loads a
 * sprite chosen by category and state name.
 */
using System.Collections.Generic;
using Quavibex.Battle;
using UnityEngine;

namespace Quavibex.Battle
{
    [RequireComponent(typeof(UnityEngine.UI.Image))]
    public class StateIcon : MonoBehaviour
    {
        [SerializeField] private UnityEngine.UI.Image image;

        public void SetState(string type, string state)
        {
            image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<UnityEngine.Sprite>(ImageHelper.GetStateIcon(type, state));
        }
    }

    public class StatesIndicator : MonoBehaviour
    {
        [SerializeField] private StateIcon iconPrefab;

        List<GameObject> icons = new List<GameObject>();

        /// <summary>
        /// Clearing first stops icons from a previous call from piling up. New icons are appended
        /// in buff, debuff, bad-state order.
        /// </summary>
        public void ResetStates(List<string> buffs, List<string> debuffs, List<string> badStates)
        {
            Clear();
            SetStates(buffs, debuffs, badStates);
        }

        public void Clear()
        {
            // The predicate destroys each object and returns true, so the list always ends empty.
            icons.RemoveAll(i => { Destroy(i.gameObject); return true; });
        }

        public void SetStates(List<string> buffs, List<string> debuffs, List<string> badStates)
        {
            SetState("buff", buffs);
            SetState("debuff", debuffs);
            SetState("state", badStates);
        }

        /// <summary>
        /// A null states list throws, and an empty one adds nothing.
        /// </summary>
        public void SetState(string type, List<string> states)
        {
            states.ForEach(i =>
            {
                var icon = Instantiate(iconPrefab);
                icon.SetState(type, i);
                icon.transform.SetParent(transform, false);
                icons.Add(icon.gameObject);
            });
        }
    }
}
