// Stand-in for the AudioController asset (ClockStone Audio Toolkit): keeps which named clips
// play; no sound is made.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    static readonly List<string> playing = new List<string>();
    /// <summary>Every clip played, in order.</summary>
    public static readonly List<string> History = new List<string>();
    public static IReadOnlyList<string> Playing => playing;
    public static bool IsPlaying(string audioID) => playing.Contains(audioID);
    public static AudioObject Play(string audioID) { playing.Remove(audioID); playing.Add(audioID); History.Add(audioID); return new AudioObject(audioID); }
    public static AudioObject PlayMusic(string audioID) => Play(audioID);
    public static bool Stop(string audioID) => playing.Remove(audioID);
    public static void StopAll() => playing.Clear();
    public static void StopMusic() => playing.RemoveAll(IsMusic);
    /// <summary>
    /// Does nothing in this stub, while the toolkit pauses all playing audio; Playing keeps its
    /// clips.
    /// </summary>
    public static void PauseAll() { }
    public static void UnpauseAll() { }
    static bool IsMusic(string id) => id.Contains("BGM");
}

public class AudioObject
{
    public string audioID { get; }
    public AudioObject(string id) { audioID = id; }
}
