// Stand-in for NGUI's NGUITools (only DestroyChildren is called).
using UnityEngine;

public static class NGUITools
{
	// Children are detached at once (so childCount is 0 right away) and destroyed.
	public static void DestroyChildren(Transform t)
	{
		while (t.childCount > 0)
		{
			Transform child = t.GetChild(0);
			child.SetParent(null);
			Object.Destroy(child.gameObject);
		}
	}
}
