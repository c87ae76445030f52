using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Japanese line breaking (kinsoku) for a Text: GetText sets the text so that no line starts with a closing punctuation mark.
/// Lines break only where the text breaks them here (nothing is laid out), so a break just before such a mark is moved after it.
/// </summary>
public class NoHeadPunctuationMarks : MonoBehaviour
{
    private const string HeadForbidden = "、。，．・：；？！ー）」』】〕〉》”’,.:;?!)]}";

    public string GetText(string text)
    {
        string result = Format(text);
        Text label = GetComponent<Text>();
        if (label != null)
        {
            label.text = result;
        }
        return result;
    }

    public static string Format(string text)
    {
        if (string.IsNullOrEmpty(text))
            return string.Empty;

        System.Text.StringBuilder builder = new System.Text.StringBuilder(text.Length);
        for (int i = 0; i < text.Length; ++i)
        {
            char c = text[i];
            if (c == '\n' && i + 1 < text.Length && HeadForbidden.IndexOf(text[i + 1]) >= 0)
            {
                // move the mark to the end of the previous line
                builder.Append(text[i + 1]);
                builder.Append('\n');
                ++i;
                continue;
            }
            builder.Append(c);
        }
        return builder.ToString();
    }
}
