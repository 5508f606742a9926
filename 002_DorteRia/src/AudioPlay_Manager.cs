/*
 * Two public static switches hold the sound options. They are copied from StaticSet when the class
 * is first used and again by Force_Start. Three private helpers apply the switches, and every
 * public method is a one-line call to one helper with a fixed clip name. The switches are read
 * only when a sound starts. So turning music off through the field alone leaves a playing track
 * running until Force_Start or a _Stop call. Turning it back on restarts nothing until the next
 * _Play call.
 */
using UnityEngine;

/// <summary>Plays the game's sounds through AudioController, one method a sound. Each clip is named
/// "bg2_" and the method's name without _Play or _Stop (the in-game and fever music as GamePlay_ComboManager
/// names them). Music plays only while isMusic is on, effects only while isEffect is on; a stop always stops.</summary>
public class AudioPlay_Manager : MonoBehaviour
{
    /// <summary>
    /// Any code may flip this field. The new value takes effect on the next effect call, and
    /// effects already playing go on.
    /// </summary>
    public static bool isEffect = StaticSet.IS_EFFECT_SOUND;
    /// <summary>
    /// Read only by PlayMusic; setting it to true does not resume music that Force_Start stopped.
    /// </summary>
    public static bool isMusic = StaticSet.IS_MUSIC_SOUND;

    /// <summary>Takes the sound options again and stops the music when it was turned off.</summary>
    public static void Force_Start()
    {
        // Both options are read again on each call, so this can be called once more after
        // StaticSet changes.
        isEffect = StaticSet.IS_EFFECT_SOUND;
        isMusic = StaticSet.IS_MUSIC_SOUND;
        // Only the off case acts. With music on, this plays nothing, so the wanted track still has
        // to be started with a _Play method afterwards.
        if (!isMusic)
            AudioController.StopMusic();
    }

    /// <summary>
    /// Gates every track played as music, including the fever tracks whose names end in Eff_BGM;
    /// those follow isMusic, not isEffect.
    /// </summary>
    static void PlayMusic(string clip)
    {
        if (isMusic)
            AudioController.PlayMusic(clip);
    }

    /// <summary>
    /// With isEffect off the call is dropped, not queued, so the sound is lost rather than played
    /// late.
    /// </summary>
    static void PlayEffect(string clip)
    {
        if (isEffect)
            AudioController.Play(clip);
    }

    /// <summary>
    /// Not gated by either switch, so any _Stop method may be called whatever the options are.
    /// </summary>
    static void Stop(string clip)
    {
        AudioController.Stop(clip);
    }
    /// <summary>
    /// Most creatures have an Appear sound and a DisAppear or Die sound, each a plain one-shot
    /// effect.
    /// </summary>
    public static void Ant_Appear() { PlayEffect("bg2_Ant_Appear"); }
    public static void Ant_DisAppear() { PlayEffect("bg2_Ant_DisAppear"); }
    public static void Brokenstone_Destroy() { PlayEffect("bg2_Brokenstone_Destroy"); }
    /// <summary>
    /// Button handlers such as Btn_Connect.OnClick call this before they act, so the click sound
    /// obeys the effects option.
    /// </summary>
    public static void Btn_Click() { PlayEffect("bg2_Btn_Click"); }
    /// <summary>
    /// The BuggleFriends group has three throw sounds and three others, all plain effects with no
    /// stop.
    /// </summary>
    public static void BuggleFriends_Kathy_Throw() { PlayEffect("bg2_BuggleFriends_Kathy_Throw"); }
    public static void BuggleFriends_OscarBomb() { PlayEffect("bg2_BuggleFriends_OscarBomb"); }
    public static void BuggleFriends_Oscar_Throw() { PlayEffect("bg2_BuggleFriends_Oscar_Throw"); }
    public static void BuggleFriends_PlusBall() { PlayEffect("bg2_BuggleFriends_PlusBall"); }
    public static void BuggleFriends_SophiaFeather() { PlayEffect("bg2_BuggleFriends_SophiaFeather"); }
    public static void BuggleFriends_Sophia_Throw() { PlayEffect("bg2_BuggleFriends_Sophia_Throw"); }
    public static void Butterfly_Appear() { PlayEffect("bg2_Butterfly_Appear"); }
    public static void Butterfly_DisAppear() { PlayEffect("bg2_Butterfly_DisAppear"); }
    public static void Cicada_Appear() { PlayEffect("bg2_Cicada_Appear"); }
    public static void Cicada_DisAppear() { PlayEffect("bg2_Cicada_DisAppear"); }
    public static void Crystal_Change() { PlayEffect("bg2_Crystal_Change"); }
    public static void Crystal_Destroy() { PlayEffect("bg2_Crystal_Destroy"); }
    public static void Dragonfly_Appear() { PlayEffect("bg2_Dragonfly_Appear"); }
    /// <summary>
    /// DungBeetle has four sounds: appear, die, disappear and DungStart.
    /// </summary>
    public static void DungBeetle_Appear() { PlayEffect("bg2_DungBeetle_Appear"); }
    public static void DungBeetle_Die() { PlayEffect("bg2_DungBeetle_Die"); }
    public static void DungBeetle_DisAppear() { PlayEffect("bg2_DungBeetle_DisAppear"); }
    public static void DungBeetle_DungStart() { PlayEffect("bg2_DungBeetle_DungStart"); }
    public static void FireFly_Appear() { PlayEffect("bg2_FireFly_Appear"); }
    public static void FireFly_ChangeColor() { PlayEffect("bg2_FireFly_ChangeColor"); }
    public static void FireFly_Die() { PlayEffect("bg2_FireFly_Die"); }
    public static void Flybug_Appear() { PlayEffect("bg2_Flybug_Appear"); }
    public static void Flybug_DisAppear() { PlayEffect("bg2_Flybug_DisAppear"); }
    public static void Ice_Appear() { PlayEffect("bg2_Ice_Appear"); }
    /// <summary>
    /// Play and Stop share one clip name here. Keep the two strings equal when renaming, or the
    /// stop will no longer name the track that was started.
    /// </summary>
    public static void InGame_BGM_Play() { PlayMusic("bg2_InGame_BGM"); }
    public static void InGame_BGM_Stop() { Stop("bg2_InGame_BGM"); }
    /// <summary>
    /// A second in-game track with its own Play and Stop pair, gated by isMusic like the main one.
    /// </summary>
    public static void InGame_BuyItemRequest_BGM_Play() { PlayMusic("bg2_InGame_BuyItemRequest_BGM"); }
    public static void InGame_BuyItemRequest_BGM_Stop() { Stop("bg2_InGame_BuyItemRequest_BGM"); }
    /// <summary>
    /// An effect that has a Stop: it starts only with effects on but is stopped regardless of the
    /// option.
    /// </summary>
    public static void InGame_Clear_Play() { PlayEffect("bg2_InGame_Clear"); }
    public static void InGame_Clear_Stop() { Stop("bg2_InGame_Clear"); }
    /// <summary>
    /// Combo sounds exist only for the counts named here (3, 5, 6, 7, 9, 10, 12, 15, 18 and 20); no
    /// method plays any other count.
    /// </summary>
    public static void InGame_Combo_10() { PlayEffect("bg2_InGame_Combo_10"); }
    public static void InGame_Combo_12() { PlayEffect("bg2_InGame_Combo_12"); }
    public static void InGame_Combo_15() { PlayEffect("bg2_InGame_Combo_15"); }
    public static void InGame_Combo_18() { PlayEffect("bg2_InGame_Combo_18"); }
    public static void InGame_Combo_20() { PlayEffect("bg2_InGame_Combo_20"); }
    public static void InGame_Combo_3() { PlayEffect("bg2_InGame_Combo_3"); }
    public static void InGame_Combo_5() { PlayEffect("bg2_InGame_Combo_5"); }
    public static void InGame_Combo_6() { PlayEffect("bg2_InGame_Combo_6"); }
    public static void InGame_Combo_7() { PlayEffect("bg2_InGame_Combo_7"); }
    public static void InGame_Combo_9() { PlayEffect("bg2_InGame_Combo_9"); }
    /// <summary>
    /// The fever clips are bg2_BGM_Fever_1 and bg2_BGM_Fever_2, not bg2_ plus the method name, so
    /// search for these strings when changing the clips.
    /// </summary>
    public static void InGame_Fever1_BGM_Play() { PlayMusic("bg2_BGM_Fever_1"); }
    public static void InGame_Fever1_BGM_Stop() { Stop("bg2_BGM_Fever_1"); }
    /// <summary>
    /// Each fever level also has an Eff_BGM track with its own Play and Stop, so stopping all fever
    /// sound takes both Stops.
    /// </summary>
    public static void InGame_Fever1_Eff_BGM_Play() { PlayMusic("bg2_InGame_Fever1_Eff_BGM"); }
    public static void InGame_Fever1_Eff_BGM_Stop() { Stop("bg2_InGame_Fever1_Eff_BGM"); }
    public static void InGame_Fever2_BGM_Play() { PlayMusic("bg2_BGM_Fever_2"); }
    public static void InGame_Fever2_BGM_Stop() { Stop("bg2_BGM_Fever_2"); }
    public static void InGame_Fever2_Eff_BGM_Play() { PlayMusic("bg2_InGame_Fever2_Eff_BGM"); }
    public static void InGame_Fever2_Eff_BGM_Stop() { Stop("bg2_InGame_Fever2_Eff_BGM"); }
    /// <summary>
    /// Four acorn sounds numbered 1 to 4, each a separate method.
    /// </summary>
    public static void InGame_Play_Acorn_1() { PlayEffect("bg2_InGame_Play_Acorn_1"); }
    public static void InGame_Play_Acorn_2() { PlayEffect("bg2_InGame_Play_Acorn_2"); }
    public static void InGame_Play_Acorn_3() { PlayEffect("bg2_InGame_Play_Acorn_3"); }
    public static void InGame_Play_Acorn_4() { PlayEffect("bg2_InGame_Play_Acorn_4"); }
    public static void InGame_Play_Beetle_Appear() { PlayEffect("bg2_InGame_Play_Beetle_Appear"); }
    public static void InGame_Play_Beetle_Disappear() { PlayEffect("bg2_InGame_Play_Beetle_Disappear"); }
    public static void InGame_Play_Beetle_Hit() { PlayEffect("bg2_InGame_Play_Beetle_Hit"); }
    public static void InGame_Play_BonusBubble_Time() { PlayEffect("bg2_InGame_Play_BonusBubble_Time"); }
    /// <summary>
    /// The bubble group covers adhere, change, collision, combo, destroy and shoot, all plain
    /// effects.
    /// </summary>
    public static void InGame_Play_Bubble_Adhere() { PlayEffect("bg2_InGame_Play_Bubble_Adhere"); }
    public static void InGame_Play_Bubble_Change() { PlayEffect("bg2_InGame_Play_Bubble_Change"); }
    public static void InGame_Play_Bubble_Collision() { PlayEffect("bg2_InGame_Play_Bubble_Collision"); }
    public static void InGame_Play_Bubble_Combo_1() { PlayEffect("bg2_InGame_Play_Bubble_Combo_1"); }
    public static void InGame_Play_Bubble_Destroy() { PlayEffect("bg2_InGame_Play_Bubble_Destroy"); }
    public static void InGame_Play_Bubble_Shoot() { PlayEffect("bg2_InGame_Play_Bubble_Shoot"); }
    public static void InGame_Play_Clear_Finale() { PlayEffect("bg2_InGame_Play_Clear_Finale"); }
    public static void InGame_Play_Fly_Appear() { PlayEffect("bg2_InGame_Play_Fly_Appear"); }
    public static void InGame_Play_Fly_Hit() { PlayEffect("bg2_InGame_Play_Fly_Hit"); }
    public static void InGame_Play_GameFailPopupClose() { PlayEffect("bg2_InGame_Play_GameFailPopupClose"); }
    public static void InGame_Play_GameModePopup() { PlayEffect("bg2_InGame_Play_GameModePopup"); }
    public static void InGame_Play_Get_Bee() { PlayEffect("bg2_InGame_Play_Get_Bee"); }
    public static void InGame_Play_Get_Star() { PlayEffect("bg2_InGame_Play_Get_Star"); }
    public static void InGame_Play_Get_Star_Get() { PlayEffect("bg2_InGame_Play_Get_Star_Get"); }
    public static void InGame_Play_IntoPot() { PlayEffect("bg2_InGame_Play_IntoPot"); }
    /// <summary>
    /// The fireball has a separate shoot sound, and the rainbow a separate bomb sound, each its own
    /// clip.
    /// </summary>
    public static void InGame_Play_Item_Fireball() { PlayEffect("bg2_InGame_Play_Item_Fireball"); }
    public static void InGame_Play_Item_Fireball_Shoot() { PlayEffect("bg2_InGame_Play_Item_Fireball_Shoot"); }
    public static void InGame_Play_Item_Hammer() { PlayEffect("bg2_InGame_Play_Item_Hammer"); }
    public static void InGame_Play_Item_LongGuide() { PlayEffect("bg2_InGame_Play_Item_LongGuide"); }
    public static void InGame_Play_Item_Rainbow() { PlayEffect("bg2_InGame_Play_Item_Rainbow"); }
    public static void InGame_Play_Item_Rainbow_Bomb() { PlayEffect("bg2_InGame_Play_Item_Rainbow_Bomb"); }
    public static void InGame_Play_Item_Swatter() { PlayEffect("bg2_InGame_Play_Item_Swatter"); }
    public static void InGame_Play_Make_acorn() { PlayEffect("bg2_InGame_Play_Make_acorn"); }
    public static void InGame_Play_Pot_Close() { PlayEffect("bg2_InGame_Play_Pot_Close"); }
    public static void InGame_Play_Pot_Open() { PlayEffect("bg2_InGame_Play_Pot_Open"); }
    public static void InGame_Play_Queen_Swing() { PlayEffect("bg2_InGame_Play_Queen_Swing"); }
    public static void InGame_Play_Queen_Translate() { PlayEffect("bg2_InGame_Play_Queen_Translate"); }
    public static void InGame_Play_Target_Get() { PlayEffect("bg2_InGame_Play_Target_Get"); }
    /// <summary>
    /// An effect, so it stays silent while effects are off.
    /// </summary>
    public static void InGame_Remain5bubble() { PlayEffect("bg2_InGame_Remain5bubble"); }
    /// <summary>
    /// The method ends in _Play, but the clip name drops that suffix and there is no matching stop
    /// method.
    /// </summary>
    public static void InGame_RetrySpin_Play() { PlayEffect("bg2_InGame_RetrySpin"); }
    public static void InsectBug_Appear() { PlayEffect("bg2_InsectBug_Appear"); }
    public static void InsectBug_Die() { PlayEffect("bg2_InsectBug_Die"); }
    public static void InsectBug_Disappear() { PlayEffect("bg2_InsectBug_Disappear"); }
    public static void InsectBug_Move() { PlayEffect("bg2_InsectBug_Move"); }
    public static void Ladybug_Appear() { PlayEffect("bg2_Ladybug_Appear"); }
    public static void Ladybug_DisAppear() { PlayEffect("bg2_Ladybug_DisAppear"); }
    public static void Larva_Appear() { PlayEffect("bg2_Larva_Appear"); }
    public static void Larva_DisAppear() { PlayEffect("bg2_Larva_DisAppear"); }
    /// <summary>
    /// LastFire has two clips, a Before and an After, played by separate calls.
    /// </summary>
    public static void LastFire_After() { PlayEffect("bg2_LastFire_After"); }
    public static void LastFire_Before() { PlayEffect("bg2_LastFire_Before"); }
    /// <summary>
    /// Lobby music, a Play and Stop pair sharing one clip name, like the in-game track.
    /// </summary>
    public static void Lobby_BGM_Play() { PlayMusic("bg2_Lobby_BGM"); }
    public static void Lobby_BGM_Stop() { Stop("bg2_Lobby_BGM"); }
    public static void Lobby_FriendsCathySpawn() { PlayEffect("bg2_Lobby_FriendsCathySpawn"); }
    public static void Lobby_FriendsOscarSpawn() { PlayEffect("bg2_Lobby_FriendsOscarSpawn"); }
    public static void Lobby_FriendsSophiaSpawn() { PlayEffect("bg2_Lobby_FriendsSophiaSpawn"); }
    public static void Lobby_PaySuccess() { PlayEffect("bg2_Lobby_PaySuccess"); }
    public static void Lobby_Play_ClosePopup() { PlayEffect("bg2_Lobby_Play_ClosePopup"); }
    public static void Lobby_Play_GamePlay_Click() { PlayEffect("bg2_Lobby_Play_GamePlay_Click"); }
    public static void Lobby_Play_ShowPopup() { PlayEffect("bg2_Lobby_Play_ShowPopup"); }
    public static void Lobby_Token_Exchange() { PlayEffect("bg2_Lobby_Token_Exchange"); }
    public static void Mite_Appear() { PlayEffect("bg2_Mite_Appear"); }
    /// <summary>
    /// Besides its appear and die sounds, Mite has Count and MiteBlack sounds.
    /// </summary>
    public static void Mite_Count() { PlayEffect("bg2_Mite_Count"); }
    public static void Mite_Die() { PlayEffect("bg2_Mite_Die"); }
    public static void Mite_MiteBlack() { PlayEffect("bg2_Mite_MiteBlack"); }
    public static void Mosquito_Appear() { PlayEffect("bg2_Mosquito_Appear"); }
    public static void Mosquito_Die() { PlayEffect("bg2_Mosquito_Die"); }
    public static void Mosquito_End() { PlayEffect("bg2_Mosquito_End"); }
    public static void Mosquito_Idle() { PlayEffect("bg2_Mosquito_Idle"); }
    /// <summary>
    /// A plain effect.
    /// </summary>
    public static void Plus_5Move() { PlayEffect("bg2_Plus_5Move"); }
    public static void Scorpion_Appear() { PlayEffect("bg2_Scorpion_Appear"); }
    public static void Scorpion_DisAppear() { PlayEffect("bg2_Scorpion_DisAppear"); }
    public static void Scorpion_Hit() { PlayEffect("bg2_Scorpion_Hit"); }
    public static void Smoke_Destroy() { PlayEffect("bg2_Smoke_Destroy"); }
    public static void Spider_Appear() { PlayEffect("bg2_Spider_Appear"); }
    public static void Spider_DisAppear() { PlayEffect("bg2_Spider_DisAppear"); }
    public static void Spike_Destroy() { PlayEffect("bg2_Spike_Destroy"); }
    public static void Stinkbug_Appear() { PlayEffect("bg2_Stinkbug_Appear"); }
    public static void Stinkbug_Attack() { PlayEffect("bg2_Stinkbug_Attack"); }
    public static void Stinkbug_Disappear() { PlayEffect("bg2_Stinkbug_Disappear"); }
    /// <summary>
    /// Title music has a Play method but no Stop here; within this class, the only call that can
    /// end it is AudioController.StopMusic in Force_Start.
    /// </summary>
    public static void Title_BGM_Play() { PlayMusic("bg2_Title_BGM"); }
    public static void Tornado_Destroy() { PlayEffect("bg2_Tornado_Destroy"); }
    /// <summary>
    /// The destroy sounds (broken stone, smoke, spike, tornado, wooden and the crystal's) are all
    /// plain effects with no stop.
    /// </summary>
    public static void Wooden_Destroy() { PlayEffect("bg2_Wooden_Destroy"); }
}
