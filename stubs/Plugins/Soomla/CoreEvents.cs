// Stand-in for Soomla core's Soomla.CoreEvents: the events object Soomla keeps in the scene (no core event is listened to).
using UnityEngine;

namespace Soomla
{
	public class CoreEvents : MonoBehaviour
	{
		public static CoreEvents Instance { get; private set; }

		public static void Initialize()
		{
			if (Instance != null) return;
			GameObject go = new GameObject("CoreEvents");
			DontDestroyOnLoad(go);
			Instance = go.AddComponent<CoreEvents>();
		}
	}
}
