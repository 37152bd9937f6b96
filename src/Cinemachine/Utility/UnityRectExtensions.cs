using UnityEngine;

namespace Cinemachine.Utility
{
	/// <summary>
	/// Extensions to UnityEngine.Rect
	/// </summary>
	public static class UnityRectExtensions
	{
		/// <summary>Inflate the rectatngle in both dimensions</summary>
		public static Rect Inflated(this Rect r, Vector2 delta)
		{
			// Each side moves out by delta, so size grows by twice delta. Width 4 with delta.x 1
			// becomes 6, and a negative delta shrinks the rectangle.
			return new Rect(r.xMin - delta.x, r.yMin - delta.y,
				r.width + (delta.x * 2), r.height + (delta.y * 2));
		}
	}
}
