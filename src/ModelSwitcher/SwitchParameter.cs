using UnityEngine;
using BezierSolution.Extended;
using System;

namespace Quavibex
{
    [System.Serializable]
    public abstract class SwitchParameter
    {

    }
}
