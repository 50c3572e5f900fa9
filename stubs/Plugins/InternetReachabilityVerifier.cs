// Stand-in for the Internet Reachability Verifier plugin: requests customMethodURL every few seconds of engine time.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
	public enum Status { PendingVerification, Error, NetVerified, NetNotAvailable }

	public delegate void StatusChangedDelegate(Status newStatus);

	static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };

	public string customMethodURL;
	public float checkIntervalSeconds = 5f;
	public string lastError;
	public StatusChangedDelegate statusChangedDelegate;
	Status current = Status.PendingVerification;
	float nextCheckTime;

	public Status status
	{
		get { return current; }
		private set
		{
			if (current == value) return;
			current = value;
			if (statusChangedDelegate != null) statusChangedDelegate(value);
		}
	}

	void Update()
	{
		if (Time.time < nextCheckTime) return;
		nextCheckTime = Time.time + checkIntervalSeconds;
		// Each check holds up Update until an answer comes or the two-second timeout passes, while
		// the plugin runs its checks in the background.
		try
		{
			// Any HTTP answer, whatever its code, proves the network.
			http.GetAsync(customMethodURL).GetAwaiter().GetResult().Dispose();
			status = Status.NetVerified;
		}
		catch (Exception e)
		{
			lastError = e.Message;
			status = e is HttpRequestException || e is TaskCanceledException ? Status.NetNotAvailable : Status.Error;
		}
	}
}
