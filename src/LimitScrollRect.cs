using UnityEngine;

// The lobby map's horizontal scroll view; the content's pivot is its centre.
public class LimitScrollRect : MonoBehaviour
{
	public RectTransform content;
	public RectTransform viewport;

	// 0 shows the content's left end, 1 its right end.
	public void SetScrollRectPos(int normalizedPos)
	{
		float limit = Mathf.Max(0f, (content.sizeDelta.x - viewport.sizeDelta.x) / 2f);
		Vector2 position = content.anchoredPosition;
		position.x = limit * (1 - 2 * normalizedPos);
		content.anchoredPosition = position;
	}
}
