/// <summary>
/// Copies a text (user ID, migration code) to the clipboard. There is no OS clipboard here: the copy is kept in Text (with its Title).
/// </summary>
public static class ClipboardWriter
{
    public static string Title { get; private set; }
    public static string Text { get; private set; }

    public static void Write(string title, string text)
    {
        Title = title;
        Text = text;
    }
}
