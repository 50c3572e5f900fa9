// Stand-in for the game server: one player's state as the server keeps it (field names as on the wire).
using System.Collections.Generic;

namespace GameServerStandIn
{
	public class StandInUser
	{
		public string device_id;
		public string signed_key;
		public string signed_key_encrypt;
		public UserInfo myinfo = new UserInfo();
		public Dictionary<string, int> extra_info = new Dictionary<string, int>();
		public Dictionary<int, int> stars = new Dictionary<int, int>();		// gid -> stars
		public List<Friend> friend_list = new List<Friend>();
		public List<Friend> lovely_friend_list = new List<Friend>();
		public Help recv_help;												// a friend's help on a level, null when none
		public int event_tier = 1;											// spin price tier of the season event
		public string user_tutorial_yn = "n";
		public string seasonal_user_tutorial_yn = "n";
		public List<Deco> user_deco_list;									// null: the event's own list
		public Dictionary<int, int> items = new Dictionary<int, int>();	// items that myinfo has no field for
		public List<int> packages = new List<int>();						// bought package lids
	}

	public class UserInfo
	{
		public int uid;
		public int level;
		public int coin;
		public int get_coin;
		public int pay_cnt;
		public int life;
		public int water;
		public int star_candy;
		public int coupon;
		public int deco_score;
		public Notice notice = new Notice();
	}

	public class Notice
	{
		public string n_txt;
		public List<Item> item_list = new List<Item>();
	}

	public class Item
	{
		public int item_idx;
		public int item_count;
	}

	public class Friend
	{
		public string uid;
		public int gid;
		public string name;
	}

	public class Help
	{
		public string f_uid;
		public int gid;
	}

	public class Deco
	{
		public int did;
		public int score_type;
	}
}
