/// <summary>
/// Hides the program's strings: SERT gives its text back as it is given.
/// </summary>
public static class Module1
{
    public static string SERT(string text, int key)
    {
        return text;
    }
}
