// Stand-in for the Facebook SDK (Facebook.Unity): sign-in answers at once as a user who accepts, unless FB.StandInUserAccepts is false.
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result);

	public interface ILoginResult
	{
		bool Cancelled { get; }
		string Error { get; }
		AccessToken AccessToken { get; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken;
		public string UserId;
		public IEnumerable<string> Permissions;
	}

	public class LoginResult : ILoginResult
	{
		public bool Cancelled { get; internal set; }
		public string Error { get; internal set; }
		public AccessToken AccessToken { get; internal set; }
	}

	public static class FB
	{
		public static bool StandInUserAccepts = true;	// test-facing
		public static string StandInUserId = "100000000000001";	// test-facing
		public static readonly List<string[]> AskedPermissions = new List<string[]>();	// one entry per login asked

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInit = null, HideUnityDelegate onHideUnity = null)
		{
			// Init finishes at once, calls onInit before it returns and never calls onHideUnity,
			// whereas the SDK initializes asynchronously.
			IsInitialized = true;
			if (onInit != null) onInit();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			string[] asked = permissions == null ? new string[0] : permissions.ToArray();
			AskedPermissions.Add(asked);
			LoginResult result = new LoginResult();
			if (StandInUserAccepts)
			{
				IEnumerable<string> had = AccessToken.CurrentAccessToken == null ? new string[0] : AccessToken.CurrentAccessToken.Permissions;
				AccessToken.CurrentAccessToken = new AccessToken { UserId = StandInUserId, Permissions = had.Union(asked).ToArray() };
				result.AccessToken = AccessToken.CurrentAccessToken;
			}
			else result.Cancelled = true;
			if (callback != null) callback(result);
		}
	}
}
