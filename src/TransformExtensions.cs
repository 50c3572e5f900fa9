/*
 * Helpers for a transform's local position. SetLocalPositionY keeps x and z by copying the vector,
 * editing it and assigning it back, because localPosition returns a copy of the struct.
 */
using UnityEngine;

namespace dorteria
{
	public static class TransformExtensions
	{
		public static void SetLocalPosition(this Transform transform, float x, float y, float z)
		{
			transform.localPosition = new Vector3(x, y, z);
		}

		public static void SetLocalPositionY(this Transform transform, float y)
		{
			Vector3 pos = transform.localPosition;
			pos.y = y;
			transform.localPosition = pos;
		}
	}
}
