using System.Collections.Generic;
using ProtoBuf;

namespace DorteRia.LocalData
{
	/// <summary>The player's own state kept on the device: hearts and their timers, items, the gate flag.</summary>
	[ProtoContract]
	public class LOCAL_INFO {
		[ProtoMember(1)] public int heart { get; set; }
		/// <summary>Seconds until the next heart.</summary>
		[ProtoMember(2)] public int heart_process_time { get; set; }
		/// <summary>Seconds of unlimited hearts left.</summary>
		[ProtoMember(3)] public int heart_unlimited_time { get; set; }
		[ProtoMember(4)] public bool isOnGate { get; set; }
		/// <summary>Rainbow bubble (iid 9).</summary>
		[ProtoMember(5)] public int item_1 { get; set; }
		/// <summary>Long guide line (iid 7).</summary>
		[ProtoMember(6)] public int item_2 { get; set; }
		/// <summary>Honey dipper (iid 8).</summary>
		[ProtoMember(7)] public int item_3 { get; set; }
		/// <summary>Swatter (iid 10).</summary>
		[ProtoMember(8)] public int item_4 { get; set; }
		/// <summary>Fireball (iid 13).</summary>
		[ProtoMember(9)] public int item_5 { get; set; }
		[ProtoMember(10)] public string player_id { get; set; } = "";

		public void SetHeart(int count) { heart = count; }

		/// <summary>Adds hearts with no cap: bought hearts may go above the maximum.</summary>
		public void AddHeart(int count) { heart += count; }

		/// <summary>Takes one heart, unless unlimited hearts are running.</summary>
		public void UseHeart() {
			if (heart_unlimited_time > 0) return;
			if (heart > 0) heart--;
		}

		public bool IsAbleToStart() { return heart > 0 || heart_unlimited_time > 0; }

		public void AddFreeHeartTime(int seconds) { heart_unlimited_time += seconds; }
	}

	[ProtoContract]
	public class LOCAL_PET {
		[ProtoMember(1)]
		public Dictionary<string, LOCAL_PET_ITEM> LOCAL_PET_Dic { get; set; } = new Dictionary<string, LOCAL_PET_ITEM>();
	}

	[ProtoContract]
	public class LOCAL_PET_ITEM {
		[ProtoMember(1)] public string p_idx { get; set; }
		/// <summary>The pet's level; "0" while it is locked.</summary>
		[ProtoMember(2)] public string p_lv { get; set; }
		/// <summary>Seconds left of the free trial.</summary>
		[ProtoMember(3)] public string free_end_time { get; set; }
	}
}
