/*
 * Draws a debug panel box that holds only a title row; Update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class LandanoWatcher : ADebugWatcher
{
    #region Constants

    private const float ButtonWidth = 30;
    private const float ButtonHeight = 30;

    #endregion

    public LandanoWatcher()
    {
    }

	/// <summary>
	/// Returns the value moved by step when a button was pressed in this pass, and unchanged
	/// otherwise, so a caller must store the result.
	/// </summary>
	static int DisplayInt(int value, string label, int step)
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label(label + " : ");
		GUILayout.Label(value.ToString());
		if (GUILayout.Button("-", GUILayout.MinWidth(ButtonWidth), GUILayout.MaxWidth(ButtonWidth), GUILayout.MinHeight(ButtonHeight), GUILayout.MaxHeight(ButtonHeight)))
		{
			value -= step;
		}
		if (GUILayout.Button("+", GUILayout.MinWidth(ButtonWidth), GUILayout.MaxWidth(ButtonWidth), GUILayout.MinHeight(ButtonHeight), GUILayout.MaxHeight(ButtonHeight)))
		{
			value += step;
		}
		GUILayout.EndHorizontal();
		return value;
	}

	public override void OnDisplay()
	{
		GUILayout.BeginVertical( "Box" );
        GUILayout.Label("Landano Infos", DebugMenu.Instance.TitleStyle);
        GUILayout.EndVertical();
    }
    public override void Update()
    {
    }
}
