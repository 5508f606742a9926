/*
 * Defines protobuf-net message contracts for locally stored game data: a record of per-table int
 * values, a set of spec tables, and a user record. Each spec table wraps a single dictionary from
 * an int key to a row class. Each row class has an int field at tag 1 followed by string fields.
 * The ProtoMember numbers, not property names or declaration order, identify fields in the
 * serialized bytes, so earlier data reads back only while those numbers and their types stay
 * unchanged.
 */
using System.Collections.Generic;
using ProtoBuf;


namespace DorteRia.LocalData {
	/// <summary>
	/// Holds one int per spec table, at tags 1 to 11, in the same order as the table classes below.
	/// Nothing in this code compares these values or acts on them.
	/// </summary>
	[ProtoContract]
	public class DATA_VERSION_INFO{
		[ProtoMember(1)]
		public int spec_option		{ get; set; }
		[ProtoMember(2)]
		public int spec_game_map_m		{ get; set; }
		[ProtoMember(3)]
		public int spec_game_zone		{ get; set; }
		[ProtoMember(4)]
		public int spec_honey_price		{ get; set; }
		[ProtoMember(5)]
		public int spec_item		{ get; set; }
		[ProtoMember(6)]
		public int spec_daily_reward		{ get; set; }
		[ProtoMember(7)]
		public int spec_pet_m		{ get; set; }
		[ProtoMember(8)]
		public int spec_pet_level_m		{ get; set; }
		[ProtoMember(9)]
		public int spec_package_price_m		{ get; set; }
		[ProtoMember(10)]
		public int spec_package_item_m		{ get; set; }
		[ProtoMember(11)]
		public int spec_item_price_m		{ get; set; }
	}


	[ProtoContract]
	public class SPEC_OPTION{
		/// <summary>
		/// protobuf-net writes a dictionary as repeated key/value entries under this tag. The int
		/// key is stored apart from the row's own tag 1 field, and nothing in these classes forces
		/// the two to match.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary< int, SPEC_OPTION_ITEM > SPEC_OPTION_Dic		{ get; set; }
	}


	[ProtoContract]
	public class SPEC_OPTION_ITEM{
		[ProtoMember(1)]
		public int oid		{ get; set; }
		[ProtoMember(2)]
		public string key		{ get; set; }
		[ProtoMember(3)]
		public string value		{ get; set; }
	}


	[ProtoContract]
	public class SPEC_GAME_MAP_M{
		[ProtoMember(1)]
		public Dictionary< int, SPEC_GAME_MAP_M_ITEM > SPEC_GAME_MAP_M_Dic		{ get; set; }
	}


	[ProtoContract]
	public class SPEC_GAME_MAP_M_ITEM{
		[ProtoMember(1)]
		public int gid		{ get; set; }
		[ProtoMember(2)]
		public string balls		{ get; set; }
		[ProtoMember(3)]
		public string star_point_1		{ get; set; }
		[ProtoMember(4)]
		public string star_point_2		{ get; set; }
		[ProtoMember(5)]
		public string star_point_3		{ get; set; }
		[ProtoMember(6)]
		public string star_reward_1		{ get; set; }
		[ProtoMember(7)]
		public string star_reward_2		{ get; set; }
		[ProtoMember(8)]
		public string star_reward_3		{ get; set; }
		[ProtoMember(9)]
		public string bgm_bid		{ get; set; }
		[ProtoMember(10)]
		public string map_data		{ get; set; }
		[ProtoMember(11)]
		public string cluster_count		{ get; set; }
		[ProtoMember(12)]
		public string color_count		{ get; set; }
		[ProtoMember(13)]
		public string pot_count		{ get; set; }
		[ProtoMember(14)]
		public string controller		{ get; set; }
	}


	[ProtoContract]
	public class SPEC_GAME_ZONE{
		[ProtoMember(1)]
		public Dictionary< int, SPEC_GAME_ZONE_ITEM > SPEC_GAME_ZONE_Dic		{ get; set; }
	}


	[ProtoContract]
	public class SPEC_GAME_ZONE_ITEM{
		[ProtoMember(1)]
		public int zid		{ get; set; }
		[ProtoMember(2)]
		public string z_reward		{ get; set; }
		[ProtoMember(3)]
		public string tid		{ get; set; }
		[ProtoMember(4)]
		public string open_key_cnt		{ get; set; }
		[ProtoMember(5)]
		public string key_price		{ get; set; }
		/// <summary>
		/// key_t_price is declared before key_waiting_time but has the higher tag, 7. Swapping the
		/// two declarations changes nothing on the wire, but swapping their numbers would load each
		/// old value into the other property.
		/// </summary>
		[ProtoMember(7)]
		public string key_t_price		{ get; set; }
		[ProtoMember(6)]
		public string key_waiting_time		{ get; set; }
	}


	[ProtoContract]
	public class SPEC_HONEY_PRICE{
		[ProtoMember(1)]
		public Dictionary< int, SPEC_HONEY_PRICE_ITEM > SPEC_HONEY_PRICE_Dic		{ get; set; }
	}


	[ProtoContract]
	public class SPEC_HONEY_PRICE_ITEM{
		[ProtoMember(1)]
		public int hid		{ get; set; }
		[ProtoMember(2)]
		public string h_grp		{ get; set; }
		[ProtoMember(3)]
		public string honey		{ get; set; }
		[ProtoMember(4)]
		public string price		{ get; set; }
		[ProtoMember(5)]
		public string discount_rate		{ get; set; }
		[ProtoMember(6)]
		public string origin_honey		{ get; set; }
		[ProtoMember(7)]
		public string image_url		{ get; set; }
		[ProtoMember(8)]
		public string on_sale		{ get; set; }
	}


	[ProtoContract]
	public class SPEC_ITEM{
		[ProtoMember(1)]
		public Dictionary< int, SPEC_ITEM_ITEM > SPEC_ITEM_Dic		{ get; set; }
	}


	/// <summary>
	/// The largest row type, with 18 tags. Its price_type, normal_price, normal_cnt, sale_price,
	/// sale_cnt and p_grp fields share names with SPEC_ITEM_PRICE_M_ITEM but use different tags: 11
	/// to 15 and 17 here, 2 to 7 there. Bytes written from one class therefore do not fill the
	/// same-named fields of the other.
	/// </summary>
	[ProtoContract]
	public class SPEC_ITEM_ITEM{
		[ProtoMember(1)]
		public int iid		{ get; set; }
		[ProtoMember(2)]
		public string item_type		{ get; set; }
		[ProtoMember(3)]
		public string item_sort		{ get; set; }
		[ProtoMember(4)]
		public string unlock_star_point		{ get; set; }
		[ProtoMember(5)]
		public string unlock_level		{ get; set; }
		[ProtoMember(6)]
		public string item_name		{ get; set; }
		[ProtoMember(7)]
		public string desription		{ get; set; }
		[ProtoMember(8)]
		public string message		{ get; set; }
		[ProtoMember(9)]
		public string suggest_msg		{ get; set; }
		[ProtoMember(10)]
		public string valid_time		{ get; set; }
		[ProtoMember(11)]
		public string price_type		{ get; set; }
		[ProtoMember(12)]
		public string normal_price		{ get; set; }
		[ProtoMember(13)]
		public string normal_cnt		{ get; set; }
		[ProtoMember(14)]
		public string sale_price		{ get; set; }
		[ProtoMember(15)]
		public string sale_cnt		{ get; set; }
		[ProtoMember(16)]
		public string img		{ get; set; }
		[ProtoMember(17)]
		public string p_grp		{ get; set; }
		[ProtoMember(18)]
		public string onsale		{ get; set; }
	}


	[ProtoContract]
	public class SPEC_DAILY_REWARD{
		/// <summary>
		/// This wrapper's dictionary property ends in _ITEM_Dic, unlike most of the others. Only
		/// the tag number shapes the serialized form, but code that reads the table must use the
		/// exact property name.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary< int, SPEC_DAILY_REWARD_ITEM > SPEC_DAILY_REWARD_ITEM_Dic		{ get; set; }
	}


	[ProtoContract]
	public class SPEC_DAILY_REWARD_ITEM{
		[ProtoMember(1)]
		public int dr_idx		{ get; set; }
		[ProtoMember(2)]
		public string r_day		{ get; set; }
		[ProtoMember(3)]
		public string r_type		{ get; set; }
		[ProtoMember(4)]
		public string r_idx		{ get; set; }
		[ProtoMember(5)]
		public string r_cnt		{ get; set; }
	}


	[ProtoContract]
	public class SPEC_PET{
		[ProtoMember(1)]
		public Dictionary< int, SPEC_PET_ITEM > SPEC_PET_ITEM_Dic		{ get; set; }
	}


	[ProtoContract]
	public class SPEC_PET_ITEM{
		[ProtoMember(1)]
		public int p_idx		{ get; set; }
		[ProtoMember(2)]
		public string p_name		{ get; set; }
		[ProtoMember(3)]
		public string p_type		{ get; set; }
		[ProtoMember(4)]
		public string max_lv		{ get; set; }
		[ProtoMember(5)]
		public string buy_honey		{ get; set; }
		[ProtoMember(6)]
		public string buy_ticket		{ get; set; }
		[ProtoMember(7)]
		public string is_open		{ get; set; }
		[ProtoMember(8)]
		public string is_free		{ get; set; }
		[ProtoMember(9)]
		public string is_free_time		{ get; set; }
	}


	[ProtoContract]
	public class SPEC_PET_LEVEL{
		[ProtoMember(1)]
		public Dictionary< int, SPEC_PET_LEVEL_ITEM > SPEC_PET_LEVEL_ITEM_Dic		{ get; set; }
	}


	[ProtoContract]
	public class SPEC_PET_LEVEL_ITEM{
		[ProtoMember(1)]
		public int pl_idx		{ get; set; }
		/// <summary>
		/// p_idx appears in five row classes. It is the int tag 1 field in SPEC_PET_ITEM,
		/// SPEC_PACKAGE_PRICE_ITEM and SPEC_ITEM_PRICE_M_ITEM. Here and in SPEC_PACKAGE_ITEM_M_ITEM
		/// it is a string at tag 2, so comparing it with the int form requires a parse.
		/// </summary>
		[ProtoMember(2)]
		public string p_idx		{ get; set; }
		[ProtoMember(3)]
		public string p_lv		{ get; set; }
		[ProtoMember(4)]
		public string pl_skill_type		{ get; set; }
		[ProtoMember(5)]
		public string pl_skill_effect		{ get; set; }
		[ProtoMember(6)]
		public string pl_upg_honey		{ get; set; }
		[ProtoMember(7)]
		public string pl_upg_ticket		{ get; set; }
		[ProtoMember(8)]
		public string pl_desc		{ get; set; }
	}


	[ProtoContract]
	public class SPEC_PACKAGE_PRICE{
		[ProtoMember(1)]
		public Dictionary< int, SPEC_PACKAGE_PRICE_ITEM > SPEC_PACKAGE_PRICE_Dic		{ get; set; }
	}


	[ProtoContract]
	public class SPEC_PACKAGE_PRICE_ITEM{
		[ProtoMember(1)]
		public int p_idx		{ get; set; }
		[ProtoMember(2)]
		public string price		{ get; set; }
		[ProtoMember(3)]
		public string ori_price		{ get; set; }
		[ProtoMember(4)]
		public string sale_price		{ get; set; }
		[ProtoMember(5)]
		public string discount_rate		{ get; set; }
		[ProtoMember(6)]
		public string is_view		{ get; set; }
	}


	[ProtoContract]
	public class SPEC_PACKAGE_ITEM_M{
		/// <summary>
		/// The property name SSPEC_PACKAGE_ITEM_M_Dic is what callers use to reach this table.
		/// Renaming it leaves the serialized data unchanged.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary< int, SPEC_PACKAGE_ITEM_M_ITEM > SSPEC_PACKAGE_ITEM_M_Dic		{ get; set; }
	}


	[ProtoContract]
	public class SPEC_PACKAGE_ITEM_M_ITEM{
		[ProtoMember(1)]
		public int pi_idx		{ get; set; }
		[ProtoMember(2)]
		public string p_idx		{ get; set; }
		[ProtoMember(3)]
		public string pi_type		{ get; set; }
		[ProtoMember(4)]
		public string pi_iid		{ get; set; }
		[ProtoMember(5)]
		public string pi_amount		{ get; set; }
	}


	[ProtoContract]
	public class SPEC_ITEM_PRICE_M{
		[ProtoMember(1)]
		public Dictionary< int, SPEC_ITEM_PRICE_M_ITEM > SPEC_ITEM_PRICE_M_Dic		{ get; set; }
	}


	[ProtoContract]
	public class SPEC_ITEM_PRICE_M_ITEM{
		[ProtoMember(1)]
		public int p_idx		{ get; set; }
		[ProtoMember(2)]
		public string p_grp		{ get; set; }
		[ProtoMember(3)]
		public string price_type		{ get; set; }
		[ProtoMember(4)]
		public string normal_price		{ get; set; }
		[ProtoMember(5)]
		public string normal_cnt		{ get; set; }
		[ProtoMember(6)]
		public string sale_price		{ get; set; }
		[ProtoMember(7)]
		public string sale_cnt		{ get; set; }
	}


	/// <summary>
	/// A per-user record rather than a spec table: one flat message with no dictionary, mixing int
	/// counters with string fields.
	/// </summary>
	[ProtoContract]
	public class USER_INFO{
		[ProtoMember(1)]
		public string uid		{ get; set; }
		[ProtoMember(2)]
		public int gid		{ get; set; }
		[ProtoMember(3)]
		public int star_point		{ get; set; }
		[ProtoMember(4)]
		public int ticket		{ get; set; }
		[ProtoMember(5)]
		public int max_heart		{ get; set; }
		[ProtoMember(6)]
		public string fb_credit		{ get; set; }
		[ProtoMember(7)]
		public int like_app		{ get; set; }
		/// <summary>
		/// start_unix_time is a string, so a numeric timestamp has to be parsed before use. If it
		/// was never set, it deserializes as null rather than 0.
		/// </summary>
		[ProtoMember(8)]
		public string start_unix_time		{ get; set; }
		[ProtoMember(9)]
		public string message		{ get; set; }
	}
}
