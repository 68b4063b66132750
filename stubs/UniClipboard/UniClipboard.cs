// Stand-in for UniClipboard: the system clipboard, kept as a string in the process.
public static class UniClipboard
{
    static string text = string.Empty;

    public static void SetText(string str) { text = str ?? string.Empty; }
    public static string GetText() { return text; }
}
