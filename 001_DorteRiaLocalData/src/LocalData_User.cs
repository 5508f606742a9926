/*
 * Protobuf contracts for the user's cached game data: zone progress, game scores, friends, the
 * daily reward, freed pets, Facebook friend lists and rankings. Each collection is a wrapper class
 * that holds one dictionary or list under tag 1, and each item class tags its fields from 1 in the
 * order they are written. protobuf-net stores members by these tag numbers, not by property names,
 * so renumbering a member breaks reading data saved earlier. Every value is a string, even counts,
 * times and scores, so readers parse it and writers format it.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace DorteRia.LocalData
{
	[ProtoContract]
	public class USER_GAME_ZONE {
		/// <summary>
		/// Starts as an empty dictionary so a new wrapper can be filled at once without a null
		/// check.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<string, USER_GAME_ZONE_ITEM> USER_GAME_ZONE_Dic { get; set; } = new Dictionary<string, USER_GAME_ZONE_ITEM>();
	}

	[ProtoContract]
	public class USER_GAME_ZONE_ITEM {
		[ProtoMember(1)] public string zid { get; set; }
		[ProtoMember(2)] public string stage_unlock { get; set; }
		[ProtoMember(3)] public string open_key_cnt { get; set; }
		[ProtoMember(4)] public string key_cnt { get; set; }
		[ProtoMember(5)] public string freekey_time { get; set; }
		/// <summary>
		/// The only array among the item classes; it is written as a repeated field of strings.
		/// </summary>
		[ProtoMember(6)] public string[] send_uid { get; set; }
	}

	[ProtoContract]
	public class USER_GAME {
		[ProtoMember(1)]
		public Dictionary<string, USER_GAME_ITEM> USER_GAME_Dic { get; set; } = new Dictionary<string, USER_GAME_ITEM>();
	}

	[ProtoContract]
	public class USER_GAME_ITEM {
		[ProtoMember(1)] public string gid { get; set; }
		[ProtoMember(2)] public string best_score { get; set; }
		/// <summary>
		/// star_point also appears in USER_APP_FRIENDS_ITEM, where it sits beside a uid as well as
		/// a gid.
		/// </summary>
		[ProtoMember(3)] public string star_point { get; set; }
	}

	[ProtoContract]
	public class USER_APP_FRIENDS {
		[ProtoMember(1)]
		public Dictionary<string, USER_APP_FRIENDS_ITEM> USER_APP_FRIENDS_Dic { get; set; } = new Dictionary<string, USER_APP_FRIENDS_ITEM>();
	}

	[ProtoContract]
	public class USER_APP_FRIENDS_ITEM {
		[ProtoMember(1)] public string uid { get; set; }
		[ProtoMember(2)] public string gid { get; set; }
		[ProtoMember(3)] public string star_point { get; set; }
		[ProtoMember(4)] public string fb_name { get; set; }
		[ProtoMember(5)] public string fb_imgsrc { get; set; }
	}

	[ProtoContract]
	public class USER_DAILY_REWARD {
		[ProtoMember(1)] public string days { get; set; }
		[ProtoMember(2)] public string r_get { get; set; }
	}

	[ProtoContract]
	public class USER_PET_FREE {
		/// <summary>
		/// A list, not a dictionary: order is kept, and nothing stops the same string from being
		/// added twice.
		/// </summary>
		[ProtoMember(1)]
		public List<string> USER_PET_FREE_List { get; set; } = new List<string>();
	}

	[ProtoContract]
	public class FB_FRIENDS {
		[ProtoMember(1)]
		public Dictionary<string, FB_FRIENDS_ITEM> FB_FRIENDS_Dic { get; set; } = new Dictionary<string, FB_FRIENDS_ITEM>();
	}

	[ProtoContract]
	public class FB_FRIENDS_ITEM {
		/// <summary>
		/// FB_INVITABLE_FRIENDS_ITEM has this same layout and the same tags, but the two are
		/// separate contracts and cannot be swapped for one another.
		/// </summary>
		[ProtoMember(1)] public string id { get; set; }
		[ProtoMember(2)] public string name { get; set; }
		[ProtoMember(3)] public string first_name { get; set; }
		[ProtoMember(4)] public string url { get; set; }
	}

	[ProtoContract]
	public class FB_INVITABLE_FRIENDS {
		[ProtoMember(1)]
		public Dictionary<string, FB_INVITABLE_FRIENDS_ITEM> FB_INVITABLE_FRIENDS_Dic { get; set; } = new Dictionary<string, FB_INVITABLE_FRIENDS_ITEM>();
	}

	[ProtoContract]
	public class FB_INVITABLE_FRIENDS_ITEM {
		[ProtoMember(1)] public string id { get; set; }
		[ProtoMember(2)] public string name { get; set; }
		[ProtoMember(3)] public string first_name { get; set; }
		[ProtoMember(4)] public string url { get; set; }
	}

	/// <summary>One game's ranking; the dictionary's order is the rank order.</summary>
	[ProtoContract]
	public class GAME_RANK {
		[ProtoMember(1)]
		public Dictionary<string, GAME_RANK_ITEM> GAME_RANK_Dic { get; set; } = new Dictionary<string, GAME_RANK_ITEM>();
	}

	[ProtoContract]
	public class GAME_RANK_ITEM {
		[ProtoMember(1)] public string uid { get; set; }
		[ProtoMember(2)] public string score { get; set; }
	}
}
