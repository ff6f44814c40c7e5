using System.IO;

namespace Assets.PrototypingKit.Patterns
{
    public static class FileUtility
    {
        /// <summary>
        /// Writes text to the file at path, creating its folder if needed.
        /// </summary>
        public static void WriteToFile(string path, string text)
        {
            var folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }

            File.WriteAllText(path, text);
        }

        public static void WriteToFile(string folder, string fileName, string text)
        {
            WriteToFile(Path.Combine(folder, fileName), text);
        }

        public static string ReadStringFromFile(string path)
        {
            return File.ReadAllText(path);
        }

        /// <summary>
        /// True when the folder holds a file matching the search pattern (e.g. "*.json").
        /// </summary>
        public static bool FileExists(string folder, string searchPattern)
        {
            return Directory.Exists(folder) && Directory.GetFiles(folder, searchPattern).Length > 0;
        }
    }
}
