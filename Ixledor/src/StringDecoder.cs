/// <summary>
/// The program's hidden strings. Their table is not available, so a string's id is its text.
/// </summary>
internal static class StringDecoder
{
    public static string GetString(int id)
    {
        return id.ToString();
    }
}
