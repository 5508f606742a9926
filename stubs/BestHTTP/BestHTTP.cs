// Stand-in for BestHTTP: a GET handed on to HttpClient, its callback run on the main loop.
using System;
using System.Net.Http;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPResponse
    {
        public int StatusCode { get; internal set; }
        public bool IsSuccess => StatusCode >= 200 && StatusCode < 300;
        public byte[] Data { get; internal set; }
        public string DataAsText => Data == null ? null : System.Text.Encoding.UTF8.GetString(Data);
        public Texture2D DataAsTexture2D { get { var t = new Texture2D(2, 2); t.LoadImage(Data); return t; } }
    }

    public class HTTPRequest
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly OnRequestFinishedDelegate callback;
        public Uri Uri { get; }
        public object Tag { get; set; }
        public HTTPRequestStates State { get; private set; } = HTTPRequestStates.Initial;
        public Exception Exception { get; private set; }
        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) { Uri = uri; this.callback = callback; }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            // Always a plain GET here, whereas BestHTTP sends whatever method, headers and body
            // the request was given.
            http.GetAsync(Uri).ContinueWith(t =>
            {
                HTTPResponse resp = null;
                if (t.IsCanceled) State = HTTPRequestStates.TimedOut;
                else if (t.IsFaulted) { State = HTTPRequestStates.Error; Exception = t.Exception?.InnerException; }
                else
                {
                    State = HTTPRequestStates.Finished;
                    resp = new HTTPResponse { StatusCode = (int)t.Result.StatusCode, Data = t.Result.Content.ReadAsByteArrayAsync().Result };
                }
                MainThread.Post(() => callback?.Invoke(this, resp));
            });
            return this;
        }
    }
}
