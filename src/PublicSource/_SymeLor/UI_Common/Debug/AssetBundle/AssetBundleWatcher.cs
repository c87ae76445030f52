/*
 * Draws a debug panel for asset bundle loading. Four switch rows flip the static loading flags in
 * AssetBundleSettings and save each flag to PlayerPrefs. A scroll view below lists the names of
 * the bundles that AssetBundleManager has loaded and the count of objects that AssetLoader holds
 * in its cache.
 */
using UnityEngine;
using UnityEngine.UI;

public class AssetBundleWatcher : ADebugWatcher
{
    private const float MinLabelWidth = 0;
    private const float BundleURLWidth = 200;
    private const float SwitchButtonWidth = 80f;
    private Vector2 scrollViewPos = Vector2.zero;

	/// <summary>
	/// The shown state comes from PlayerPrefs, with the current field only as its default, so a
	/// stored choice wins over the field. Pressing SWITCH writes the negated shown value to both
	/// the ref field and the pref. For example, with no stored key and a true field the row shows
	/// True, and one press sets the field to false and stores 0. The field is written only on a
	/// press.
	/// </summary>
	protected void DisplaySwitchButton(string playerPref, ref bool currValue, string label)
	{
		GUILayout.BeginHorizontal();
		bool displayValue =  PlayerPrefs.GetInt(playerPref,currValue? 1:0) == 1? true:false;
		GUILayout.Label (label, GUILayout.MinWidth( MinLabelWidth ));
		GUILayout.Label ( displayValue.ToString() );
		if(GUILayout.Button("SWITCH", GUILayout.MinWidth(SwitchButtonWidth), GUILayout.MaxWidth(SwitchButtonWidth)))
		{
			currValue = !displayValue;
			PlayerPrefs.SetInt( playerPref, currValue ? 1 : 0);
		}
		GUILayout.EndHorizontal();
	}
	public override void OnDisplay()
	{
		GUILayout.BeginVertical( "Box" );
		GUILayout.Label("ASSET BUNDLES : ", DebugMenu.Instance.TitleStyle);
		DisplaySwitchButton("LoadFromResourcesFirst", ref AssetBundleSettings.LoadFromResourcesFirst, "Load resources first ? : ");
		DisplaySwitchButton("LoadResourcesBundle", ref AssetBundleSettings.LoadResourceBundles, "Download/Load resource asset bundles ? : ");
		DisplaySwitchButton("LoadFromAssetBundles", ref AssetBundleSettings.LoadFromAssetBundles, "Load from bundles at runtime ? : ");
		DisplaySwitchButton("FallBackOnResources", ref AssetBundleSettings.FallbackOnResources, "Fallback on runtime resources load ? : ");
        scrollViewPos = GUILayout.BeginScrollView(scrollViewPos, false, false);
        GUILayout.Label("LOADED BUNDLES : ", DebugMenu.Instance.TitleStyle);
		AssetBundleManager.AssetBundleContainer[] containers = AssetBundleManager.GetAllLoadedBundleContainers();
		foreach (var container in containers)
		{
			GUILayout.Label(container.Bundle.name);
		}
        GUILayout.Label("CACHED OBJECTS : ", DebugMenu.Instance.TitleStyle);
		GUILayout.Label("Total count : "+ AssetLoader.GetCachedObjectsCount());
        GUILayout.EndScrollView();
        GUILayout.EndVertical();
    }

    public override void Update()
    {
       
    }
}
