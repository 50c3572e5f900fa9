using System;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

// The player's state: filled at log-in (SetLoginData), kept in a local file so it survives a
// restart (LoadLocalData).
public class PlayerDataManager : MonoSingleton<PlayerDataManager>
{
	private const string FILE_NAME = "player_data.json";

	// Bonus-level key options (ServerDataTable parses them straight into these).
	public static int BonusLevelKeyRefillTimeSec;
	public static int PlayConditionBonusLevelKeyCount;
	public static int AutoIncreaseMaxBonusLevelKeyCount;
	public static int DefaultMaxBonusLevelKeyCount;

	// What the local file keeps.
	[Serializable]
	public class SaveData
	{
		public PacketDataLogin login = new PacketDataLogin { myinfo = new PacketDataUserInfo { level = 1, notice = new PacketDataNotice() }, extra_info = new PacketDataUserExtraInfo() };
		// Water and star candy are spent on the tree, which only this device knows, so after the
		// first log-in the local counts are kept rather than the server's.
		public int water;
		public int starCandy;
		public int treeCode = SceneGretelsTree.BaseTreeCode;
		public int treeDepth;
		public int[] treeFruits = new int[0];	// step, item, value for each opened fruit
		public List<QuestUserData> quests = new List<QuestUserData>();
		public Dictionary<int, int> items = new Dictionary<int, int>();	// boosters and buffs by ServerItemIndex
		public DateTime lastLogin;
		public DateTime stepSpinDate;
		public DateTime dailyBonusLevelDate;
	}

	private SaveData saveData = new SaveData();
	private Dictionary<int, int> dicLevelStar = new Dictionary<int, int>();
	private float interstitialAdStartTime;

	public string FbID;
	public int lastPlayedLevel = -1;
	public bool playingExtraStage;
	public int extraStageLevel;
	public bool SkippedLobbyPopup;
	public bool IsShowAutoGetWaterEffect;
	public bool CheckedCanGetFreeLife;
	public int adsCount;
	public int MessageCount;
	public int viralCount;
	public int stepSpinCloseCount;
	public bool isStepSpinEnded;
	public DateTime stepSpinNextTime;
	public int SubscriptionIndex;
	public DateTime lastLoginDateTime = DateTime.Now;
	public PacketDataRecvHelp recvFriendHelpLevel;
	public Dictionary<string, PacketDataAppFriend> dicFriendsInfo = new Dictionary<string, PacketDataAppFriend>();
	public Dictionary<string, PacketDataFriend> lovelyFriend_list = new Dictionary<string, PacketDataFriend>();
	public List<TreeFruitReward> OpenedTreeFruitsRewards = new List<TreeFruitReward>();

	public PacketDataUserInfo myInfo
	{
		get { return saveData.login.myinfo; }
		set
		{
			if (value.notice == null)
			{
				value.notice = new PacketDataNotice();
			}
			saveData.login.myinfo = value;
			SaveLocalData();
		}
	}

	public PacketDataUserExtraInfo userExtraInfo { get { return saveData.login.extra_info; } }
	public string UserSignedKey { get { return saveData.login.signed_key; } }
	public string UserSignedKeyEncrypt { get { return saveData.login.signed_key_encrypt; } }
	public int Coin { get { return myInfo.coin; } }
	public int LifeCount { get { return myInfo.life; } }
	public int DecoScore { get { return myInfo.deco_score; } }
	public int WaterCount { get { return saveData.water; } }
	public int StarCandyCount { get { return saveData.starCandy; } }
	public int CurrentLevelNo { get { return Mathf.Max(1, myInfo.level); } }
	public int CurrentEpisode { get { return (CurrentLevelNo - 1) / MapData.LEVEL_NORMAL_COUNT_PER_EPISODE + 1; } }
	public int CurrentTreeDepth { get { return saveData.treeDepth; } }

	public int Coupon
	{
		get { return myInfo.coupon; }
		set { myInfo.coupon = value; SaveLocalData(); }
	}

	public int CurrentTreeCode
	{
		get { return saveData.treeCode; }
		set { saveData.treeCode = value; SaveLocalData(); }
	}

	#region || LOG-IN / LOCAL FILE ||
	public void SetLoginData(PacketDataLogin data)
	{
		LoadLocalData();
		if (data.myinfo == null)
		{
			data.myinfo = new PacketDataUserInfo { level = 1 };
		}
		// lastLogin is set only by an online log-in, so a fresh install or another account takes
		// the server's tree resources.
		if (saveData.lastLogin == DateTime.MinValue || saveData.login.myinfo.uid != data.myinfo.uid)
		{
			saveData.water = data.myinfo.water;
			saveData.starCandy = data.myinfo.star_candy;
		}
		saveData.lastLogin = DateTime.Now;
		recvFriendHelpLevel = data.recv_help;
		data.recv_help = null;
		Dictionary<int, PacketDataEvent> events = MonoSingleton<ServerDataTable>.Instance.m_dicTableEvent;
		events.Clear();
		if (data.event_list != null)
		{
			foreach (PacketDataEvent e in data.event_list)
			{
				events[e.idx] = e;
			}
		}
		// Events run on the server's clock, so an offline start shows none.
		data.event_list = null;
		saveData.login = data;
		Apply();
		SaveLocalData();
	}

	public void LoadLocalData()
	{
		string json = LocalDataManager.GetFileContents(FILE_NAME, false);
		SaveData saved = string.IsNullOrEmpty(json) ? null : JsonReader.Deserialize<SaveData>(json);
		saveData = (saved != null) ? saved : new SaveData();
		lastLoginDateTime = (saveData.lastLogin == DateTime.MinValue) ? DateTime.Now : saveData.lastLogin;
		Apply();
	}

	public void SaveLocalData()
	{
		List<int> fruits = new List<int>();
		foreach (TreeFruitReward fruit in OpenedTreeFruitsRewards)
		{
			fruits.Add(fruit.step);
			fruits.Add(fruit.rewardItemIndex);
			fruits.Add(fruit.rewardValue);
		}
		saveData.treeFruits = fruits.ToArray();
		saveData.quests = MonoSingleton<QuestManager>.Instance.m_QuestUserData;
		LocalDataManager.SaveFile(false, FILE_NAME, JsonWriter.Serialize(saveData));
	}

	private void Apply()
	{
		PacketDataLogin login = saveData.login;
		if (login.myinfo.notice == null)
		{
			login.myinfo.notice = new PacketDataNotice();
		}
		if (login.extra_info == null)
		{
			login.extra_info = new PacketDataUserExtraInfo();
		}
		dicLevelStar.Clear();
		if (login.star_list != null)
		{
			foreach (PacketDataLevelStar star in login.star_list)
			{
				dicLevelStar[star.gid] = star.star;
			}
		}
		dicFriendsInfo.Clear();
		if (login.friend_list != null)
		{
			foreach (PacketDataAppFriend friend in login.friend_list)
			{
				dicFriendsInfo[friend.uid] = friend;
			}
		}
		lovelyFriend_list.Clear();
		if (login.lovely_friend_list != null)
		{
			foreach (PacketDataFriend friend in login.lovely_friend_list)
			{
				lovelyFriend_list[friend.uid] = friend;
			}
		}
		OpenedTreeFruitsRewards.Clear();
		for (int i = 0; i + 2 < saveData.treeFruits.Length; i += 3)
		{
			OpenedTreeFruitsRewards.Add(new TreeFruitReward(saveData.treeFruits[i], saveData.treeFruits[i + 1], saveData.treeFruits[i + 2]));
		}
		MonoSingleton<QuestManager>.Instance.m_QuestUserData = saveData.quests;
	}

	// Asks the server for the player's data again (after an offline sync) and applies it.
	public void RefreshServerPlayerInfoData()
	{
		NetRequestLogin.Request(delegate(ResPacketLogin res)
		{
			if (res != null && !res.IsError() && res.m_LOGIN != null)
			{
				SetLoginData(res.m_LOGIN);
			}
			MonoSingleton<UIManager>.Instance.HideLoading();
		});
	}
	#endregion

	#region || ITEMS ||
	public void SetCoin(int coin)
	{
		myInfo.coin = coin;
		SaveLocalData();
	}

	// Takes the server's info after a purchase; the water and star candy it granted are added to the local counts.
	public void SetPurchasedInfo(PacketDataUserInfo info)
	{
		saveData.water += info.water - myInfo.water;
		saveData.starCandy += info.star_candy - myInfo.star_candy;
		myInfo = info;
	}

	// Applies an earned item. While the server can't be reached it is also queued for the offline
	// sync that GameDataLoadManager sends later.
	public void RewardServerItem(ServerItemIndex item, int count, AppEventManager.ItemEarnedBy earnedBy)
	{
		bool offline = MonoSingleton<IRVManager>.Instance.CurrentNetStatus != InternetReachabilityVerifier.Status.NetVerified;
		switch (item)
		{
			case ServerItemIndex.Coin:
				// Online the server has credited the coins and the caller has set them (SetCoin).
				if (offline)
				{
					myInfo.coin += count;
				}
				break;
			case ServerItemIndex.Life:
				myInfo.life += count;
				break;
			case ServerItemIndex.Water:
				saveData.water += count;
				break;
			case ServerItemIndex.StarCandy:
				saveData.starCandy += count;
				break;
			case ServerItemIndex.Coupon:
				myInfo.coupon += count;
				break;
			default:
				int held;
				saveData.items.TryGetValue((int)item, out held);
				saveData.items[(int)item] = held + count;
				break;
		}
		SaveLocalData();
		MonoSingleton<AppEventManager>.Instance.SendAppEventItemEarned(item, count, earnedBy);
		if (offline)
		{
			LocalDataManager.AddOfflineSyncItem((int)item, count);
		}
	}

	// Count text shown under a reward icon: the amount for coins, "x3" for the rest.
	public static string GetRewardCountValue(ServerItemIndex item, int count)
	{
		return (item == ServerItemIndex.Coin) ? count.ToString() : "x" + count;
	}

	public bool IsActiveGameBuff()
	{
		foreach (KeyValuePair<int, int> kv in saveData.items)
		{
			if (kv.Value > 0 && ServerDataTable.IsGameBuff((ServerItemIndex)kv.Key))
			{
				return true;
			}
		}
		return false;
	}

	// Nothing grants unlimited life in this build.
	public bool IsUnlimitLife()
	{
		return false;
	}

	public bool IsPayUser()
	{
		return myInfo.pay_cnt > 0;
	}
	#endregion

	#region || GRETEL'S TREE ||
	public void SetGretelsTreeStatus(int treeCode, int depth)
	{
		saveData.treeCode = treeCode;
		saveData.treeDepth = depth;
		SaveLocalData();
	}

	public void GrowGretelsTree()
	{
		saveData.treeDepth++;
		SaveLocalData();
	}

	public void ResetGretelsTree()
	{
		saveData.treeDepth = 0;
		OpenedTreeFruitsRewards.Clear();
		SaveLocalData();
	}

	public void SaveTreeFruitsData()
	{
		SaveLocalData();
	}

	public void DecreaseWater(int count)
	{
		saveData.water = Mathf.Max(0, saveData.water - count);
		SaveLocalData();
	}

	public void DecreaseStarCandy(int count)
	{
		saveData.starCandy = Mathf.Max(0, saveData.starCandy - count);
		SaveLocalData();
	}
	#endregion

	#region || LEVELS / CONTENTS ||
	public int GetLevelStarPoint(int gid)
	{
		int star;
		return dicLevelStar.TryGetValue(gid, out star) ? star : 0;
	}

	// The fortune cookie (which hands out new quests) shows from the quest level on while no quest
	// is running.
	public bool CheckFortuneCondition()
	{
		if (CurrentLevelNo < MonoSingleton<ServerDataTable>.Instance.QuestStartLevel)
		{
			return false;
		}
		return !MonoSingleton<QuestManager>.Instance.m_QuestUserData.Exists(q => !q.isRecvReward);
	}

	// No league result is kept, so there is nothing to show.
	public void CheckAndOpenLeagueResultPopup()
	{
	}

	public bool IsEnableLeague()
	{
		return CurrentLevelNo >= MonoSingleton<ServerDataTable>.Instance.leagueStartLevel;
	}

	// The interstitial ad may show once the session has run this long.
	public void StartInterstitialAdRemain()
	{
		interstitialAdStartTime = Time.time + MonoSingleton<ServerDataTable>.Instance.InterstitialAdStartSessionTimeSec;
	}

	public DateTime GetStepSpinDate()
	{
		return saveData.stepSpinDate;
	}

	public void SaveStepSpinDateToToday()
	{
		saveData.stepSpinDate = DateTime.Now;
		SaveLocalData();
	}

	public double GetStepSpinRemainTimeSec()
	{
		return Math.Max(0.0, (stepSpinNextTime - DateTime.Now).TotalSeconds);
	}

	// The viral message waits viralConditionWaitTick seconds into the session, then
	// viralConditionTickGap more for each one already shown.
	public int GetViralConditionRemainTimeSec()
	{
		ServerDataTable table = MonoSingleton<ServerDataTable>.Instance;
		return Mathf.Max(0, table.viralConditionWaitTick + table.viralConditionTickGap * viralCount - (int)Time.time);
	}

	public DateTime GetLastPlayedDailyBonusLevelDate()
	{
		return saveData.dailyBonusLevelDate;
	}
	#endregion

	#region || FRIENDS ||
	public string GetFacebookName(string uid)
	{
		PacketDataAppFriend friend;
		if (dicFriendsInfo.TryGetValue(uid, out friend))
		{
			return friend.name;
		}
		PacketDataFriend lovelyFriend;
		return lovelyFriend_list.TryGetValue(uid, out lovelyFriend) ? lovelyFriend.name : string.Empty;
	}

	public string GetFriendProfileURL(string uid)
	{
		return MonoSingleton<FacebookManager>.Instance.GetPictureURL(uid, 57, 57);
	}
	#endregion
}
