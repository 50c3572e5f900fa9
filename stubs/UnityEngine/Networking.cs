// Stand-in for the Unity engine: UnityEngine.Networking (UnityWebRequest over HttpClient, asset bundles from the host's registry)
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
	public class UploadHandler : IDisposable
	{
		public byte[] data { get; protected set; }
		public string contentType { get; set; }
		public void Dispose() { }
	}
	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { this.data = data; }
	}

	public class DownloadHandler : IDisposable
	{
		public byte[] data { get; internal set; }
		public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }
		public void Dispose() { }
	}
	public sealed class DownloadHandlerBuffer : DownloadHandler { }
	public sealed class DownloadHandlerAssetBundle : DownloadHandler
	{
		internal AssetBundle bundle;
		public static AssetBundle GetContent(UnityWebRequest www) { return (www.downloadHandler as DownloadHandlerAssetBundle)?.bundle; }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
	}

	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
		readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		internal Hash128? bundleHash;
		internal bool isBundleRequest;

		public string url { get; set; }
		public string method { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		/// <summary>
		/// Unity reads 0 as no timeout at all. Here 0 becomes five seconds, so slow calls fail as
		/// timeouts.
		/// </summary>
		public int timeout { get; set; } // seconds; 0 = the stand-in's short default
		public bool isDone { get; private set; }
		public bool isNetworkError { get; private set; }
		public bool isHttpError { get; private set; }
		public long responseCode { get; private set; }
		public string error { get; private set; }

		public UnityWebRequest(string url) : this(url, "GET") { }
		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

		public void SetRequestHeader(string name, string value) { headers[name] = value; }

		// Does the whole call here (blocking, short timeout); a coroutine yielding the operation resumes on the next frame.
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			// Bundle requests do no download: the assets come from the host's registry, looked up
			// by bundle name.
			if (isBundleRequest) FetchBundle(); else FetchHttp();
			isDone = true;
			return new UnityWebRequestAsyncOperation { isDone = true };
		}

		void FetchHttp()
		{
			try
			{
				var request = new HttpRequestMessage(new HttpMethod(method ?? "GET"), url);
				if (uploadHandler != null && uploadHandler.data != null) request.Content = new ByteArrayContent(uploadHandler.data);
				if (uploadHandler?.contentType != null) request.Content?.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
				foreach (var h in headers)
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
					{
						request.Content.Headers.Remove(h.Key);
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeout > 0 ? timeout : 5)))
				using (HttpResponseMessage response = client.Send(request, cts.Token))
				{
					responseCode = (long)response.StatusCode;
					byte[] body = response.Content.ReadAsByteArrayAsync(cts.Token).GetAwaiter().GetResult();
					if (downloadHandler != null) downloadHandler.data = body;
					if (responseCode >= 400)
					{
						isHttpError = true;
						error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				isNetworkError = true;
				error = e is OperationCanceledException ? "Request timeout" : "Cannot connect to destination host";
				Debug.LogWarning("[UnityWebRequest] " + method + " " + url + ": " + e.Message);
			}
		}

		void FetchBundle()
		{
			string name = Caching.BundleName(url);
			if (!Engine.bundles.TryGetValue(name, out AssetBundleManifest.Entry entry))
			{
				responseCode = 404;
				isHttpError = true;
				error = "HTTP/1.1 404 Not Found";
				return;
			}
			responseCode = 200;
			((DownloadHandlerAssetBundle)downloadHandler).bundle = new AssetBundle { name = name, assets = entry.assets };
			if (bundleHash.HasValue) Engine.cachedBundles.Add(Caching.CacheKey(url, bundleHash.Value));
		}

		public void Dispose() { }
	}

	public static class UnityWebRequestAssetBundle
	{
		public static UnityWebRequest GetAssetBundle(string uri)
		{
			return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerAssetBundle(), isBundleRequest = true };
		}
		/// <summary>
		/// The crc is ignored here. Unity fails a bundle whose CRC differs when crc is nonzero.
		/// </summary>
		public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
		{
			var www = GetAssetBundle(uri);
			www.bundleHash = hash;
			return www;
		}
	}
}
