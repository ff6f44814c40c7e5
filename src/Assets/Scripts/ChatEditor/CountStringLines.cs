public static class CountStringLines
{
    /// <summary>
    /// The number of lines in text; a final newline does not start another line.
    /// </summary>
    public static int CountLines(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return 0;
        }

        var lines = text.Split('\n').Length;
        return text.EndsWith("\n") ? lines - 1 : lines;
    }
}
