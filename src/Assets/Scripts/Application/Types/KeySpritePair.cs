/*
 * A serializable pair that ties a string key to a Sprite for Inspector lists.
 */
using System;
using UnityEngine;

namespace Quavibex.Types
{
    [Serializable]
    public class KeySpritePair
    {
        public string key;
        public Sprite sprite;
    }
}
