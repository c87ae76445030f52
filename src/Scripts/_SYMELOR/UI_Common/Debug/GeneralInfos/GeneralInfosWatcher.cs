/*
 * Shows a panel of runtime facts: the active scene, build labels, a smoothed frame rate, texture
 * count and memory, allocated and reserved memory, and server time. It also has a button that
 * loads ResetScene. Update drives two samplers: the frame rate every frame and a scan of all
 * textures every half second.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GeneralInfosWatcher : ADebugWatcher
{
    private int frameCount = 0;
    private float dt = 0;
    private float fps = 0;
    private int textureCount = 0;
    private uint textureMemorySize = 0;
    private float timer;
    private float updateRate = 4f; // 4 updates per sec
    private float updateDelay = 0.5f; // every 0.5f interval

    /// <summary>
    /// Wraps low rates in rich-text color tags: below 10 is red, 10 to 24 is yellow, and 25 and
    /// above is plain. For example, 24 shows yellow and 25 does not.
    /// </summary>
    private string getStringForFPS(int currentFps)
    {
        string outputString = currentFps.ToString();
        if (currentFps < 10)
        {
            outputString = "<color=red>" + outputString + "</color>";
        }
        else if (currentFps < 25)
        {
            outputString = "<color=yellow>" + outputString + "</color>";
        }
        return outputString;
    }

    public override void OnDisplay()
	{
		GUILayout.BeginVertical( "Box" );
		GUILayout.Label("General Infos", DebugMenu.Instance.TitleStyle );
        GUILayout.Label("Current scene : "+ SceneManager.GetActiveScene().name );
        GUILayout.Label("Version : 1.4.11");
		GUILayout.Label("Build Type : " + VersionWriter.BuildTypes.Dev );
        GUILayout.Label("FPS : " + getStringForFPS((int)fps) );
        GUILayout.Label("TextureCount : " + textureCount.ToString());
        GUILayout.Label("TextureMemory : " + DebugMenu.GetStringForMemorySize(textureMemorySize));
        GUILayout.Label("Allocated memory : " + DebugMenu.GetStringForMemorySize(UnityEngine.Profiler.GetTotalAllocatedMemory()));
        GUILayout.Label("Reserved memory : " + DebugMenu.GetStringForMemorySize(UnityEngine.Profiler.GetTotalReservedMemory()));
		GUILayout.Label("Server time : " + NetApiManager.GetCurrentServerTimeString());
		if(GUILayout.Button("RESET GAME"))
			SceneManager.LoadScene("ResetScene");

        GUILayout.EndVertical();
    }
    private void updateFPS()
    {
        ++frameCount;
        dt += Time.deltaTime;
        // Frames are counted until more than a quarter second has passed, then averaged. For
        // example, 16 frames over 0.26 s gives about 61.5; then 0.01 s carries into the next
        // window and the frame count restarts at 0.
        if (dt > 1.0f / updateRate)
        {
            fps = frameCount / dt;
            frameCount = 0;
            dt -= 1.0f / updateRate;
        }
    }
    private void updateTextureMemorySize()
    {
        // Finds every loaded Texture, including ones not used in a scene, and sums their runtime
        // sizes; the total is rebuilt from zero on each scan.
        UnityEngine.Object[] textures = Resources.FindObjectsOfTypeAll(typeof(Texture));
        textureCount = textures.Length;
        textureMemorySize = 0;
        foreach (Texture texture in textures)
        {
            textureMemorySize += (uint)UnityEngine.Profiler.GetRuntimeMemorySize(texture);
        }
    }

    public override void Update()
    {
        updateFPS();
        this.timer -= Time.deltaTime;
        // timer starts at 0, so the first Update scans textures at once; later scans come every
        // updateDelay seconds.
        if (this.timer <= 0)
        {
            this.timer = updateDelay;
            this.updateTextureMemorySize();
        }
    }
}
