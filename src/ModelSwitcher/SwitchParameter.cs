/*
 * Empty serializable base for the parameter sets that BasePlatformSwitcher switches between.
 */
using UnityEngine;
using System;

namespace Quavibex
{
    [System.Serializable]
    public abstract class SwitchParameter
    {

    }
}
