/*
 * Builds typed models from a JsonCollection by reflection, calling for each entry the model type's
 * constructor that takes a JsonDictionary.
 */
using System;
using System.Linq;
using Quavibex.Models;
using System.Reflection;
using System.Collections.Generic;

namespace Quavibex
{
    public class ModelHelper
    {
        public ModelHelper(){}

        public static T[] GetArray<T>(JsonCollection raws) where T : Model
        {
            return GetList<T>(raws).ToArray();
        }

        public static List<T> GetList<T>(JsonCollection raws) where T : Model
        {
            var type = typeof(T);
            // T must have a public constructor taking exactly a JsonDictionary; each entry is cast
            // to that type before the call.
            var ctor = type.GetConstructor(new Type[]{typeof(JsonDictionary)});
            var list = new List<T>();
            raws.ForEach(raw => {
                var model = (T)ctor.Invoke(new object[]{(JsonDictionary)raw});
                list.Add(model);
            });
            return list;
        }
    }
}
