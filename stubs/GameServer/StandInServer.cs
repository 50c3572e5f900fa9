// Stand-in for the game server: an HttpListener that answers the game's NetRequest posts from in-memory users and data/*.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
	public class StandInServer
	{
		public const int ErrorUnknownUser = 1;
		public const int ErrorNotEnoughCoin = 2;
		public const int ErrorBadRequest = 3;
		public const int ChristmasEventIdx = 2;

		public JObject Tables;				// the m_SPEC_* tables as sent to the game
		public JArray Language;				// m_LANGUAGE rows
		public JArray Events;				// season events: idx, remain_seconds, spin_slots (coupons of slots 1..8), event_info
		public JObject Packages;			// packages: lid -> store product_id and items
		public Dictionary<int, DateTime> EventEnds = new Dictionary<int, DateTime>();
		public Dictionary<int, StandInUser> Users = new Dictionary<int, StandInUser>();
		public List<string> Requests = new List<string>();	// paths served, in order
		public Random Random = new Random();

		private readonly string dataDir;
		private readonly Dictionary<string, Func<StandInUser, JObject, JObject>> handlers;
		private HttpListener listener;
		private int nextUid = 100001;

		public StandInServer(string dataDir = null)
		{
			// GameServer.csproj's LinkBase does not apply to files inside the project, so the data land in data/.
			string dir = Path.Combine(AppContext.BaseDirectory, "GameServerData");
			this.dataDir = dataDir ?? (Directory.Exists(dir) ? dir : Path.Combine(AppContext.BaseDirectory, "data"));
			Tables = (JObject)Expand(Load("tables.json"));
			Language = (JArray)Expand(Load("language.json"));
			Events = (JArray)Load("events.json");
			Packages = (JObject)Load("packages.json");
			foreach (JToken ev in Events)
			{
				EventEnds[(int)ev["idx"]] = DateTime.UtcNow.AddSeconds((int)ev["remain_seconds"]);
			}
			handlers = new Dictionary<string, Func<StandInUser, JObject, JObject>>
			{
				["user/sync_offline"] = SyncOffline,
				["user/cs_rewarded"] = CSRewarded,
				["user/help_level_flag"] = HelpLevelFlag,
				["user/set_extra_info"] = SetExtraInfo,
				["event/christmas_spin"] = ChristmasSpin,
				["gacha/result"] = GachaResult,
				["meta/reward_item"] = MetaReward,
				["control/buy_package_restore"] = BuyPackageRestore,
				["iap/receipt"] = IAPReceipt,
			};
		}

		public bool IsRunning { get { return listener != null; } }

		// url: a loopback prefix ending in '/', e.g. http://127.0.0.1:18480/
		public void Start(string url)
		{
			Stop();
			HttpListener l = new HttpListener();
			l.Prefixes.Add(url);
			l.Start();
			listener = l;
			new Thread(() => Serve(l)) { IsBackground = true, Name = "GameServerStandIn" }.Start();
		}

		public void Stop()
		{
			if (listener != null)
			{
				listener.Close();
				listener = null;
			}
		}

		public StandInUser GetUser(int uid)
		{
			StandInUser u;
			return Users.TryGetValue(uid, out u) ? u : null;
		}

		public StandInUser GetUserByDevice(string deviceId)
		{
			return Users.Values.FirstOrDefault(u => u.device_id == deviceId);
		}

		// A new user starts from data/user.json.
		public StandInUser GetOrCreateUser(string deviceId)
		{
			StandInUser u = GetUserByDevice(deviceId);
			if (u == null)
			{
				u = JsonConvert.DeserializeObject<StandInUser>(File.ReadAllText(Path.Combine(dataDir, "user.json")));
				u.myinfo.uid = nextUid++;
				u.device_id = deviceId;
				u.signed_key = Guid.NewGuid().ToString("N");
				u.signed_key_encrypt = Guid.NewGuid().ToString("N");
				Users[u.myinfo.uid] = u;
			}
			return u;
		}

		// Answers one request packet; null for an unknown path.
		public JObject Handle(string path, JObject req)
		{
			lock (Users)
			{
				Requests.Add(path);
				if (path == "user/login")
				{
					return Ok("m_LOGIN", Login(GetOrCreateUser((string)req["device_id"] ?? "")));
				}
				if (path == "table/load")
				{
					JObject res = (JObject)Tables.DeepClone();
					res["m_LANGUAGE"] = Language.DeepClone();
					res["result_code"] = 0;
					return res;
				}
				Func<StandInUser, JObject, JObject> handler;
				if (!handlers.TryGetValue(path, out handler))
				{
					return null;
				}
				StandInUser u = GetUser((int?)req["uid"] ?? 0);
				if (u == null || u.signed_key != (string)req["signed_key"])
				{
					return Error(ErrorUnknownUser, "unknown user or signed key");
				}
				return handler(u, req);
			}
		}

		private void Serve(HttpListener l)
		{
			while (true)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = l.GetContext();
				}
				catch (Exception)
				{
					return;	// stopped
				}
				try
				{
					Answer(ctx);
				}
				catch (Exception e)
				{
					Console.WriteLine("GameServerStandIn: " + e.Message);
					try { ctx.Response.Abort(); } catch (Exception) { }
				}
			}
		}

		private void Answer(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath.Trim('/');
			string reply = "ok";	// GET: the reachability check
			int status = 200;
			if (ctx.Request.HttpMethod == "POST")
			{
				JObject req = null;
				try
				{
					req = JObject.Parse(new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd());
				}
				catch (JsonException)
				{
				}
				JObject res = req == null ? Error(ErrorBadRequest, "bad json") : Handle(path, req);
				if (res == null)
				{
					status = 404;
					res = Error(ErrorBadRequest, "unknown path " + path);
				}
				reply = res.ToString(Formatting.None);
				ctx.Response.ContentType = "application/json";
			}
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		private object Login(StandInUser u)
		{
			return new
			{
				signed_key = u.signed_key,
				signed_key_encrypt = u.signed_key_encrypt,
				myinfo = u.myinfo,
				extra_info = u.extra_info,
				event_list = Events.Select(ev => EventFor(u, ev)),
				friend_list = u.friend_list,
				lovely_friend_list = u.lovely_friend_list,
				star_list = u.stars.Select(kv => new { gid = kv.Key, star = kv.Value }),
				recv_help = u.recv_help,
				game_info = new { tail_option = Tables["m_SPEC_OPTION"].Where(o => new[] { "MIN_VERSION", "ENABLE_RATING_LEVEL", "RATING_LEVEL_LIST" }.Contains((string)o["option_id"])) },
			};
		}

		// The event as this user sees it: the event's data plus the user's tier, coupons, tutorials and decorations.
		private JObject EventFor(StandInUser u, JToken ev)
		{
			int idx = (int)ev["idx"];
			JObject info = (JObject)ev["event_info"].DeepClone();
			info["remain_time"] = Math.Max(0, (int)(EventEnds[idx] - DateTime.UtcNow).TotalSeconds);
			info["user_tier"] = u.event_tier;
			info["user_coupon"] = u.myinfo.coupon;
			info["user_tutorial_yn"] = u.user_tutorial_yn;
			info["seasonal_user_tutorial_yn"] = u.seasonal_user_tutorial_yn;
			if (u.user_deco_list != null)
			{
				info["user_deco_list"] = JArray.FromObject(u.user_deco_list);
			}
			return new JObject { ["idx"] = idx, ["event_info"] = info };
		}

		private JObject SyncOffline(StandInUser u, JObject req)
		{
			foreach (JToken item in (req["items"] as JArray) ?? new JArray())
			{
				Grant(u, (int)item["item_idx"], (int)item["item_count"]);
			}
			return Ok("m_SYNC", new { myinfo = u.myinfo });
		}

		private JObject CSRewarded(StandInUser u, JObject req)
		{
			Notice notice = u.myinfo.notice;
			if (string.IsNullOrEmpty(notice.n_txt))
			{
				return Error(ErrorBadRequest, "no notice");
			}
			foreach (Item item in notice.item_list)
			{
				Grant(u, item.item_idx, item.item_count);
			}
			u.myinfo.notice = new Notice();
			return Ok("m_NOTICE_CHECK", new { myinfo = u.myinfo });
		}

		private JObject HelpLevelFlag(StandInUser u, JObject req)
		{
			u.recv_help = null;
			return Ok(null, null);
		}

		private JObject SetExtraInfo(StandInUser u, JObject req)
		{
			string key = (string)req["key"];
			if (string.IsNullOrEmpty(key))
			{
				return Error(ErrorBadRequest, "no key");
			}
			u.extra_info[key] = (int?)req["value"] ?? 0;
			return Ok(null, null);
		}

		// Price by the user's tier and the multiple; slot 1..8 drawn; its coupons times the multiple are added.
		private JObject ChristmasSpin(StandInUser u, JObject req)
		{
			JToken ev = Events.FirstOrDefault(e => (int)e["idx"] == ChristmasEventIdx);
			if (ev == null || EventEnds[ChristmasEventIdx] <= DateTime.UtcNow)
			{
				return Error(ErrorBadRequest, "event is not running");
			}
			int multiple = (int?)req["multiple"] ?? 0;
			JToken tier = ev["event_info"]["spin_price"].FirstOrDefault(p => (int)p["user_tier"] == u.event_tier);
			if (tier == null || (multiple != 2 && multiple != 10))
			{
				return Error(ErrorBadRequest, "no price for tier " + u.event_tier + " x" + multiple);
			}
			int price = (int)tier[multiple == 2 ? "multiple_2_price" : "multiple_10_price"];
			if (u.myinfo.coin < price)
			{
				return Error(ErrorNotEnoughCoin, "not enough coins");
			}
			u.myinfo.coin -= price;
			int slot = Random.Next(1, 9);
			int reward = (int)ev["spin_slots"][slot - 1] * multiple;
			u.myinfo.coupon += reward;
			return Ok("m_EVENT_SPIN", new { spin_no = slot, multiple = multiple, reward_amount = reward, user_coupon = u.myinfo.coupon, myinfo = u.myinfo });
		}

		// A free box (used_coin 0) or one bought at item-shop entry 36's price; reward_count coins are added.
		private JObject GachaResult(StandInUser u, JObject req)
		{
			int used = (int?)req["used_coin"] ?? 0;
			int reward = (int?)req["reward_count"] ?? 0;
			int boxPrice = (int)Tables.SelectToken("m_SPEC_ITEM.*[?(@.iid == 36)].normal_price");
			if ((used != 0 && used != boxPrice) || reward < 0)
			{
				return Error(ErrorBadRequest, "bad box price or reward");
			}
			if (u.myinfo.coin < used)
			{
				return Error(ErrorNotEnoughCoin, "not enough coins");
			}
			u.myinfo.coin += reward - used;
			return Ok("m_GIFT_BOX_RESULT", new { myinfo = u.myinfo });
		}

		private JObject MetaReward(StandInUser u, JObject req)
		{
			int count = (int?)req["item_count"] ?? 0;
			if (count <= 0)
			{
				return Error(ErrorBadRequest, "bad count");
			}
			Grant(u, (int?)req["item_idx"] ?? 0, count);
			return Ok("m_META_REWARD", new { myinfo = u.myinfo });
		}

		// Only a package the user bought is restored; it was granted at the purchase, so restoring only answers the user's state.
		private JObject BuyPackageRestore(StandInUser u, JObject req)
		{
			int lid = (int?)req["lid"] ?? 0;
			if (!u.packages.Contains(lid))
			{
				return Error(ErrorBadRequest, "package " + lid + " was not bought");
			}
			return Ok("m_BUY_PACKAGE", new { myinfo = u.myinfo });
		}

		// A paid purchase: the package of the product named in the receipt's signed data is recorded for the user and granted.
		private JObject IAPReceipt(StandInUser u, JObject req)
		{
			string product = (string)JObject.Parse((string)req["signed_data"] ?? "{}")["productId"];
			JProperty package = Packages.Properties().FirstOrDefault(p => (string)p.Value["product_id"] == product);
			if (package == null)
			{
				return Error(ErrorBadRequest, "unknown product " + product);
			}
			u.packages.Add(int.Parse(package.Name));
			foreach (JToken item in package.Value["items"])
			{
				Grant(u, (int)item["item_idx"], (int)item["item_count"]);
			}
			return Ok("m_BUY_PACKAGE", new { myinfo = u.myinfo });
		}

		// Item numbers as the game's ServerItemIndex: 1 coin, 16 life, 21 water, 22 star candy, 23 coupon.
		public void Grant(StandInUser u, int itemIdx, int count)
		{
			UserInfo m = u.myinfo;
			switch (itemIdx)
			{
				case 1: m.coin = Math.Max(0, m.coin + count); break;
				case 16: m.life = Math.Max(0, m.life + count); break;
				case 21: m.water = Math.Max(0, m.water + count); break;
				case 22: m.star_candy = Math.Max(0, m.star_candy + count); break;
				case 23: m.coupon = Math.Max(0, m.coupon + count); break;
				default:
					int held;
					u.items.TryGetValue(itemIdx, out held);
					u.items[itemIdx] = Math.Max(0, held + count);
					break;
			}
		}

		private static JObject Ok(string member, object value)
		{
			JObject res = new JObject { ["result_code"] = 0, ["result_msg"] = "" };
			if (member != null)
			{
				res[member] = JToken.FromObject(value);
			}
			return res;
		}

		private static JObject Error(int code, string msg)
		{
			return new JObject { ["result_code"] = code, ["result_msg"] = msg };
		}

		private JToken Load(string file)
		{
			return JToken.Parse(File.ReadAllText(Path.Combine(dataDir, file)));
		}

		// A table written as { "columns": [...], "rows": [[...], ...] } becomes an array of row objects.
		private static JToken Expand(JToken t)
		{
			JObject o = t as JObject;
			if (o == null)
			{
				return t;
			}
			JArray cols = o["columns"] as JArray;
			JArray rows = o["rows"] as JArray;
			if (cols != null && rows != null)
			{
				return new JArray(rows.Select(r => new JObject(cols.Select((c, i) => new JProperty((string)c, r[i])))));
			}
			foreach (JProperty p in o.Properties().ToList())
			{
				p.Value = Expand(p.Value);
			}
			return o;
		}
	}
}
