// Stand-in for the Unity engine: UnityEngine.UI LayoutElement and LayoutRebuilder (no layout is computed headless).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class LayoutElement : UIBehaviour
	{
		public virtual float minHeight { get; set; } = -1f;
	}

	public class LayoutRebuilder
	{
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
		}
	}
}
