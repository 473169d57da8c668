/*
 * Each frame, after other movement, turns this object to face the same way as the battle camera,
 * when one exists.
 */
using UnityEngine;

namespace Quavibex.Battle
{
    public class Billboard : MonoBehaviour
    {
        void LateUpdate()
        {
            if (SingletonComponent<BattleCamera>.Valid)
            {
                transform.forward = SingletonComponent<BattleCamera>.Instance.targetCamera.transform.forward;
            }
        }
    }

}
