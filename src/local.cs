/// <summary>
/// The obfuscator's string hook: hidden text is not decoded, so decrypt returns its argument.
/// </summary>
public static class local
{
    public static string decrypt(string text)
    {
        return text;
    }
}
