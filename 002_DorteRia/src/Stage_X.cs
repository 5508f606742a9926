/*
 * Builds one stage of the world map from the map position JSON and the saved player data, and
 * rebuilds it each time Reset is called with a stage number. Reset converts the stage number
 * through the auto-upgrade mapping into m_fixedStageNum, which indexes the JSON stage entries. The
 * raw stageNum drives the level numbers, the saved-progress lookups and the stage's vertical
 * position. Pooled objects, clouds and the particle are despawned before SetStage places the
 * background, level balls, objects, gate, clouds and particle, in that order. Awake must run
 * first, because the clouds and the particle are parented into the cloud layers it finds.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using Holoville.HOTween;
using DorteRia.LocalData;
using JsonFx.Json;

public class Stage_X : MonoBehaviour
{
		/// <summary>
		/// Vertical spacing between stages: stage 1 sits at y = -3.6 and stage 3 at 2 * 5.1 - 3.6 =
		/// 6.6.
		/// </summary>
		private readonly float plusPosY = 5.1f;
	
		/// <summary>
		/// One-based index into the JSON stages, used as stages[m_fixedStageNum - 1], so it must be
		/// at least 1; the callers compare it against stages.Length first.
		/// </summary>
		private int m_fixedStageNum;
		public int stageNum;
		public LevelBall_X[] levelBalls;
		public SpriteRenderer imgMap_SpriteRenderer;
		/// <summary>
		/// Keyed by each JSON object's object_num, so two objects with the same object_num in one
		/// stage make Add throw.
		/// </summary>
		public Dictionary<int, Object_X> objectList;
		public Gate_X gate;
		public GameObject[] cloudLayer;
		public GameObject commingSoonCloud;
		/// <summary>
		/// One slot per cloud layer, filled by SetClouds; all slots stay null for stages at or
		/// below the headmost stage.
		/// </summary>
		public GameObject[] cloudArr;
		private GameObject particle;
	
		private void Awake ()
		{
				// Only layers 1 to 3 are cached here; CloudLayer_0 is looked up separately for the
				// coming-soon cloud.
				cloudLayer = new GameObject[3];
				cloudLayer [0] = transform.FindChild ("CloudLayer_1").gameObject;
				cloudLayer [1] = transform.FindChild ("CloudLayer_2").gameObject;
				cloudLayer [2] = transform.FindChild ("CloudLayer_3").gameObject;
				cloudArr = new GameObject[3];
		}
	
		/// <summary>
		/// The clears must come before SetStage. Without them, old pooled instances would stay
		/// spawned but unreachable, and reused object_num keys would make SetObjects throw.
		/// </summary>
		public void Reset (int _stageNum)
		{
				if (StaticSet.IS_LOG_TEMP)
						Debug.Log ("Stage_X / Reset");
				stageNum = _stageNum;
				m_fixedStageNum = GameUtilsForWorldMap.ChangeStageCosiderAutoUpgrade_WorldMap (stageNum);
				ClearObjectList ();
				ClearCloudArr ();
				ClearParticle ();
				SetStage ();
		}
	
		/// <summary>
		/// The particle comes from the separate PoolManagerForEvent pool, so it has to be returned
		/// to that pool and not to PoolManager.
		/// </summary>
		private void ClearParticle ()
		{
				if (particle != null) {
						PoolManager.Pools ["PoolManagerForEvent"].Despawn (particle.transform);
						particle = null;
				}
		}
	
		/// <summary>
		/// Nulling each slot and commingSoonCloud matters because SetClouds spawns the coming-soon
		/// cloud only when the field is null.
		/// </summary>
		private void ClearCloudArr ()
		{
				if (StaticSet.IS_LOG_TEMP)
						Debug.Log ("Stage_X / ClearCloudArr");
				if (cloudArr == null) {
						cloudArr = new GameObject[3];
				} else {
						for (int i = 0; i < cloudArr.Length; i++) {
								if (cloudArr [i] != null) {
										HOTween.Kill (cloudArr [i].transform);
										PoolManager.Pools ["PoolManager"].Despawn (cloudArr [i].transform);
										cloudArr [i] = null;
								}
						}
				}
				if (commingSoonCloud != null) {
						PoolManager.Pools ["PoolManager"].Despawn (commingSoonCloud.transform);
						commingSoonCloud = null;
				}
		}
	
		/// <summary>
		/// Objects go back to the pool instead of being destroyed, and the dictionary is then
		/// emptied so that SetObjects can add keys again.
		/// </summary>
		private void ClearObjectList ()
		{
				if (StaticSet.IS_LOG_TEMP)
						Debug.Log ("Stage_X / ClearObjectList");
				if (objectList == null) {
						objectList = new Dictionary<int, Object_X> ();
				} else {
						if (objectList.Count > 0) {
								foreach (KeyValuePair<int, Object_X> ins in objectList) {
										PoolManager.Pools ["PoolManager"].Despawn (ins.Value.transform);
								}
						}
						objectList.Clear ();
				}
		}
	
		public void SetStage ()
		{
				if (StaticSet.IS_LOG_TEMP)
						Debug.Log ("Stage_X / SetStage");
				transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
				// Stacks stages upward by stage number, for example stageNum 4 gives y = 3 * 5.1 -
				// 3.6 = 11.7.
				transform.localPosition = new Vector3 (0.0f, (stageNum - 1) * plusPosY - 3.6f, 0.0f);
				SetBackgroundImg ();
				SetLevels ();
				SetObjects ();
				SetGate ();
				SetClouds ();
				SetParticle ();
				SetWorldMapEventObject ();
		}
	
		private void SetWorldMapEventObject ()
		{
		
		}
	
		/// <summary>
		/// A pooled particle may come back with an earlier weather child still active, so all three
		/// are switched off before exactly one is switched on.
		/// </summary>
		private void SetParticle ()
		{
				particle = PoolManager.Pools ["PoolManagerForEvent"].Spawn ("Eff_World_Particle").gameObject;
				particle.transform.parent = cloudLayer [0].transform;
				Vector2 pos = Vector2.zero;
				pos.x = 0;
				pos.y = 0;
				particle.transform.localPosition = pos;
				particle.transform.FindChild ("Type_Flower").gameObject.SetActive (false);
				particle.transform.FindChild ("Type_FireFly").gameObject.SetActive (false);
				particle.transform.FindChild ("Type_Snow").gameObject.SetActive (false);
				// Fireflies for the listed stages, snow for stages 29 and 30, and flowers for
				// every other stage.
				if (GameUtilsForWorldMap.CheckInclusion (stageNum, new int[] { 6, 7, 13, 14, 15, 16, 17, 22, 23, 24, 25, 28, 36, 37, 38, 39 })) {
						particle.transform.FindChild ("Type_FireFly").gameObject.SetActive (true);
				} else if (GameUtilsForWorldMap.CheckInclusion (stageNum, new int[]{ 29, 30 })) {
						particle.transform.FindChild ("Type_Snow").gameObject.SetActive (true);
				} else {
						particle.transform.FindChild ("Type_Flower").gameObject.SetActive (true);
				}
		}
	
		private void SetClouds ()
		{
				if (StaticSet.IS_LOG_TEMP)
						Debug.Log ("Stage_X / SetClouds");
				// Clouds appear only on stages past the headmost stage; earlier stages return here
				// with no clouds.
				if (stageNum <= GameUtilsForWorldMap.GetHeadmostStage ()) {
						if (StaticSet.IS_LOG_WORKING)
								Debug.Log ("RETURN / stageNum / " + stageNum);
						return;
				}
				// Cloud i uses prefab Img_Cloud_0(i+1) on cloud layer i+1 and starts at a random x
				// in [2, 6) and a random y in [-2.56, 2.56].
				for (int i = 0; i < 3; i++) {
						GameObject ins;
						float randX;
						switch (i) {
						case 0:
								cloudArr [0] = ins = PoolManager.Pools ["PoolManager"].Spawn ("Img_Cloud_01").gameObject;
								randX = Random.Range (2.0f, 6.0f);
								break;
						case 1:
								cloudArr [1] = ins = PoolManager.Pools ["PoolManager"].Spawn ("Img_Cloud_02").gameObject;
								if (Random.Range (0, 2) == 0)
										randX = Random.Range (2.0f, 6.0f);
								else
										randX = Random.Range (2.0f, 6.0f);
								break;
						case 2:
								cloudArr [2] = ins = PoolManager.Pools ["PoolManager"].Spawn ("Img_Cloud_03").gameObject;
								if (Random.Range (0, 2) == 0)
										randX = Random.Range (2.0f, 6.0f);
								else
										randX = Random.Range (2.0f, 6.0f);
								break;
						default:
								cloudArr [0] = ins = PoolManager.Pools ["PoolManager"].Spawn ("Img_Cloud_01").gameObject;
								randX = Random.Range (2.0f, 6.0f);
								break;
						}
						float randPosY = Random.Range (-2.56f, 2.56f);
						ins.transform.parent = cloudLayer [i].transform;
						Vector2 pos = Vector2.zero;
						pos.x = randX;
						pos.y = randPosY;
						ins.transform.localPosition = pos;
						// Starts the endless leftward drift for this cloud.
						MoveCloud (ins.transform);
				}
				// Stages beyond MAX_STAGE also get a coming-soon cloud on CloudLayer_0. The null
				// check keeps a second one from being spawned over an existing one.
				if (stageNum > StaticSet.MAX_STAGE && commingSoonCloud == null) {
						commingSoonCloud = PoolManager.Pools ["PoolManager"].Spawn ("CommingSoon_Cloud").gameObject;
						commingSoonCloud.transform.parent = transform.FindChild ("CloudLayer_0");
						commingSoonCloud.transform.localPosition = new Vector3 (0, -2.75f, 0);
				}
		}
	
		/// <summary>
		/// Tweens the cloud 10 units left, linearly, over a random 30 to 40 seconds. On completion
		/// MoveCloud_Complete shifts it 10 units right and calls this again, so x = 4 runs to -6,
		/// snaps back to 4 and repeats.
		/// </summary>
		private void MoveCloud (Transform _cloud)
		{
				Vector3 pos = _cloud.localPosition;
				pos.x -= 10.0f;
				float duration = Random.Range (30.0f, 40.0f);
				HOTween.To (_cloud.transform, duration, new TweenParms ()
						.Prop ("localPosition", pos)
						.Ease (EaseType.Linear)
						.OnStepComplete (MoveCloud_Complete, _cloud)
				);
		}
	
		private void MoveCloud_Complete (TweenEvent e)
		{
				// The cloud passed to OnStepComplete arrives as the first element of parms.
				Transform _cloud = ((object[])e.parms) [0] as Transform;
				Vector3 pos = _cloud.localPosition;
				pos.x += 10.0f;
				_cloud.localPosition = pos;
				MoveCloud (_cloud);
		}
	
		/// <summary>
		/// Shows the gate only when the JSON has an entry for the fixed stage and stageNum is below
		/// MAX_STAGE. The gate opens only when the saved zone marks the stage unlocked and the
		/// player has passed its last level, and not during the new-stage-clear front-door state.
		/// In every branch the closed image's collider ends up disabled.
		/// </summary>
		private void SetGate ()
		{
				if (StaticSet.IS_LOG_TEMP)
						Debug.Log ("Stage_X / SetGate");
				if (m_fixedStageNum <= GameStartDatas.JSONMapPositionData.stages.Length && stageNum < StaticSet.MAX_STAGE) {
						gate.gameObject.SetActive (true);
						Vector2 pos = Vector2.zero;
						// The positions are JSON strings, and float.Parse throws if one is
						// malformed.
						pos.x = float.Parse (GameStartDatas.JSONMapPositionData.stages [m_fixedStageNum - 1].gate.pos_x);
						pos.y = float.Parse (GameStartDatas.JSONMapPositionData.stages [m_fixedStageNum - 1].gate.pos_y);
						gate.transform.localPosition = pos;
						GameObject img = gate.transform.FindChild ("Friendbox").FindChild ("Img_Board").gameObject;
						// Removes the previous friend picture before another can be added. Destroy
						// takes effect at the end of the frame, so childCount stays the same
						// during the loop.
						if (0 < img.transform.childCount) {
								for (int ind = 0; ind < img.transform.childCount; ind++) {
										Destroy (img.transform.GetChild (ind).gameObject);
								}
						}
						if (StaticSet.IS_LOG_WORLDMAP)
								Debug.Log ("GATE");
						USER_GAME_ZONE sgame = LocalDataManager.Load_USER_GAME_ZONE ();
						// When no zone data is saved, the gate images are left as they were.
						if (sgame != null) {
								if (sgame.USER_GAME_ZONE_Dic.ContainsKey (stageNum.ToString ())) {
										if (sgame.USER_GAME_ZONE_Dic [stageNum.ToString ()].stage_unlock == "1") {
												USER_INFO uInfo = LocalDataManager.Load_USER_INFO ();
												// gid must exceed stageNum * 10, so for stage 3 the
												// gate opens from gid 31 onward.
												if (uInfo.gid > stageNum * 10 && GameStartDatas.currentWorldMapState != WorldMapState.STATE_NEW_STAGE_CLEAR_FRONT_DOOR) {
														if (StaticSet.IS_LOG_WORLDMAP_MINOR)
																Debug.Log ("GATE OPEN / stageNum // " + stageNum);
														gate.transform.FindChild ("Img_Gate_Close").gameObject.SetActive (false);
														gate.transform.FindChild ("Img_Gate_Open").gameObject.SetActive (true);
														gate.transform.FindChild ("Img_Gate_Close").GetComponent <BoxCollider> ().enabled = false;
								
														Texture2D fbPicture = null;
														// A send_uid of "-1" shows the dummy friend picture,
														// "0" shows none, and any other value is used to
														// load that user's picture. When no texture is
														// found, the gate stays open with an empty board.
														if (sgame.USER_GAME_ZONE_Dic [stageNum.ToString ()].send_uid [0] == "-1") {
																fbPicture = LocalDataManager.Load_DUMMY_FRIEND_PICTURE ();
														} else if (sgame.USER_GAME_ZONE_Dic [stageNum.ToString ()].send_uid [0] != "0") {
																fbPicture = LocalDataManager.Load_FB_PICTURE (sgame.USER_GAME_ZONE_Dic [stageNum.ToString ()].send_uid [0]);
														}
														if (fbPicture != null) {
																LocalDataManager.CreateImg (fbPicture, img, 4, 1.3f, Vector3.zero, "Default");
														}
												} else {
														if (StaticSet.IS_LOG_WORLDMAP_MINOR)
																Debug.Log ("GATE NOT SUFFICIENT / stageNum // " + stageNum);
								
														gate.transform.FindChild ("Img_Gate_Close").gameObject.SetActive (true);
														gate.transform.FindChild ("Img_Gate_Open").gameObject.SetActive (false);
														gate.transform.FindChild ("Img_Gate_Close").GetComponent <BoxCollider> ().enabled = false;
												}
										} else {
												if (StaticSet.IS_LOG_WORLDMAP_MINOR)
														Debug.Log ("CLOSE / stageNum // " + stageNum);
												gate.transform.FindChild ("Img_Gate_Close").gameObject.SetActive (true);
												gate.transform.FindChild ("Img_Gate_Open").gameObject.SetActive (false);
												gate.transform.FindChild ("Img_Gate_Close").GetComponent <BoxCollider> ().enabled = false;
										}
								} else {
										gate.transform.FindChild ("Img_Gate_Close").gameObject.SetActive (true);
										gate.transform.FindChild ("Img_Gate_Open").gameObject.SetActive (false);
										gate.transform.FindChild ("Img_Gate_Close").GetComponent <BoxCollider> ().enabled = false;
								}
						}
				} else {
						gate.gameObject.SetActive (false);
				}
		}
	
		/// <summary>
		/// Spawns one pooled Object_X per JSON object entry and parents it to this stage. Its
		/// sprite, sorting order and clickability come from the entry.
		/// </summary>
		private void SetObjects ()
		{
				if (StaticSet.IS_LOG_TEMP)
						Debug.Log ("Stage_X / SetObjects");
				if (m_fixedStageNum <= GameStartDatas.JSONMapPositionData.stages.Length) {
						for (int i = 0; i < (GameStartDatas.JSONMapPositionData.stages [m_fixedStageNum - 1].objects.Length); i++) {
								Object_X obj = PoolManager.Pools ["PoolManager"].Spawn ("Object_X").gameObject.GetComponent<Object_X> ();
								obj.transform.parent = this.gameObject.transform;
								Vector2 pos = Vector2.zero;
								pos.x = float.Parse (GameStartDatas.JSONMapPositionData.stages [m_fixedStageNum - 1].objects [i].pos_x);
								pos.y = float.Parse (GameStartDatas.JSONMapPositionData.stages [m_fixedStageNum - 1].objects [i].pos_y);
								obj.transform.localPosition = pos;
								tk2dSprite spr = obj.transform.FindChild ("Img_Object").gameObject.GetComponent <tk2dSprite> ();
								spr.SetSprite (GameStartDatas.JSONMapPositionData.stages [m_fixedStageNum - 1].objects [i].img);								
								// Sorting order 5 applies unless the entry gives a depth, which
								// int.Parse must be able to read.
								spr.SortingOrder = 5;
								if (GameStartDatas.JSONMapPositionData.stages [m_fixedStageNum - 1].objects [i].depth != null)
										spr.SortingOrder = int.Parse (GameStartDatas.JSONMapPositionData.stages [m_fixedStageNum - 1].objects [i].depth);
								// Objects are clickable unless click is exactly "0"; a missing
								// click field counts as clickable.
								bool clickCheck = true;
								if (GameStartDatas.JSONMapPositionData.stages [m_fixedStageNum - 1].objects [i].click != null && GameStartDatas.JSONMapPositionData.stages [m_fixedStageNum - 1].objects [i].click == "0")
										clickCheck = false;
								if (clickCheck) {
										obj.transform.FindChild ("Img_Object").GetComponent <BoxCollider> ().enabled = true;
								} else {
										obj.transform.FindChild ("Img_Object").GetComponent <BoxCollider> ().enabled = false;
								}
								// The bounds are read after SetSprite, so the collider fits the
								// new image rather than the pooled object's previous one.
								float x = obj.transform.FindChild ("Img_Object").GetComponent<MeshRenderer> ().bounds.size.x;
								float y = obj.transform.FindChild ("Img_Object").GetComponent<MeshRenderer> ().bounds.size.y;
								obj.transform.FindChild ("Img_Object").GetComponent<tk2dUITweenItem> ().onDownScale = new Vector3 (1.1f, 1.1f, 1.1f);
								obj.transform.FindChild ("Img_Object").GetComponent<BoxCollider> ().size = new Vector3 (x, y, 1.0f);
								Vector3 a = obj.transform.FindChild ("Img_Object").GetComponent<tk2dSprite> ().GetUntrimmedBounds ().center;
								Vector3 center = new Vector3 (a.x, a.y, 0.0f);
								// Centering the collider on the sprite's untrimmed bounds lines up
								// the tap area with the image instead of the object's pivot.
								obj.transform.FindChild ("Img_Object").GetComponent<BoxCollider> ().center = center;
								objectList.Add (int.Parse (GameStartDatas.JSONMapPositionData.stages [m_fixedStageNum - 1].objects [i].object_num), obj);
						}
				}
		}
	
		/// <summary>
		/// Configures one level ball per JSON level_balls entry, so levelBalls must hold at least
		/// that many balls. Every image is switched off first because balls are reused across
		/// stages. Then the stars, unlock state and mode icon are switched on from the saved data.
		/// </summary>
		private void SetLevels ()
		{
				if (StaticSet.IS_LOG_TEMP)
						Debug.Log ("Stage_X / SetLevels");
				USER_GAME sgame = LocalDataManager.Load_USER_GAME ();
				if (m_fixedStageNum <= GameStartDatas.JSONMapPositionData.stages.Length) {
						for (int i = 0; i < (GameStartDatas.JSONMapPositionData.stages [m_fixedStageNum - 1].level_balls.Length); i++) {
								levelBalls [i].gameObject.SetActive (true);
								levelBalls [i].transform.localPosition = LoadLevelPos (int.Parse (GameStartDatas.JSONMapPositionData.stages [m_fixedStageNum - 1].level_balls [i].level));
								// For example stage 3 and i = 0 give level 21.
								int levelNum = (stageNum - 1) * 10 + (i + 1);
								levelBalls [i].levelNum = levelNum;
								levelBalls [i].transform.FindChild ("img_levelball_mode_img_01").gameObject.SetActive (false);
								levelBalls [i].transform.FindChild ("img_levelball_mode_img_02").gameObject.SetActive (false);
								levelBalls [i].transform.FindChild ("img_levelball_mode_img_03").gameObject.SetActive (false);
								levelBalls [i].transform.FindChild ("img_levelball_mode_img_04").gameObject.SetActive (false);
								levelBalls [i].transform.FindChild ("img_levelball_mode_img_05").gameObject.SetActive (false);
								levelBalls [i].transform.FindChild ("img_levelball_01").gameObject.SetActive (false);
								levelBalls [i].transform.FindChild ("img_levelball_02").gameObject.SetActive (false);
								levelBalls [i].transform.FindChild ("Text_Level").gameObject.SetActive (true);
								string levelString = levelNum.ToString ();
								levelBalls [i].transform.FindChild ("Text_Level").GetComponent <tk2dTextMesh> ().text = levelString;
								levelBalls [i].transform.FindChild ("img_levelball_star_set_01").gameObject.SetActive (false);
								levelBalls [i].transform.FindChild ("img_levelball_star_set_02").gameObject.SetActive (false);
								levelBalls [i].transform.FindChild ("img_levelball_star_set_03").gameObject.SetActive (false);
								// A saved star_point of "1", "2" or "3" shows the matching star
								// set; any other value shows none.
								if (sgame != null && sgame.USER_GAME_Dic.ContainsKey (levelString)) {
										string bear = sgame.USER_GAME_Dic [levelString].star_point;
										if (bear != null) {
												switch (bear) {
												case "1":
														levelBalls [i].transform.FindChild ("img_levelball_star_set_01").gameObject.SetActive (true);
														break;
												case "2":
														levelBalls [i].transform.FindChild ("img_levelball_star_set_02").gameObject.SetActive (true);
														break;
												case "3":
														levelBalls [i].transform.FindChild ("img_levelball_star_set_03").gameObject.SetActive (true);
														break;
												}
										}
								}
								// Each ball starts locked with its collider off, and the unlock
								// step below turns the collider back on.
								levelBalls [i].transform.FindChild ("img_levelball_un").gameObject.SetActive (true);
								levelBalls [i].GetComponent <BoxCollider> ().enabled = false;
						
								USER_INFO uInfo = LocalDataManager.Load_USER_INFO ();
								SPEC_GAME_MAP_M sgame_map_m = LocalDataManager.Load_SPEC_GAME_MAP_M ();
								LOCAL_INFO linfo = LocalDataManager.Load_LOCAL_INFO ();
								int modeType = 0;
								bool isException = false;
								// The mode comes from the spec map entry keyed by level number. A
								// missing entry falls back to mode 1 and is flagged, and the ball
								// is blanked later.
								if (sgame_map_m.SPEC_GAME_MAP_M_Dic.ContainsKey (((stageNum - 1) * 10) + i + 1)) {
										modeType = int.Parse (sgame_map_m.SPEC_GAME_MAP_M_Dic [(((stageNum - 1) * 10) + i + 1)].controller);
								} else {
										if (StaticSet.IS_LOG_WORLDMAP)
												Debug.Log ("sgame.SPEC_GAME_MAP_M_Dic out of range exception /  modeType = 1");
										modeType = 1;
										isException = true;
								}
								// While on the gate, only levels strictly below gid open;
								// otherwise gid itself opens too. With gid 21, level 21 opens off
								// the gate but not on it. Mode 4 uses img_levelball_02 and every
								// other mode uses img_levelball_01.
								bool isOnGate = GameUtilsForWorldMap.CheckIsOnGate ();
								if (isOnGate) {
										if (levelNum < uInfo.gid) {
												levelBalls [i].GetComponent <BoxCollider> ().enabled = true;
												if (modeType == 4) {
														levelBalls [i].transform.FindChild ("img_levelball_02").gameObject.SetActive (true);
												} else {
														levelBalls [i].transform.FindChild ("img_levelball_01").gameObject.SetActive (true);
												}
										}
								} else {
										if (levelNum <= uInfo.gid) {
												levelBalls [i].GetComponent <BoxCollider> ().enabled = true;
												if (modeType == 4) {
														levelBalls [i].transform.FindChild ("img_levelball_02").gameObject.SetActive (true);
												} else {
														levelBalls [i].transform.FindChild ("img_levelball_01").gameObject.SetActive (true);
												}
										}
								}
								// Mode 3 shows mode image 04 and mode 4 shows mode image 03; modes
								// outside 1 to 5 show no icon.
								switch (modeType) {
								case 1:
										levelBalls [i].transform.FindChild ("img_levelball_mode_img_01").gameObject.SetActive (true);
										break;
								case 2:
										levelBalls [i].transform.FindChild ("img_levelball_mode_img_02").gameObject.SetActive (true);
										break;
								case 3:
										levelBalls [i].transform.FindChild ("img_levelball_mode_img_04").gameObject.SetActive (true);
										break;
								case 4:
										levelBalls [i].transform.FindChild ("img_levelball_mode_img_03").gameObject.SetActive (true);
										break;
								case 5:
										levelBalls [i].transform.FindChild ("img_levelball_mode_img_05").gameObject.SetActive (true);
										break;
								}
								// Undoes everything set above, so a level without a spec entry
								// shows no images, text or stars and cannot be tapped, although
								// the ball stays active.
								if (isException) {
										levelBalls [i].transform.FindChild ("img_levelball_mode_img_01").gameObject.SetActive (false);
										levelBalls [i].transform.FindChild ("img_levelball_mode_img_02").gameObject.SetActive (false);
										levelBalls [i].transform.FindChild ("img_levelball_mode_img_03").gameObject.SetActive (false);
										levelBalls [i].transform.FindChild ("img_levelball_mode_img_04").gameObject.SetActive (false);
										levelBalls [i].transform.FindChild ("img_levelball_mode_img_05").gameObject.SetActive (false);
										levelBalls [i].transform.FindChild ("img_levelball_01").gameObject.SetActive (false);
										levelBalls [i].transform.FindChild ("img_levelball_02").gameObject.SetActive (false);
										levelBalls [i].transform.FindChild ("img_levelball_un").gameObject.SetActive (false);
										levelBalls [i].transform.FindChild ("img_levelball_star_set_01").gameObject.SetActive (false);
										levelBalls [i].transform.FindChild ("img_levelball_star_set_02").gameObject.SetActive (false);
										levelBalls [i].transform.FindChild ("img_levelball_star_set_03").gameObject.SetActive (false);
										levelBalls [i].transform.FindChild ("Text_Level").GetComponent <tk2dTextMesh> ().text = string.Empty;
										levelBalls [i].GetComponent <BoxCollider> ().enabled = false;
								}
						}
				}
		}
	
		/// <summary>
		/// Returns false when the local info, user info or zone data is missing. When gid ends in
		/// 1, as with 21, the player counts as on the gate unless the zone record for headmostStage
		/// has stage_unlock "1"; a missing record also counts as on the gate. Any other gid gives
		/// false. The result is also stored on the loaded LOCAL_INFO.
		/// </summary>
		private bool CheckIsOnGate (int headmostStage)
		{
				Debug.Log ("CheckIsOnGate / headmostStage // " + headmostStage);
				LOCAL_INFO linfo = LocalDataManager.Load_LOCAL_INFO ();
				USER_INFO uInfo = LocalDataManager.Load_USER_INFO ();
				if (linfo == null)
						return false;
				if (uInfo == null)
						return false;
				if (uInfo.gid % 10 == 1) {
						USER_GAME_ZONE sgame = LocalDataManager.Load_USER_GAME_ZONE ();
						if (sgame == null)
								return false;
						if (sgame.USER_GAME_ZONE_Dic.ContainsKey (headmostStage.ToString ())) {
								if (sgame.USER_GAME_ZONE_Dic [headmostStage.ToString ()].stage_unlock == "1") {
										linfo.isOnGate = false;
										Debug.Log ("StageX / CheckIsOnGate / flag 1 // linfo.isOnGate = false");
								} else {
										Debug.Log ("CheckIsOnGate / flag 2 // linfo.isOnGate = true");
										linfo.isOnGate = true;
								}
						} else {
								Debug.Log ("CheckIsOnGate / flag 3 // linfo.isOnGate = true");
								linfo.isOnGate = true;
						}
				} else {
						linfo.isOnGate = false;
						Debug.Log ("CheckIsOnGate / flag 4 // linfo.isOnGate = false");
				}
				return linfo.isOnGate;
		}
	
		/// <summary>
		/// Linear search of the fixed stage's level balls for the entry whose level string equals
		/// levelNum's text; returns (0, 0) if none matches.
		/// </summary>
		private Vector2 LoadLevelPos (int levelNum)
		{
				Vector2 pos = Vector2.zero;
				for (int i = 0; i < (GameStartDatas.JSONMapPositionData.stages [m_fixedStageNum - 1].level_balls.Length); i++) {
						// The comparison is on strings, so a JSON level written as "07" would not
						// match 7.
						if (GameStartDatas.JSONMapPositionData.stages [m_fixedStageNum - 1].level_balls [i].level.Equals (levelNum.ToString ())) {
								pos.x = float.Parse (GameStartDatas.JSONMapPositionData.stages [m_fixedStageNum - 1].level_balls [i].pos_x);
								pos.y = float.Parse (GameStartDatas.JSONMapPositionData.stages [m_fixedStageNum - 1].level_balls [i].pos_y);
								break;
						}
				}
				return pos;
		}
	
		/// <summary>
		/// Loads the fixed stage's background from Resources and draws it behind everything else
		/// with sorting order -2.
		/// </summary>
		private void SetBackgroundImg ()
		{
				if (StaticSet.IS_LOG_TEMP)
						Debug.Log ("Stage_X / SetBackgroundImg");
				int tempStage = GameUtilsForWorldMap.ChangeStageCosiderAutoUpgrade_WorldMap (stageNum);
				string tempTail = tempStage.ToString ();
				// Left-pads with zeros to three digits, so stage 7 loads BG2_stage_007; numbers
				// with three or more digits are used unchanged.
				int lengthLint = 3 - tempTail.Length;
				for (int i = 0; i < lengthLint; i++) {
						tempTail = "0" + tempTail;
				}
				string loadImgPath = "WorldMap/WorldMap_BackGround/BG2_stage_" + tempTail;
				// The sprite takes a 512 by 512 rect from the texture's origin with a centered
				// pivot, so the texture must be at least that size.
				Sprite slicedSprite = Sprite.Create ((Resources.Load (loadImgPath) as Texture2D), new Rect (0, 0, 512, 512), new Vector2 (0.5f, 0.5f));
				imgMap_SpriteRenderer.sprite = slicedSprite;
				imgMap_SpriteRenderer.sortingOrder = -2;
		}
}
