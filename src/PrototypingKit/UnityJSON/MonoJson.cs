using System;
using System.IO;
using Assets.PrototypingKit.Patterns;
using UnityEngine;

namespace PrototypingKit.UnityJSON
{
    /// <summary>
    /// Base of a data class that reads itself from and prints itself to JSON through JsonUtility.
    /// </summary>
    [Serializable]
    public class MonoJson<T>
    {
        public static T Load(TextAsset json)
        {
            return JsonUtility.FromJson<T>(json.text);
        }

        public string Print(bool pretty = false)
        {
            return JsonUtility.ToJson(this, pretty);
        }
    }

    public static class TextAssetExtensions
    {
        /// <summary>
        /// Writes data as JSON over the asset's file in Resources/JSON.
        /// </summary>
        public static void WriteToFile(this TextAsset asset, object data)
        {
            FileUtility.WriteToFile(Path.Combine(Application.dataPath, "Resources", "JSON", asset.name + ".json"), JsonUtility.ToJson(data, true));
        }
    }
}
