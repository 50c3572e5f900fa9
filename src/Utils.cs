using System;
using UnityEngine;

public static class Utils
{
	// Unix time in seconds.
	public static int ConvertToTimestamp(DateTime value)
	{
		return (int)(value.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}

	// The text of the TextAsset at Resources/<path>, or null.
	public static string GetResourcesStringFile(string path)
	{
		TextAsset asset = Resources.Load(path) as TextAsset;
		return (asset != null) ? asset.text : null;
	}

	public static void SetLayers(GameObject obj, int layer)
	{
		obj.layer = layer;
		for (int i = 0; i < obj.transform.childCount; i++)
		{
			SetLayers(obj.transform.GetChild(i).gameObject, layer);
		}
	}
}
