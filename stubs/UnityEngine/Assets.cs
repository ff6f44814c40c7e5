// Stand-in for Unity's assets: Sprite and TextAsset placeholders, Resources.Load reading <dataPath>/Resources.
using System.IO;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        /// Stand-in constructor: a blank placeholder sprite.
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public sealed class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }

        public override string ToString()
        {
            return text;
        }
    }

    public static class Resources
    {
        /// The TextAsset at <dataPath>/Resources/<path>.json (or .txt), named after the file; null if there is none.
        public static Object Load(string path)
        {
            foreach (string extension in new[] { ".json", ".txt" })
            {
                string file = Path.Combine(Application.dataPath, "Resources", path + extension);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            return null;
        }
    }
}
