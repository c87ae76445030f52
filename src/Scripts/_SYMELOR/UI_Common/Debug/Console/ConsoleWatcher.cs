/*
 * Collects log messages in a shared, newest-first list capped at twenty entries and draws them as
 * colored, word-wrapped lines in a scrolling debug panel. AddLog is static, so any code can add to
 * the list even before a watcher draws it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConsoleWatcher : ADebugWatcher
{
    public enum LogMessageMode
    {
        None,
        Warning,
        Error
    }
    class LogMessage
    {
        public string Text;
        public LogMessageMode Mode;
    }

    private const float LineWidth = 244.0f;
    private const int LogListSize = 20;
    private Vector2 scrollPos = Vector2.zero;

    /// <summary>
    /// Static, so every ConsoleWatcher instance draws the same list.
    /// </summary>
    private static List<LogMessage> LogMessages = new List<LogMessage>();

	public static void AddLog(string message, LogMessageMode mode)
    {
        LogMessage log = new LogMessage();
        log.Text = message;
        log.Mode = mode;
        // New messages go to the front and the oldest are cut from the end. With twenty stored, a
        // twenty-first is inserted at index 0 and the entry at index 20 is removed.
        LogMessages.Insert(0, log);

        while (LogMessages.Count > LogListSize)
        {
            LogMessages.RemoveAt(LogMessages.Count-1);
        }
    }

    public override void OnDisplay()
	{
        GUILayout.BeginVertical("Box");
		scrollPos = GUILayout.BeginScrollView(scrollPos);
		GUILayout.Label("Console",DebugMenu.Instance.TitleStyle);

		GUIStyle style = new GUIStyle();
        style.normal.textColor = Color.white;
        style.fixedWidth = LineWidth;
        style.wordWrap = true;
        int count = 0;
        foreach (LogMessage log in LogMessages)
        {
			style.normal.textColor = getColorFromMode(log.Mode);
            // Even rows, counting from the newest at 0, are scaled by 0.8 to stripe the list.
            // Unity's Color times a float scales alpha too, so those rows are also slightly
            // transparent.
            style.normal.textColor *= (count % 2 == 0 ? 0.8f : 1f) ;
            GUILayout.Label(log.Text, style);
            count++;
        }
        GUILayout.EndScrollView();
        GUILayout.EndVertical();
    }
    public override void Update()
    {
        if (Input.touchCount == 1)
        {
            Touch input = Input.touches[0];

            if (input.phase == TouchPhase.Moved)
            {					
				this.scrollPos.y += input.deltaPosition.y;	
            }
        }
    }
	private Color getColorFromMode(LogMessageMode msgMode)
    {
        Color previewColor;
        switch (msgMode)
        {
            case LogMessageMode.Error:
                previewColor = Color.red;
                break;

            case LogMessageMode.Warning:
                previewColor = Color.yellow;
                break;

            default:
                previewColor = Color.white;
                break;
        }
        return previewColor;
    }
}
