// Stand-in for the device's clock while the network is busy: frames run as fast as the host
// drives them, but while an HTTP request is in flight (and a moment after it ends) a frame lasts
// as long in real time as in game time, so a reply arrives in the frames that follow its request,
// as it would on a device.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
    public static class NetworkClock
    {
        static int inFlight;
        static long lastActivity;
        static readonly Stopwatch clock = Stopwatch.StartNew();
        /// <summary>Real time that frames keep pace after the last request ended.</summary>
        public static TimeSpan Grace { get; set; } = TimeSpan.FromMilliseconds(150);
        static bool started;

        class Watch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(this, (name, a, b) => true);
            }
            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref inFlight);
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref inFlight);
                Interlocked.Exchange(ref lastActivity, clock.ElapsedTicks);
            }
            public void OnCompleted() { }
            public void OnError(Exception error) { }
        }

        internal static void Start()
        {
            if (started) return;
            started = true;
            DiagnosticListener.AllListeners.Subscribe(new Watch());
        }

        public static bool Busy =>
            Volatile.Read(ref inFlight) > 0 || clock.ElapsedTicks - Interlocked.Read(ref lastActivity) < Grace.TotalSeconds * Stopwatch.Frequency;

        /// <summary>Called after each frame of dt seconds: keeps real time with the frame while the network is busy.</summary>
        internal static void Pace(float dt, long frameStartTicks)
        {
            if (!Busy) return;
            long end = frameStartTicks + (long)(dt * Stopwatch.Frequency);
            while (clock.ElapsedTicks < end) Thread.Sleep(1);
        }

        internal static long Now => clock.ElapsedTicks;
    }
}
