/*
 * Converts blend mode names into the integer ids of the LWF Constant blend modes.
 */
using UnityEngine;
using System.Collections.Generic;
using Quavibex.Models;
using LWF.Format;

namespace Quavibex
{
    public class LWFHelper
    {
        static Dictionary<string, int> bgs;

        public LWFHelper(){}

        // BlendModeのIDを取得する。
        public static int GetBlendModeId(string blendMode){
            // Any name that is not listed, including null or a name with different letter case,
            // keeps this BlendModeNormal default.
            var result = Constant.BlendModeNormal;
            switch (blendMode) {
                case "normal":     result = Constant.BlendModeNormal; break;
                case "layer":      result = Constant.BlendModeLayer; break;
                case "multiply":   result = Constant.BlendModeMultiply; break;
                case "screen":     result = Constant.BlendModeScreen; break;
                // lighten, darken, difference, invert, overlay and hardlight are all mapped to
                // BlendModeNormal, just like unknown names.
                case "lighten":    result = Constant.BlendModeNormal; break;
                case "darken":     result = Constant.BlendModeNormal; break;
                case "difference": result = Constant.BlendModeNormal; break;
                case "add":        result = Constant.BlendModeAdd; break;
                case "subtract":   result = Constant.BlendModeSubtract; break;
                case "invert":     result = Constant.BlendModeNormal; break;
                case "alpha":      result = Constant.BlendModeAlpha; break;
                case "erase":      result = Constant.BlendModeErase; break;
                case "overlay":    result = Constant.BlendModeNormal; break;
                case "hardlight":  result = Constant.BlendModeNormal; break;
            }
            return (int)result;
        }
    }
}
