/*
 * Builds named analytics events and passes them to AppsFlyer.sendEvent. Each public SendAppEvent
 * method gives Send an event name and alternating key and value arguments. Send turns these into a
 * string dictionary and forwards it through AppsFlyerAppEvent, which is the only point where
 * events leave the game. Enum arguments arrive as their member names through ToString. The static
 * TempBox holds context that any caller can set early and read when a later event is sent.
 */
using System.Collections.Generic;

// Analytics: every event goes to AppsFlyer with the values given.
public class AppEventManager : MonoSingleton<AppEventManager>
{
	/// <summary>
	/// Enum member names are sent as event values exactly as written, so renaming a member changes
	/// the string that is sent.
	/// </summary>
	public enum AdAccessedBy { AD_Help_Popup, AD_Package_Popup, Levelball_from_Lobby, No_more_life_Automatic_Popup, RandomBoxPopup }
	public enum LifeAccessedBy { No_more_life_Automatic_Popup }
	public enum CoinCategory { AutomaticPopup, RandomBox }
	public enum ItemEarnedBy { Christmas_Spin_X1, Christmas_Spin_X2, Christmas_Spin_X10, CS_Reward, Metagame__x__Tree_Reward, Random_Box }
	public enum ChristmasPlayerCouponScoreType { Spin_X2, Spin_X10 }
	public enum QuestAcceptButtonType { ACCEPT, CANCEL }
	public enum FacebookLoginFromWhere { Auto_Popup__x__Cleared_Level_, ETC }
	public enum GetPermissionAccessedBy { ETC, InvitePopup }
	public enum FunnelInitialLaunch { coinPurchase }
	public enum InitialLaunchFunnelParameter { Null }

	// Context kept between screens for the events sent later.
	public class TempBox
	{
		public bool AutoStepSpinPopup;
		public AdAccessedBy adAccessedBy;
		public LifeAccessedBy askLifeAccessedBy;
		public CoinCategory coinCategory;
		public bool forceUpdate;
		public int isExistFacebookAcount;
		public bool isOpenedUpdatePopup;
		public int lastRewardCount;
		public int lastRewardItemIndex;
	}

	/// <summary>
	/// A static field, initialised before first use. It exists apart from the singleton instance
	/// and is shared by every caller.
	/// </summary>
	public static TempBox m_TempBox = new TempBox();

	/// <summary>
	/// Every event passes through here, whether it comes from Send or from a caller that built its
	/// own dictionary.
	/// </summary>
	public void AppsFlyerAppEvent(string eventName, Dictionary<string, string> eventValues)
	{
		AppsFlyer.sendEvent(eventName, eventValues);
	}

	// keyValues: name, value, name, value ...
	private void Send(string eventName, params object[] keyValues)
	{
		// A fresh dictionary is made for each event, so values never leak from one event into the
		// next.
		Dictionary<string, string> values = new Dictionary<string, string>();
		// Arguments are read as pairs. With five arguments, i = 0 and i = 2 are used, and i = 4
		// stops because 5 < 5 is false, so a trailing key with no value is dropped. With no
		// arguments the dictionary is empty.
		for (int i = 0; i + 1 < keyValues.Length; i += 2)
		{
			// A repeated key overwrites its earlier value. A null value becomes an empty string,
			// while a null key throws on ToString. Bools arrive as True or False.
			values[keyValues[i].ToString()] = (keyValues[i + 1] == null) ? string.Empty : keyValues[i + 1].ToString();
		}
		AppsFlyerAppEvent(eventName, values);
	}

	public void SendAppEventItemEarned(ServerItemIndex item, int count, ItemEarnedBy earnedBy)
	{
		// item goes out as its enum member name, or as its number when the value has no named
		// member.
		Send("item_earned", "item", item, "count", count, "earned_by", earnedBy);
	}

	public void SendAppEventCoinEarned(int stage, int coinBefore, int earned, int coinAfter, ItemEarnedBy earnedBy)
	{
		// coin_before, earned and coin_after are sent as given and are not checked against each
		// other.
		Send("coin_earned", "stage", stage, "coin_before", coinBefore, "earned", earned, "coin_after", coinAfter, "earned_by", earnedBy);
	}

	public void SendAppEventCoinConsumed(int price, int stage, int coinBefore, int coinAfter, CoinCategory category, string detail, int itemId)
	{
		// A null detail is sent as an empty string.
		Send("coin_consumed", "price", price, "stage", stage, "coin_before", coinBefore, "coin_after", coinAfter, "category", category, "detail", detail, "item_id", itemId);
	}

	public void SendAppEventAdCompleted(int life, int coin, AdRewardType rewardType, int rewardCount, AdAccessedBy accessedBy)
	{
		// life and coin are sent as passed in, together with the reward kind and the screen it
		// came from.
		Send("ad_completed", "life", life, "coin", coin, "reward_type", rewardType, "reward_count", rewardCount, "accessed_by", accessedBy);
	}

	public void SendAppEventChristmasCouponEarned(int stage, int amount, ItemEarnedBy earnedBy)
	{
		Send("christmas_coupon_earned", "stage", stage, "amount", amount, "earned_by", earnedBy);
	}

	public void SendAppEventChristmasPlayerScore(ChristmasPlayerCouponScoreType scoreType)
	{
		Send("christmas_player_score", "type", scoreType);
	}

	public void SendAppEventDorteriaCrossPromotionConversionRate(bool closed, string where)
	{
		// closed is sent as True or False.
		Send("cross_promotion", "closed", closed, "where", where);
	}

	public void SendAppEventFortuneCookieCompleted(string message, int index)
	{
		Send("fortune_cookie_completed", "message", message, "index", index);
	}

	public void SendAppEventQuestApccept(QuestAcceptButtonType button)
	{
		Send("quest_accept", "button", button);
	}

	public void SendAppEventGretelsTreePlanted(int cost, int treeCode)
	{
		Send("gretels_tree_planted", "cost", cost, "tree_code", treeCode);
	}

	public void SendAppEventGretelsTreeWatered(int depth, int treeCode, int water)
	{
		Send("gretels_tree_watered", "depth", depth, "tree_code", treeCode, "water", water);
	}

	public void SendAppEventGretelsTreeReward(int step, int treeCode, ServerItemIndex item, int count, bool unexpectedError)
	{
		Send("gretels_tree_reward", "step", step, "tree_code", treeCode, "item", item, "count", count, "unexpected_error", unexpectedError);
	}

	public void SendAppEventMISCExceptionGretelsTreeTutorial()
	{
		// Sends an event with no values, so AppsFlyer receives an empty dictionary.
		Send("misc_exception_gretels_tree_tutorial");
	}

	public void SendAppEventMISCUseIOSShortcutItemMenu(int index)
	{
		Send("misc_use_ios_shortcut", "index", index);
	}

	public void SendAppEventInitialLaunchFunnel(FunnelInitialLaunch step, InitialLaunchFunnelParameter parameter, int value)
	{
		// All three values go out even when the parameter is InitialLaunchFunnelParameter.Null,
		// which is sent as the text Null.
		Send("initial_launch_funnel", "step", step, "parameter", parameter, "value", value);
	}

	public void SendAppEventRandomBoxResult(int openBoxCount, int usedCoin, int itemId, int rewardCount)
	{
		Send("random_box_result", "open_box_count", openBoxCount, "used_coin", usedCoin, "item_id", itemId, "reward_count", rewardCount);
	}

	public void SendAppEventRandomBoxClosedByX()
	{
		// Sends an event with no values.
		Send("random_box_closed_by_x");
	}
}
