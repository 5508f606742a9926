/*
 * Turns XML text returned by the server into static dictionaries and GlobalVariable.c_gv fields,
 * or returns single values read from it. Every method passes its fileName argument to LoadXml, so
 * the argument holds the XML text itself, not a path. Each method then builds its own XmlDocument,
 * finds elements by tag name and reads their attributes. The list parsers store each child
 * element's attributes in a dictionary keyed by that child's position. MCObj is allocated only in
 * loadMyInfo and is cleared by loadMcInfo, so loadMyInfo must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using DorteRia;
using DorteRia.Global;
using DorteRia.Util;

namespace DorteRia.Networks
{
	// 네트워크 정보 분석
    public class c_xml : MonoBehaviour
    {
		/// <summary>
		/// Holds the attributes of each FRIENDSINFO child, keyed by child position; loadMyInfo
		/// builds c_gv.friendsModel from it.
		/// </summary>
		public  static Dictionary<int,Dictionary<string, string>> obj2 = null;
		/// <summary>
		/// Only ever reset and reallocated empty by the code here; no shown method adds entries.
		/// </summary>
		public  static Dictionary<int,Dictionary<string, string>> obj3 = null;
		/// <summary>
		/// Holds the attributes of each SLOTLEVELINFO child, keyed by child position.
		/// </summary>
		public  static Dictionary<int,Dictionary<string, string>> slotinfoObj = null;
		/// <summary>
		/// Holds the attributes of each USERLEVELINFO child, keyed by child position.
		/// </summary>
		public  static Dictionary<int,Dictionary<string, string>> userlevelinfoObj = null;
		/// <summary>
		/// Holds the attributes of each INVITEINFO child, keyed by child position; only loadMyInfo
		/// fills it.
		/// </summary>
		public  static Dictionary<int,Dictionary<string, string>> inviteObj = null;
		/// <summary>
		/// Holds the attributes of each GAMEINFO child, keyed by child position; the same child
		/// count sizes c_gv.bSlotdown.
		/// </summary>
		public  static Dictionary<int,Dictionary<string, string>> gameInfoObj = null;
		/// <summary>
		/// loadIngameInfo fills it with the ACECASINO attributes and replaces it on every call.
		/// </summary>
		public  static Dictionary< string,   string >  ingameInfoObj = null ;// 인게임 정보 
		/// <summary>
		/// loadIngameInfo recreates it empty, and no shown method adds entries.
		/// </summary>
		public  static Dictionary< string,   string >  jackpotInfoObj = null ;// 잭팟  정보 
		/// <summary>
		/// Holds the attributes of each JACKPOTINFO child, keyed by child position.
		/// </summary>
		public  static Dictionary<int, Dictionary< string,   string >>  jackpotInfoObj_test = null ;// 잭팟  정보 
		/// <summary>
		/// Filled from CHIPPRICEINFO children by loadMyInfo_nf and from CIPPRICEINFO children by
		/// loadMyInfo.
		/// </summary>
		public  static Dictionary< int, Dictionary<string,   string>>  chippriceInfoObj = null ;// 칩 정보 
		/// <summary>
		/// Differs from ingameInfoObj only by letter case; no shown method assigns it.
		/// </summary>
		public  static Dictionary< string, string>  InGameInfoObj = null ;// 인게임 정보 
		/// <summary>
		/// Set by loadMyInfo to that document's MESSAGEINFO node list, which keeps the parsed
		/// document reachable until the next call.
		/// </summary>
		public  static XmlNodeList MessageLevelsList_Temp = null ;
		/// <summary>
		/// Holds the ACECASINO attributes, filled by loadMyInfo and loadMyInfo_nf.
		/// </summary>
		public  static Dictionary<string,string> obj = null;
		/// <summary>
		/// Holds one dictionary per MESSAGEINFO child, in document order.
		/// </summary>
		public  static List<Dictionary<string, string>> MCObj = null;

		//-------------------------------------------------------------------{
		public static int getCollectCoin(string fileName)
		{
			// Returns collect_reward as an int. With several ACECASINO elements the last one wins.
			// With none, iTempStr stays null and Int32.Parse throws ArgumentNullException. A
			// missing attribute makes Attributes[...] null, so .Value throws
			// NullReferenceException.
			XmlDocument xmlDoc = new XmlDocument();
			// A null XmlResolver stops LoadXml from fetching external DTDs or entities; every
			// method here sets it before parsing.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(fileName);
			XmlNodeList node = xmlDoc.GetElementsByTagName("ACECASINO");
			string iTempStr = null; 
			foreach (XmlNode childrenNode in node)
			{
				iTempStr = childrenNode.Attributes["collect_reward"].Value;  
			}

			return System.Int32.Parse(iTempStr);
		}
		//-------------------------------------------------------------------{
		public static int getRewardChip(string fileName)
		{
			// Same last-element rule and failures as getCollectCoin, for reward_chip; a value
			// outside int range throws OverflowException.
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(fileName);
			XmlNodeList node = xmlDoc.GetElementsByTagName("ACECASINO");
			string iTempStr = null; 
			foreach (XmlNode childrenNode in node)
			{
				iTempStr = childrenNode.Attributes["reward_chip"].Value;  
			}
			
			return System.Int32.Parse(iTempStr);
		}
		//-------------------------------------------------------------------}
		
		//-------------------------------------------------------------------{
		public static int getcoin(string fileName)
		{
			// Same pattern, reading the coin attribute of the last ACECASINO element.
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(fileName);
			XmlNodeList node = xmlDoc.GetElementsByTagName("ACECASINO");
			string iTempStr = null; 
			foreach (XmlNode childrenNode in node)
			{
				iTempStr = childrenNode.Attributes["coin"].Value;  
			}
			
			return System.Int32.Parse(iTempStr);
		}
		//-------------------------------------------------------------------}
		
		//-------------------------------------------------------------------{
		public static long getBuyChip(string fileName)
		{
			// Parsed as long, so "3000000000" returns 3000000000, where Int32.Parse would throw
			// OverflowException.
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(fileName);
			XmlNodeList node = xmlDoc.GetElementsByTagName("ACECASINO");
			string iTempStr = null; 
			foreach (XmlNode childrenNode in node)
			{
				iTempStr = childrenNode.Attributes["chip"].Value;  
			}
			
			return long.Parse(iTempStr);
		}
		//-------------------------------------------------------------------}
		
		//-------------------------------------------------------------------{		
		public static int getCollectCoin2(string fileName)
		{
			// Reads the same collect_reward attribute as getCollectCoin, with the same failure
			// cases.
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(fileName);
			XmlNodeList node = xmlDoc.GetElementsByTagName("ACECASINO");
			string iTempStr = null; 
			foreach (XmlNode childrenNode in node)
			{
				iTempStr = childrenNode.Attributes["collect_reward"].Value;  
			}
			
			return System.Int32.Parse(iTempStr);
		}
		//-------------------------------------------------------------------}
		
		//-------------------------------------------------------------------{				
		public static void  loadJoin(string fileName)
		{	
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(fileName);
			XmlNodeList joinList_SM = xmlDoc.GetElementsByTagName("ACECASINO");
			// Collects every ACECASINO attribute in one local dictionary before reading cid and
			// state.
			Dictionary<string,  string> joinObj  = new Dictionary<string , string>();
			foreach (XmlNode node in joinList_SM)
			{	
				for (int j = 0; j < node.Attributes.Count; j++)  
				{
					 // If two ACECASINO elements carry the same attribute name, Add throws
					 // ArgumentException, because both land in one dictionary.
					 joinObj.Add( node.Attributes.Item(j).Name,node.Attributes.Item(j).InnerText );
				}  
			}

			// When cid is absent, sCid is set to null, so an earlier cid does not survive this
			// response.
			if(joinObj.ContainsKey("cid")){	
				GlobalVariable.c_gv.sCid = joinObj["cid"];
			}else{	
				GlobalVariable.c_gv.sCid = null;
			}


			// When state is absent, bFirst_play is left as it was; "1" gives true, "0" or "2"
			// gives false, and non-numeric text throws FormatException.
			if(joinObj.ContainsKey("state")){

				GlobalVariable.c_gv.bFirst_play = System.Int32.Parse(joinObj["state"]) == 1?true:false;
					
			}

		}
		//-------------------------------------------------------------------}
		
		//-------------------------------------------------------------------{				
		public static void  loadMcInfo(string fileName)
		{	
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(fileName);
			XmlNodeList MessageList_SM = xmlDoc.GetElementsByTagName("MESSAGEINFO");
			// Before loadMyInfo has run, MCObj is null and Clear throws NullReferenceException.
			MCObj.Clear();
	
			foreach (XmlNode node in MessageList_SM)
			{		
				 // Ends up as the child count of the last MESSAGEINFO element.
				 GlobalVariable.c_gv.iNumOfMail = node.ChildNodes.Count;
				 for ( int i = 0; i < (node.ChildNodes.Count); i++)
				 {
					 // i restarts at zero for each MESSAGEINFO element and indexes from the start
					 // of MCObj, so the code expects a single MESSAGEINFO element.
					 MCObj.Add(new Dictionary<string,string>());
  					for ( int j = 0; j < node.ChildNodes[i].Attributes.Count; j++)  
					{	
						c_util.N_LOG("node.ChildNodes.Attributes.Item(j).Name=" + node.ChildNodes[i].Attributes.Item(j).Name);
						MCObj[i].Add( node.ChildNodes[i].Attributes.Item(j).Name,node.ChildNodes[i].Attributes.Item(j).InnerText );
					}
					 
				 }

			}
			
			
		}
		//-------------------------------------------------------------------}
		
		//-------------------------------------------------------------------{
		public static void  loadIngameInfo(string fileName)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(fileName);

			// New instances replace the old ones, so references that callers kept still point at
			// the previous data.
			ingameInfoObj = null ;
			jackpotInfoObj = null ;
			jackpotInfoObj_test =null ;
			
			ingameInfoObj = new Dictionary< string  ,   string  >(); 
			// This stays empty; only jackpotInfoObj_test receives the JACKPOTINFO data below.
			jackpotInfoObj = new Dictionary< string  ,   string  >(); 
			jackpotInfoObj_test = new Dictionary< int  ,  Dictionary< string  ,   string  >>(); 

			XmlNodeList ingameInfo_SM = xmlDoc.GetElementsByTagName("ACECASINO");
			XmlNodeList jackpotInfolist_SM = xmlDoc.GetElementsByTagName("JACKPOTINFO");
			
			foreach (XmlNode node in ingameInfo_SM)
			{	
				for (int j = 0; j < node.Attributes.Count; j++) 
				{
					ingameInfoObj.Add( node.Attributes.Item(j).Name,node.Attributes.Item(j).InnerText );
				}
			}
			
			foreach (XmlNode node in jackpotInfolist_SM)
			{
				
				for ( int i = 0; i < (node.ChildNodes.Count); i++)
				{
					// Assigning by index rather than Add means a second JACKPOTINFO element
					// overwrites the same positions, e.g. its child 0 replaces the first element's
					// child 0.
					jackpotInfoObj_test[i] = new Dictionary<string,string>();
					for (int j = 0; j < node.ChildNodes[i].Attributes.Count; j++) 
				  {	 
						c_util.N_LOG("" + node.ChildNodes[i].Attributes.Item(j).Name + "=" + node.ChildNodes[i].Attributes.Item(j).InnerText );
						jackpotInfoObj_test[i].Add( node.ChildNodes[i].Attributes.Item(j).Name,node.ChildNodes[i].Attributes.Item(j).InnerText );
				  }	
				}
			}
		}
		//-------------------------------------------------------------------}
		
		//-------------------------------------------------------------------{
		public static void loadMyInfo_nf(string fileName)
		{
			// Parses only the root, USERLEVELINFO, SLOTLEVELINFO, CHIPPRICEINFO and GAMEINFO;
			// friends, messages and invites are not read.
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(fileName);
			XmlNodeList joinList_SM = xmlDoc.GetElementsByTagName("ACECASINO");
			XmlNodeList myinfoList_SM = xmlDoc.GetElementsByTagName("USERLEVELINFO");
			XmlNodeList mySlotinfoList_SM = xmlDoc.GetElementsByTagName("SLOTLEVELINFO");
			XmlNodeList myCipPriceList_SM = xmlDoc.GetElementsByTagName("CHIPPRICEINFO");
			XmlNodeList InitGameInfolist_SM = xmlDoc.GetElementsByTagName("GAMEINFO");

			// obj2, obj3 and inviteObj are set to null here and not reallocated, so they stay null
			// until loadMyInfo runs.
			obj = null ;
			obj2 = null;
			obj3 = null ;
			userlevelinfoObj = null ;
			slotinfoObj = null;
			inviteObj = null;
			gameInfoObj = null;
			chippriceInfoObj = null;

			
			obj = new Dictionary<string,string>(); 
			slotinfoObj = new Dictionary<int,Dictionary<string,string>>();
			userlevelinfoObj = new Dictionary<int,Dictionary<string,string>>();
			gameInfoObj = new Dictionary<int,Dictionary<string,string>>();
			chippriceInfoObj = new Dictionary<int,Dictionary<string,string>>();

			foreach (XmlNode node in joinList_SM)
			{

				for (int j = 0; j < node.Attributes.Count; j++)
				{
					obj.Add( node.Attributes.Item(j).Name,node.Attributes.Item(j).InnerText );
				}
			}
			// Stores signed_key in NETWORK_KEY_OR; if it is absent, the previous key is kept.
			if( obj.ContainsKey("signed_key") ){
				GlobalVariable.c_gv.NETWORK_KEY_OR = obj["signed_key"];
			}else{
			}	
			// Same state rule as loadJoin, but a missing cid leaves sCid unchanged instead of
			// clearing it.
			if(obj.ContainsKey("state")){
				GlobalVariable.c_gv.bFirst_play = System.Int32.Parse(obj["state"]) == 1?true:false;
			}
			if(obj.ContainsKey("cid")){
				GlobalVariable.c_gv.sCid = obj["cid"];
			}
			
			foreach (XmlNode node in myinfoList_SM)
			{	
				for ( int i = 0; i < (node.ChildNodes.Count); i++)
				{
					userlevelinfoObj[i] = new Dictionary<string, string>();
					for (int j = 0; j < (node.ChildNodes[i].Attributes.Count); j++)   
					{
						userlevelinfoObj[i].Add( node.ChildNodes[i].Attributes.Item(j).Name, node.ChildNodes[i].Attributes.Item(j).InnerText );
					}
				}
			}
			
			foreach (XmlNode node in mySlotinfoList_SM)   // 슬롯
			{	
				for ( int i = 0; i < (node.ChildNodes.Count); i++)
				{
					slotinfoObj[i] = new Dictionary<string, string>();
					for (int j = 0; j < (node.ChildNodes[i].Attributes.Count); j++)   
					{
						slotinfoObj[i].Add( node.ChildNodes[i].Attributes.Item(j).Name, node.ChildNodes[i].Attributes.Item(j).InnerText );
					}
				}
			}
			
			foreach (XmlNode node in myCipPriceList_SM)   // 칩 결재
			{	
				for ( int i = 0; i < (node.ChildNodes.Count); i++)
				{
					chippriceInfoObj[i] = new Dictionary<string, string>();
					for (int j = 0; j < node.ChildNodes[i].Attributes.Count; j++)	 
					{
						chippriceInfoObj[i].Add( node.ChildNodes[i].Attributes.Item(j).Name,node.ChildNodes[i].Attributes.Item(j).InnerText );
					}
				}
			}

			foreach (XmlNode node in InitGameInfolist_SM)
			{
				GlobalVariable.c_gv.bSlotdown =null;
				// Sized to the GAMEINFO child count with every slot false, before the first two
				// are set below.
				GlobalVariable.c_gv.bSlotdown = new bool[node.ChildNodes.Count];
				for ( int i = 0; i < (node.ChildNodes.Count); i++)
				{
					gameInfoObj[i] = new Dictionary<string, string>();
					for (int j = 0; j < node.ChildNodes[i].Attributes.Count; j++)	 
					{
						gameInfoObj[i].Add( node.ChildNodes[i].Attributes.Item(j).Name,node.ChildNodes[i].Attributes.Item(j).InnerText );
					}
				}
			}
			// Needs at least two GAMEINFO children, or IndexOutOfRangeException is thrown. With no
			// GAMEINFO element, the array from an earlier call, or null, is used instead. An
			// exception anywhere above means bParsingEnd is never set true.
			GlobalVariable.c_gv.bSlotdown[0] = true;
			GlobalVariable.c_gv.bSlotdown[1] = true;
			GlobalVariable.c_gv.bParsingEnd = true;
			
		}		
		//-------------------------------------------------------------------{
		public static void loadMyInfo(string fileName)
		{

			// Only in the macOS editor, the raw response is handed to WebClient.WriteTextToFile
			// before parsing.
			if(Application.platform == RuntimePlatform.OSXEditor )
				WebClient.WriteTextToFile("/Users/devuser/Downloads/GameInfo.xml",fileName);


			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(fileName);
			// Full parse: root, friends, messages, level, slot, chip price, invite and game info.
			XmlNodeList joinList_SM = xmlDoc.GetElementsByTagName("ACECASINO");
			XmlNodeList friendsList_SM = xmlDoc.GetElementsByTagName("FRIENDSINFO");
			XmlNodeList MessageList_SM = xmlDoc.GetElementsByTagName("MESSAGEINFO");
			
			XmlNodeList myinfoList_SM = xmlDoc.GetElementsByTagName("USERLEVELINFO");
			XmlNodeList mySlotinfoList_SM = xmlDoc.GetElementsByTagName("SLOTLEVELINFO");
			XmlNodeList myCipPriceList_SM = xmlDoc.GetElementsByTagName("CIPPRICEINFO");
			
			XmlNodeList invitelist_SM = xmlDoc.GetElementsByTagName("INVITEINFO");
			XmlNodeList InitGameInfolist_SM = xmlDoc.GetElementsByTagName("GAMEINFO");
			// The same MESSAGEINFO list is also kept in the static field for later use.
			MessageLevelsList_Temp = xmlDoc.GetElementsByTagName("MESSAGEINFO");


		

			obj = null ;
			obj2 = null;
			obj3 = null ;
			MCObj = null ;
			userlevelinfoObj = null ;
			slotinfoObj = null;
			inviteObj = null;
			gameInfoObj = null;
			chippriceInfoObj = null;

			
			obj = new Dictionary<string,string>(); 
			obj2 = new Dictionary<int,Dictionary<string,string>>();
			obj3 = new Dictionary<int,Dictionary<string,string>>();
			// MCObj is allocated only here, which loadMcInfo depends on.
			MCObj = new List<Dictionary<string,string>>();
			slotinfoObj = new Dictionary<int,Dictionary<string,string>>();
			userlevelinfoObj = new Dictionary<int,Dictionary<string,string>>();
			inviteObj = new Dictionary<int,Dictionary<string,string>>();
			gameInfoObj = new Dictionary<int,Dictionary<string,string>>();
			chippriceInfoObj = new Dictionary<int,Dictionary<string,string>>();

			foreach (XmlNode node in joinList_SM)
			{

				for (int j = 0; j < node.Attributes.Count; j++)
				{
					obj.Add( node.Attributes.Item(j).Name,node.Attributes.Item(j).InnerText );
				}
			}
			
			// Unlike loadMyInfo_nf, this method does not read state or cid.
			if( obj.ContainsKey("signed_key") )
			{
				GlobalVariable.c_gv.NETWORK_KEY_OR = obj["signed_key"];
			}
				
			
			foreach (XmlNode node in friendsList_SM) //받아올 친구 숫자
			{
				// Takes the child count of the last FRIENDSINFO element. Without FRIENDSINFO, the
				// previous count is kept while obj2 is now empty, so the loop below would throw
				// KeyNotFoundException if that count is above zero.
				GlobalVariable.c_gv.iNumOfRankinList = node.ChildNodes.Count;
				
				for ( int i = 0; i < GlobalVariable.c_gv.iNumOfRankinList; i++)
				{
					obj2[i] = new Dictionary<string,string>();
					for (int j = 0; j < node.ChildNodes[i].Attributes.Count; j++)   
					{
						obj2[i].Add( node.ChildNodes[i].Attributes.Item(j).Name ,node.ChildNodes[i].Attributes.Item(j).InnerText );
					}  
				}
			}
			
			// Builds one c_user per friend from obj2[i]. Every friend element must carry each
			// attribute named below, or the indexer throws KeyNotFoundException. fb_imgsrc goes
			// through c_util.HtmlEncode, the first argument is 1, and the literal "0" and null
			// values fill positions not taken from the response.
			GlobalVariable.c_gv.friendsModel = new DorteRia.Data.Model.c_user[GlobalVariable.c_gv.iNumOfRankinList];
			for ( int i = 0; i < GlobalVariable.c_gv.iNumOfRankinList; i++)
				GlobalVariable.c_gv.friendsModel[i] = new DorteRia.Data.Model.c_user(	
				                                                                                                       1,
				                                                                                                       obj2[i]["mid"],
				                                                                                                       obj2[i]["uid"],
				                                                                                                       obj2[i]["locale"],
				                                                                                                       obj2[i]["sex"],
				                                                                                                       obj2[i]["age"],
				                                                                                                       obj2[i]["exp"],
				obj2[i]["level"],
				obj2[i]["coin"],
				obj2[i]["fb_fname"],
				obj2[i]["fb_name"],
				c_util.HtmlEncode(obj2[i]["fb_imgsrc"]),
				obj2[i]["like_app"],
				obj2[i]["lobby_freespin"],
				obj2[i]["total_spend"],
				obj2[i]["total_gain"],
				obj2[i]["slot_last_mid"],
				"0",
				obj2[i]["is_vip"],
				obj2[i]["achieve_count"],
				obj2[i]["invite_success"],
				obj2[i]["freespin_reward_date"],
				obj2[i]["reg_date"],
				obj2[i]["last_access_date"],
				obj2[i]["visit_count"],
				obj2[i]["neighbor_count"],
				"0",
				obj2[i]["sendable"],
				obj2[i]["waiting"],
				null,//      친구 사이드바 인벤토리 
				"0"
				);
			
			foreach (XmlNode node in MessageList_SM)
			{		
				 // Set to the child count of the last MESSAGEINFO element, then logged.
				 GlobalVariable.c_gv.iNumOfMail = node.ChildNodes.Count;
				 c_util.N_LOG("GLOBAL_SM.iNumOfMail="+ GlobalVariable.c_gv.iNumOfMail);
				 for ( int i = 0; i < (node.ChildNodes.Count); i++)
				 {
					 MCObj.Add(new Dictionary<string,string>());
					
					 for ( int j = 0; j < node.ChildNodes[i].Attributes.Count; j++)  
					{	
						c_util.N_LOG("" + node.ChildNodes[i].Attributes.Item(j).Name + "=" + node.ChildNodes[i].Attributes.Item(j).InnerText );
						MCObj[i].Add( node.ChildNodes[i].Attributes.Item(j).Name,node.ChildNodes[i].Attributes.Item(j).InnerText );
					}
					 
				 }
			}
			
			foreach (XmlNode node in myinfoList_SM)
			{	
				for ( int i = 0; i < (node.ChildNodes.Count); i++)
				{
					userlevelinfoObj[i] = new Dictionary<string, string>();
					for (int j = 0; j < (node.ChildNodes[i].Attributes.Count); j++)   
					{
						userlevelinfoObj[i].Add( node.ChildNodes[i].Attributes.Item(j).Name, node.ChildNodes[i].Attributes.Item(j).InnerText );
					}
				}
			}
			
			foreach (XmlNode node in mySlotinfoList_SM)   // 슬롯
			{	
				for ( int i = 0; i < (node.ChildNodes.Count); i++)
				{
					slotinfoObj[i] = new Dictionary<string, string>();
					for (int j = 0; j < (node.ChildNodes[i].Attributes.Count); j++)   
					{
						slotinfoObj[i].Add( node.ChildNodes[i].Attributes.Item(j).Name, node.ChildNodes[i].Attributes.Item(j).InnerText );
					}
				}
			}
			
			foreach (XmlNode node in myCipPriceList_SM)   // 칩 결재
			{	
				for ( int i = 0; i < (node.ChildNodes.Count); i++)
				{
					chippriceInfoObj[i] = new Dictionary<string, string>();
					for (int j = 0; j < node.ChildNodes[i].Attributes.Count; j++)	 
					{
						chippriceInfoObj[i].Add( node.ChildNodes[i].Attributes.Item(j).Name,node.ChildNodes[i].Attributes.Item(j).InnerText );
					}
				}
			}
			
			foreach (XmlNode node in invitelist_SM)  // inviteInfo
			{
				// Set to the child count of the last INVITEINFO element.
				GlobalVariable.c_gv.iInviteFriends =  node.ChildNodes.Count;
				c_util.N_LOG("c_gv.iInviteFriends=" + GlobalVariable.c_gv.iInviteFriends);
				for ( int i = 0; i < (node.ChildNodes.Count); i++)
				{
					inviteObj[i] = new Dictionary<string, string>();
					for (int j = 0; j < node.ChildNodes[i].Attributes.Count; j++)	 
					{
						inviteObj[i].Add( node.ChildNodes[i].Attributes.Item(j).Name,node.ChildNodes[i].Attributes.Item(j).InnerText );
					}
				}
			}
			
			foreach (XmlNode node in InitGameInfolist_SM)
			{
				GlobalVariable.c_gv.bSlotdown =null;
				GlobalVariable.c_gv.bSlotdown = new bool[node.ChildNodes.Count];
				for ( int i = 0; i < (node.ChildNodes.Count); i++)
				{
					gameInfoObj[i] = new Dictionary<string, string>();
					for (int j = 0; j < node.ChildNodes[i].Attributes.Count; j++)	 
					{
						gameInfoObj[i].Add( node.ChildNodes[i].Attributes.Item(j).Name,node.ChildNodes[i].Attributes.Item(j).InnerText );
					}
				}
			}
			// Only index 0 is set here, so one GAMEINFO child is enough, where loadMyInfo_nf needs
			// two.
			GlobalVariable.c_gv.bSlotdown[0] = true;
			GlobalVariable.c_gv.bParsingEnd = true;
			
		}		
		//-------------------------------------------------------------------}

		//-------------------------------------------------------------------{
		public static int[]  getClearXML(string fileName)
		{
			
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(fileName);
			XmlNodeList node = xmlDoc.GetElementsByTagName("ACECASINO");
			// Returns jewel, reward_coin, star_point and coin in that order. All four attributes
			// must exist on the last ACECASINO element.
			int[] iTempInt = new int[4];
			string iTempStr = null;
			string str2 = null;
			string str3 = null;
			string str4 = null;
			foreach (XmlNode childrenNode in node)
			{
				iTempStr = childrenNode.Attributes["jewel"].Value;  
				str2 = childrenNode.Attributes["reward_coin"].Value;
				str3 = childrenNode.Attributes["star_point"].Value;
				str4 = childrenNode.Attributes["coin"].Value;   
			}
			
			// Parsing happens after the loop, so the values come from the last ACECASINO element,
			// and a null from no such element throws ArgumentNullException.
			iTempInt[0] = System.Int32.Parse(iTempStr);
			iTempInt[1] = System.Int32.Parse(str2);
			iTempInt[2] = System.Int32.Parse(str3);
			iTempInt[3] = System.Int32.Parse(str4);
			return iTempInt;
			
		}
		//-------------------------------------------------------------------}

		//-------------------------------------------------------------------{
		public static string getStartXML(string fileName)
		{

			// Returns session_key as text without parsing it, or null when there is no ACECASINO
			// element.
			c_util.N_LOG("getStartXML");
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(fileName);
			
			XmlNodeList iNodeList = xmlDoc.GetElementsByTagName("ACECASINO");
			string iTempInt = null;
			
			foreach (XmlNode childrenNode in iNodeList)
			{
				iTempInt = childrenNode.Attributes["session_key"].Value;  
			}
	
			return iTempInt;
			
		}
		//-------------------------------------------------------------------}

		//-------------------------------------------------------------------{
		public static int[]  getExchangeXML(string fileName)
		{
			
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(fileName);
			XmlNodeList node = xmlDoc.GetElementsByTagName("ACECASINO");
			// Returns jewel, coin and life in that order, each parsed as int.
			int[] iTempInt = new int[3];
			string jewel = null;
			string coin = null;
			string life = null;
			foreach (XmlNode childrenNode in node)
			{
				jewel = childrenNode.Attributes["jewel"].Value;  
				coin = childrenNode.Attributes["coin"].Value;  
				life = childrenNode.Attributes["life"].Value;  
			}
			
			iTempInt[0] = System.Int32.Parse(jewel);
			iTempInt[1] = System.Int32.Parse(coin);
			iTempInt[2] = System.Int32.Parse(life);
			
			return iTempInt;
			
		}
		//-------------------------------------------------------------------}
		
		//-------------------------------------------------------------------{
		public static int[]  getExchangeXML2(string fileName)
		{
			
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(fileName);
			XmlNodeList node = xmlDoc.GetElementsByTagName("ACECASINO");
			// The array has length 3 but only index 0 is set, so jewel="15" returns [15, 0, 0].
			int[] iTempInt = new int[3];
			string jewel = null;
			foreach (XmlNode childrenNode in node)
			{
				jewel = childrenNode.Attributes["jewel"].Value; 
			}
			
			iTempInt[0] = System.Int32.Parse(jewel);
			return iTempInt;
			
		}
		//-------------------------------------------------------------------}

		//-------------------------------------------------------------------{
		public static bool getGameStartXML(string fileName)
		{
			// Returns true without reading or parsing its input.
			return true;
		}
		//-------------------------------------------------------------------}
		
		public static void SyncXML(string fileName){

				// Parses the text and discards the document; its only effect is an XmlException on
				// malformed input.
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(fileName);
		}

		//-------------------------------------------------------------------{
		public static bool openGateXML(string fileName)
		{
			
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(fileName);
			XmlNodeList node = xmlDoc.GetElementsByTagName("ACECASINO");
			
			bool bTemp = false;
			string result = null;
			string iCoinStr = null;
			foreach (XmlNode childrenNode in node)
			{
				// The stored coin value comes from the last ACECASINO element, as do both strings.
				result = childrenNode.Attributes["result"].Value;  
				iCoinStr = childrenNode.Attributes["coin"].Value;  
			}
			
			// coin is parsed before result is checked, so a missing or non-numeric coin throws
			// even when result is present.
			GlobalVariable.c_gv.iCoinCnt = System.Int32.Parse(iCoinStr);
			
			// Returns true only when result is exactly "hack"; the comparison is ordinal and
			// case-sensitive.
			if(result.Equals("hack"))
			{
				bTemp = true;
			}
			return bTemp;
		}
		//-------------------------------------------------------------------}
		
		//-------------------------------------------------------------------{
		public static int[]  getInGameItemXML(string fileName)
		{
			
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(fileName);
			// Reads leftCount from the fifth, sixth and seventh children (indexes 4 to 6) of the
			// last ITEMINFO element.
			XmlNodeList node = xmlDoc.GetElementsByTagName("ITEMINFO");
			int[] iTempInt = new int[3];
			string cnt1 = null;
			string cnt2 = null;
			string cnt3 = null;
			foreach (XmlNode childrenNode in node)
			{
				// These positions count every child node, so element order matters. Past the end,
				// ChildNodes returns null and .Attributes throws NullReferenceException.
				cnt1 = childrenNode.ChildNodes[4].Attributes["leftCount"].Value;
				cnt2 = childrenNode.ChildNodes[5].Attributes["leftCount"].Value;
				cnt3 = childrenNode.ChildNodes[6].Attributes["leftCount"].Value;
			}
			
			iTempInt[0] = System.Int32.Parse(cnt1);
			iTempInt[1] = System.Int32.Parse(cnt2);
			iTempInt[2] = System.Int32.Parse(cnt3);
			
			return iTempInt;
			
		}
		//-------------------------------------------------------------------}
		

	
	}
}
