// Stand-in for Unity's UnityEngine.UI.GraphicRaycaster: a canvas's raycaster that can be enabled or disabled; nothing is drawn, so it finds nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }

        public bool ignoreReversedGraphics { get; set; } = true;
        public BlockingObjects blockingObjects { get; set; } = BlockingObjects.None;

        public override Camera eventCamera
        {
            get
            {
                Canvas[] cs = gameObject.GetComponents<Canvas>();
                if (cs.Length == 0 || cs[0].renderMode == RenderMode.ScreenSpaceOverlay) return null;
                return cs[0].worldCamera != null ? cs[0].worldCamera : Camera.main;
            }
        }
    }
}
