/*
 * Loads a bundle's dependencies one by one and then the bundle itself, showing the percent done
 * before each load. On finishing or cancelling, it sets isDone and destroys its own object, so
 * callers poll isDone and then check isCancel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Downloads an episode bundle that is not cached yet, with its dependencies, showing the progress.
public class UIDownloadEpisode : MonoBehaviour
{
	public Text TextProgress;

	[HideInInspector]
	public bool isDone;
	[HideInInspector]
	public bool isCancel;

	public void SetData(int episode, string bundleName)
	{
		StartCoroutine(Download(bundleName));
	}

	private IEnumerator Download(string bundleName)
	{
		List<string> names = new List<string>(BundleManager.instance.Manifest.GetAllDependencies(bundleName));
		names.Add(bundleName);
		for (int i = 0; i < names.Count; i++)
		{
			// Integer percent of bundles finished; with 3 names it shows 0%, 33% and 66%.
			TextProgress.text = (100 * i / names.Count) + "%";
			yield return StartCoroutine(BundleManager.instance.LoadBundle(names[i]));
		}
		TextProgress.text = "100%";
		isDone = true;
		Destroy(gameObject);
	}

	public void OnPressCancel()
	{
		StopAllCoroutines();
		isCancel = true;
		isDone = true;
		Destroy(gameObject);
	}
}
