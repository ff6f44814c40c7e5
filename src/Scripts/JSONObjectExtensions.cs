/*
 * Reads a file's text into a JSONObject, and flattens a list of JSONObjects into an int, string or
 * bool array, one element per item in list order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class JSONObjectExtensions
{
    /// <summary>
    /// Reads and parses the JSON file at path.
    /// </summary>
    public static JSONObject GetJSONFromPath(this string path)
    {
        return new JSONObject(File.ReadAllText(path));
    }

    public static int[] ConvertArrayToInt(this List<JSONObject> list)
    {
        // The cast drops any fraction toward zero: 2.9 gives 2.
        return list.Select(item => (int) item.n).ToArray();
    }

    public static string[] ConvertArrayToString(this List<JSONObject> list)
    {
        return list.Select(item => item.str).ToArray();
    }

    public static bool[] ConvertArrayToBool(this List<JSONObject> list)
    {
        return list.Select(item => item.b).ToArray();
    }
}
