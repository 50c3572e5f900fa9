// Stand-in for the Bugsnag error reporter: records the app version, breadcrumbs and tab entries.
using System.Collections.Generic;

public static class Bugsnag
{
	public static string AppVersion;
	public static readonly List<string> Breadcrumbs = new List<string>();
	public static readonly List<string[]> TabEntries = new List<string[]>();	// { tab, key, value }

	public static void LeaveBreadcrumb(string message) { Breadcrumbs.Add(message); }

	public static void AddToTab(string tab, string key, string value) { TabEntries.Add(new[] { tab, key, value }); }
}
