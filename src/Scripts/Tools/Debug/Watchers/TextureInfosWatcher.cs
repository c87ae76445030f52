/*
 * Debug watcher that takes a snapshot of every loaded Texture and its runtime memory size once per
 * second, sorted largest first. It draws the list in a scrollable GUILayout box that a
 * single-finger drag can also scroll.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextureInfosWatcher : ADebugWatcher
{
	private float timer;
	private float updateDelay = 1f;//seconds

	private class TextureInfo
	{
		public string textureName = string.Empty;
		public uint size;
	}

	private List<TextureInfo> textureInfoList = new List<TextureInfo>();

	private Vector2 scrollPos = Vector2.zero;

	public override void OnDisplay()
	{
		GUILayout.BeginVertical("Box");
		GUILayout.Label("Loaded textures : ", DebugMenu.Instance.TitleStyle);
		scrollPos = GUILayout.BeginScrollView(scrollPos, false, false);
		foreach( TextureInfo textureInfo in textureInfoList )
		{
			GUILayout.Label(textureInfo.textureName + " : " + DebugMenu.GetStringForMemorySize(textureInfo.size));
		}
		GUILayout.EndScrollView();
		GUILayout.EndVertical();
	}

	public override void Update()
	{
		timer -= Time.deltaTime;
		// The timer starts at 0, so the first Update refreshes the list at once.
		if( timer <= 0f )
		{
			timer = updateDelay;
			updateTextureMemorySize();
		}

		if( Input.touchCount == 1 )
		{
			Touch touch = Input.touches[0];
			if( touch.phase == TouchPhase.Moved )
			{
				// A finger drag shifts the scroll position by the touch's vertical delta.
				scrollPos.y += touch.deltaPosition.y;
			}
		}
	}

	private void updateTextureMemorySize()
	{
		Object[] rtObjects = Resources.FindObjectsOfTypeAll( typeof(Texture) );
		// The list is rebuilt from scratch on each refresh.
		textureInfoList.Clear();

		foreach( Texture rtObject in rtObjects )
		{
			TextureInfo info = new TextureInfo();
			info.textureName = rtObject.name;
			info.size = (uint)Profiler.GetRuntimeMemorySize(rtObject);
			textureInfoList.Add(info);
		}

		// Comparing y to x sorts in descending order, so sizes 1 MB and 4 MB end up as 4 MB then 1
		// MB.
		textureInfoList.Sort( (x,y) => y.size.CompareTo(x.size) );
	}
}
