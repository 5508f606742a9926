/*
 * Moves world-map start state between saved data and the static GameStartDatas fields. Force_Start
 * loads map positions from a resource JSON, then SetGameStartData copies the saved free-key time
 * and unlock flag of the player's headmost stage into statics; SaveGameStartData writes them back
 * to the same stage entry and saves user, zone and cached local data. Both find the stage the same
 * way, ten levels of gid per stage.
 */
using UnityEngine;
using DorteRia.LocalData;

public class GameStartDataSetter : MonoBehaviour {

    public void Force_Start()
    {
        SetMapPositionData();
        SetGameStartData();
    }

	/// <summary>
	/// Raises max_heart to at least 5 and saves it before the heart timers read it.
	/// </summary>
	public void SetGameStartData()
	{
		if ( StaticSet.IS_LOG_GAMESTART ) Debug.Log("SetGameStartData");

        USER_INFO uinfo = LocalDataManager.Load_USER_INFO();

        if ( uinfo != null )
        {
            if (uinfo.max_heart < 5)
            {
                uinfo.max_heart = 5;
            }

            LocalDataManager.Save_USER_INFO(uinfo);
        }

        // Ten levels per stage: gid 1 to 10 gives stage 1 and gid 11 gives stage 2; without user
        // info stage 0 is looked up.
        int stage = uinfo != null ? (uinfo.gid - 1) / 10 + 1 : 0;

        if (StaticSet.IS_LOG_GAMESTART) Debug.Log("@ headmostStage" + stage);

        USER_GAME_ZONE userGameZone = LocalDataManager.Load_USER_GAME_ZONE();
        // Defaults used when no zone entry exists: a key wait of 1 second, so the coroutine's
        // first WorldMap tick reloads it, and stage_unlock "0", the value the coroutine's gate
        // check acts on.
        int freekeyTime = 1;
        string isOnGate = "0";
        if ( userGameZone != null )
        {
            if( userGameZone.USER_GAME_ZONE_Dic.ContainsKey( stage.ToString() ) == true )
            {
                if( userGameZone.USER_GAME_ZONE_Dic[ stage.ToString() ].freekey_time == null )
                {
                    if ( StaticSet.IS_LOG_GAMESTART ) Debug.Log("userGameZone.USER_GAME_ZONE_Dic[headmostStage.ToString() ].freekey_time == null");
                }
                else
                {
                    // freekey_time must be numeric, as int.Parse throws otherwise; stage_unlock is
                    // copied as stored, even when null.
                    freekeyTime = int.Parse(userGameZone.USER_GAME_ZONE_Dic[stage.ToString()].freekey_time);
                }

                isOnGate = userGameZone.USER_GAME_ZONE_Dic[stage.ToString()].stage_unlock;
            }
            else
            {
                if ( StaticSet.IS_LOG_GAMESTART ) Debug.Log("SetTimeData / userGameZone.USER_GAME_ZONE_Dic.ContainsKey(headmostStage.ToString() ) == false");
            }
        }
        else
        {
            if ( StaticSet.IS_LOG_GAMESTART ) Debug.Log("SetTimeData / userGameZone != null");
        }

        if ( StaticSet.IS_LOG_GAMESTART ) Debug.Log("SetTimeData / freekeyTime // " + freekeyTime);

        LOCAL_INFO local = LocalDataManager.Load_LOCAL_INFO();

        GameStartDatas.key_process_time = freekeyTime;						// From Local..
        GameStartDatas.stage_unlock = isOnGate;

        // The failure streak restarts from zero on each start.
        GameStartDatas.continuingFailedCount = 0;
	}

	/// <summary>
	/// Does nothing until Force_Start has set isStartingCompleted, so statics not yet loaded are
	/// not written over saved data; it also returns when user or zone data is missing.
	/// </summary>
	public void SaveGameStartData()
	{
        if( GameStartDatas.isStartingCompleted == false )
        {
            return;
        }

		if ( StaticSet.IS_LOG_GAMESTART ) Debug.Log("SaveGameStartData");

        USER_INFO uinfo = LocalDataManager.Load_USER_INFO();

        if (uinfo == null)
        {
            if (StaticSet.IS_LOG_DATA_FOCUS)
            {
                Debug.Log("uinfo is null");
            }

            return;
        }

        // Must match the stage formula in SetGameStartData so values return to the entry they were
        // read from.
        int headmostStage = ( uinfo.gid - 1) / 10 + 1;

        USER_GAME_ZONE userGameZone = LocalDataManager.Load_USER_GAME_ZONE();

        if (userGameZone == null)
        {
            if (StaticSet.IS_LOG_DATA_FOCUS)
            {
                Debug.Log("userGameZone is null");
            }

            return;
        }

        if( userGameZone != null )
        {
			if ( StaticSet.IS_LOG_GAMESTART ) Debug.Log("SaveGameStartData / userGameZone != null");

            if( userGameZone.USER_GAME_ZONE_Dic.ContainsKey( headmostStage.ToString() ) == true )
            {
                userGameZone.USER_GAME_ZONE_Dic[ headmostStage.ToString() ].freekey_time = GameStartDatas.key_process_time.ToString();
                userGameZone.USER_GAME_ZONE_Dic[ headmostStage.ToString() ].stage_unlock = GameStartDatas.stage_unlock;
            }
            else
            {
				if ( StaticSet.IS_LOG_GAMESTART ) Debug.Log("SaveGameStartData / userGameZone.USER_GAME_ZONE_Dic.ContainsKey(headmostStage.ToString() ) == false");
            }
        }
        else
        {
			if ( StaticSet.IS_LOG_GAMESTART ) Debug.Log("SaveGameStartData / userGameZone != null");
        }

        // A stage with no entry still triggers all three saves, with the zone unchanged.
        LocalDataManager.Save_USER_GAME_ZONE(userGameZone);
        LocalDataManager.Save_CacheData_LOCAL_INFO();
        LocalDataManager.Save_USER_INFO(uinfo);
    }

    void SetMapPositionData()
    {
        // The asset must exist under Resources at MapData/map_position_info, since its text is
        // read straight away.
        TextAsset textAsset = Resources.Load("MapData/map_position_info") as TextAsset;
        JsonFx.Json.JsonReader jsonReader = new JsonFx.Json.JsonReader( textAsset.text );
        GameStartDatas.JSONMapPositionData = jsonReader.Deserialize<JSON_MAPPOSITION_ROOT>();
    }

    /// <summary>
    /// Debug dump of the first level ball, first object and gate of each stage; it needs
    /// SetMapPositionData first and at least one ball and object in every stage.
    /// </summary>
    void PrintMapPositionData()
    {
        string posData = string.Empty;

        for ( int i = 0; i < GameStartDatas.JSONMapPositionData.stages.Length; ++i )
        {
            posData += GameStartDatas.JSONMapPositionData.stages[i].level_balls[0].level + ", ";
            posData += GameStartDatas.JSONMapPositionData.stages[i].level_balls[0].pos_x + ", ";
            posData += GameStartDatas.JSONMapPositionData.stages[i].level_balls[0].pos_y + ", \n";
        }
        // ^basis
        for ( int i = 0; i < GameStartDatas.JSONMapPositionData.stages.Length; ++i )
        {
            posData += GameStartDatas.JSONMapPositionData.stages[i].objects[0].object_num + ", ";
            posData += GameStartDatas.JSONMapPositionData.stages[i].objects[0].pos_x + ", ";
            posData += GameStartDatas.JSONMapPositionData.stages[i].objects[0].pos_y + ", ";
            posData += GameStartDatas.JSONMapPositionData.stages[i].objects[0].img + ", \n";
        }
        // ^balloon
        for ( int i = 0; i < GameStartDatas.JSONMapPositionData.stages.Length; ++i )
        {
            posData += GameStartDatas.JSONMapPositionData.stages[i].gate.pos_x + ", ";
            posData += GameStartDatas.JSONMapPositionData.stages[i].gate.pos_y + ", \n";
        }

        if( StaticSet.IS_LOG_GAMESTART ) Debug.Log("map position data / " + posData );
    }
}
