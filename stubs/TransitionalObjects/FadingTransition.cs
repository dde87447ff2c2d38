// Stand-in for the UI-transition asset: FadingTransition, fading the alpha of the UI graphics on its object.
using UnityEngine;
using UnityEngine.UI;

namespace TransitionalObjects
{
	public class FadingTransition : BaseTransition
	{
		// Alpha at the start and at the end pose.
		public float startAlpha = 0f;
		public float endAlpha = 1f;

		public override void Apply(float percentage)
		{
			foreach (Graphic graphic in GetComponents<Graphic>())
			{
				Color c = graphic.color;
				c.a = Mathf.LerpUnclamped(startAlpha, endAlpha, percentage);
				graphic.color = c;
			}
		}
	}
}
