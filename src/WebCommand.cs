/*
 * Send puts the player's uid (when known) and signed key on the request, serializes it, and runs
 * Post on the UIManager object. The reply therefore reaches the handler on the main thread at
 * least a frame later. Post turns a network, HTTP or parse failure, or an empty reply, into a T
 * with result_code -1, so the handler gets a packet, never null, and tests IsError.
 */
using System.Collections;
using System.Text;
using JsonFx.Json;
using UnityEngine;
using UnityEngine.Networking;

// Posts a request packet as JSON to the game server and hands the reply (or an error packet) to the handler.
public class WebCommand<T> where T : ResPacketBase, new()
{
	public delegate void NetReqCompleteHandler(T res);

	public static void Send(string path, ReqPacketBase req, NetReqCompleteHandler handler)
	{
		PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
		if (player.myInfo != null)
		{
			req.uid = player.myInfo.uid;
		}
		req.signed_key = player.UserSignedKey;
		MonoSingleton<UIManager>.Instance.StartCoroutine(Post(GlobalSetting.ConfigData.ServerUrl + path, JsonWriter.Serialize(req), handler));
	}

	private static IEnumerator Post(string url, string body, NetReqCompleteHandler handler)
	{
		UnityWebRequest www = new UnityWebRequest(url, "POST");
		www.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body));
		www.downloadHandler = new DownloadHandlerBuffer();
		www.SetRequestHeader("Content-Type", "application/json");
		yield return www.SendWebRequest();

		T res = null;
		string error = www.error;
		if (!www.isNetworkError && !www.isHttpError)
		{
			try
			{
				res = JsonReader.Deserialize<T>(www.downloadHandler.text);
			}
			catch (System.Exception e)
			{
				error = e.Message;
			}
		}
		if (res == null)
		{
			Debug.Log("WebCommand " + url + " failed: " + error);
			// error stays null when the body deserializes to null without an exception, hence the
			// fallback text.
			res = new T { result_code = -1, result_msg = error ?? "empty reply" };
		}
		if (handler != null)
		{
			handler(res);
		}
	}
}
