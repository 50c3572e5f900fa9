// Stand-in for NGUI's TweenPosition: while enabled, moves localPosition ping-pong between from and to.
using UnityEngine;

public class TweenPosition : MonoBehaviour
{
	public Vector3 from;
	public Vector3 to;
	public float duration = 1f;
	float factor;

	void Update()
	{
		factor = (factor + Time.deltaTime / duration) % 2f;
		float f = factor > 1f ? 2f - factor : factor;
		transform.localPosition = new Vector3(from.x + (to.x - from.x) * f, from.y + (to.y - from.y) * f, from.z + (to.z - from.z) * f);
	}
}
