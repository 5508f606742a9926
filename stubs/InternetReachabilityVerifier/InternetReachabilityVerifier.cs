// Stand-in for the Internet Reachability Verifier asset: the status is NetVerified only while
// the game server answers; it asks the server's root URL when told to check.
using System;
using System.Net.Http;
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
    public enum Status { Offline, PendingVerification, Error, Mismatch, NetVerified }
    public delegate void StatusChangedDelegate(Status newStatus);
    public event StatusChangedDelegate statusChangedDelegate;

    /// <summary>The URL asked; the host points it at the game server.</summary>
    public static string CheckUrl { get; set; } = "http://127.0.0.1:8080/";
    static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };

    public Status status { get; private set; } = Status.PendingVerification;
    public static InternetReachabilityVerifier Instance { get; private set; }

    /// <summary>Seconds of game time between checks.</summary>
    public float checkInterval = 5f;
    float nextCheck;

    void Awake() { Instance = this; }
    void Start() { Check(); }
    void Update() { if (Time.time >= nextCheck) Check(); }

    /// <summary>Asks the server now and reports the status it finds.</summary>
    public Status Check()
    {
        nextCheck = Time.time + checkInterval;
        Status s;
        try { s = http.Send(new HttpRequestMessage(HttpMethod.Get, CheckUrl)).IsSuccessStatusCode ? Status.NetVerified : Status.Error; }
        catch (Exception) { s = Status.Offline; }
        if (s != status) { status = s; statusChangedDelegate?.Invoke(s); }
        return s;
    }
    public void forceReverification() => Check();
}
