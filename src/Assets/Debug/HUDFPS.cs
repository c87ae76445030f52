using UnityEngine.UI;

public class HUDFPS : UnityEngine.MonoBehaviour
{
	//FPS rate display update interval
	public float updateInterval = 0.2f;
	float accum = 0.0f;
	int frames = 0;
	float timeleft = 0.0f;
	private UnityEngine.GUIText GUIText;

	void Start ()
	{
		//Checkif GUIText attached to the same object, disable if not
        GUIText = GetComponent<UnityEngine.GUIText>();
		if (GUIText == null) 
		{
			enabled = false;
			return;
		}
		timeleft = updateInterval;
	}

	void Update () {
		timeleft -= UnityEngine.Time.deltaTime;
		// deltaTime is scaled, so this gives real frames per second. At timeScale 0.5 and 60 real
		// FPS, 0.5/(1/120) = 60.
		accum += UnityEngine.Time.timeScale/UnityEngine.Time.deltaTime;
		++frames;
		
		//Display framerate on screen if interval reached and reset values
		if( timeleft <= 0.0 )
		{
			// This is the mean of the per-frame rates over the interval.
			float _fps = accum/frames;
			string fps = string.Format( "{0:F2} FPS",_fps);
			GUIText.text = fps;
			
			// Shows red under 10 FPS, yellow under 30 and green otherwise.
			if( _fps < 10 )
				GUIText.material.color = UnityEngine.Color.red;
			else 
				if( _fps < 30 )
					GUIText.material.color = UnityEngine.Color.yellow;
				else
					GUIText.material.color = UnityEngine.Color.green;

			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
