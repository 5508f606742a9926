// Stand-in for the Facebook Unity SDK (Facebook.Unity): one local account signs in, and the
// Graph API answers from the local data file friends.json beside this file (copied to the output).
// As the SDK keeps its session on the device, the sign-in is kept in the data folder until LogOut.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { IList<object> ResultList { get; } Texture2D Texture { get; } }
    public interface IAppRequestResult : IResult { string RequestID { get; } IEnumerable<string> To { get; } }
    public interface IAppInviteResult : IResult { }
    public interface IShareResult : IResult { string PostId { get; } }

    class Result : ILoginResult, IGraphResult, IAppRequestResult, IAppInviteResult, IShareResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
        public IDictionary<string, object> ResultDictionary => MiniJSON.Json.Deserialize(RawResult ?? "") as Dictionary<string, object>;
        /// <summary>
        /// Always null in this stub; the SDK fills it when a Graph answer is a JSON array.
        /// </summary>
        public IList<object> ResultList => null;
        public Texture2D Texture { get; set; }
        public string RequestID { get; set; }
        public IEnumerable<string> To { get; set; } = new string[0];
        /// <summary>
        /// Always null here, unlike the SDK, whose share result gives the post's id when one was
        /// made.
        /// </summary>
        public string PostId => null;
        public string Text => RawResult;
        public override string ToString() => RawResult;
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        [JsonProperty] public string TokenString { get; internal set; }
        [JsonProperty] public string UserId { get; internal set; }
        [JsonProperty] public DateTime ExpirationTime { get; internal set; }
        [JsonProperty] public IEnumerable<string> Permissions { get; internal set; } = new string[0];
    }

    public static class FB
    {
        /// <summary>The local account's data: its id, name and friends (friends.json).</summary>
        public static string DataFile { get; set; } = Path.Combine(AppContext.BaseDirectory, "Facebook", "friends.json");
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;
        /// <summary>
        /// Fixed to "local" here; the SDK's AppId is the app id from the project's Facebook
        /// settings.
        /// </summary>
        public static string AppId { get; private set; } = "local";

        /// <summary>The data file, with each picture's path made a file URL beside it.</summary>
        static JObject Data
        {
            get
            {
                var data = File.Exists(DataFile) ? JObject.Parse(File.ReadAllText(DataFile)) : new JObject();
                foreach (var url in data.SelectTokens("$..picture.data.url").OfType<JValue>().ToList())
                    if (!Uri.IsWellFormedUriString((string)url, UriKind.Absolute))
                        url.Value = new Uri(Path.Combine(Path.GetDirectoryName(DataFile), (string)url)).AbsoluteUri;
                return data;
            }
        }

        /// <summary>The session kept on the device: the data folder's file, as its sign-in wrote it.</summary>
        static string SessionFile => Path.Combine(Application.persistentDataPath, "facebook_session.json");

        /// <summary>Starts with the session an earlier run kept, if any.</summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            AccessToken.CurrentAccessToken = File.Exists(SessionFile) ? JsonConvert.DeserializeObject<AccessToken>(File.ReadAllText(SessionFile)) : null;
            onInitComplete?.Invoke();
        }
        /// <summary>
        /// Does nothing in this stub; the SDK logs an app activation to Facebook.
        /// </summary>
        public static void ActivateApp() { }
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) => LogIn(permissions, callback);
        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) => LogIn(permissions, callback);
        /// <summary>
        /// Shows no dialog and can't be cancelled, unlike the SDK: every call succeeds and grants
        /// all the permissions asked, joined to those already held.
        /// </summary>
        static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            var me = Data["me"] as JObject ?? new JObject { ["id"] = "10000000000001", ["name"] = "Local Player" };
            var perms = (AccessToken.CurrentAccessToken?.Permissions ?? new string[0]).Union(permissions ?? new string[0]).ToArray();
            AccessToken.CurrentAccessToken = new AccessToken { UserId = (string)me["id"], TokenString = "local-token-" + (string)me["id"], ExpirationTime = DateTime.Now.AddDays(60), Permissions = perms };
            File.WriteAllText(SessionFile, JsonConvert.SerializeObject(AccessToken.CurrentAccessToken));
            var raw = new JObject { ["access_token"] = AccessToken.CurrentAccessToken.TokenString, ["user_id"] = AccessToken.CurrentAccessToken.UserId, ["permissions"] = string.Join(",", perms) };
            callback?.Invoke(new Result { RawResult = raw.ToString(Formatting.None), AccessToken = AccessToken.CurrentAccessToken });
        }
        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            File.Delete(SessionFile);
        }

        /// <summary>Answers /me, /me/friends, /me/invitable_friends, /me/permissions and /{id}?fields=... from the data file.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            if (!IsLoggedIn) { callback?.Invoke(new Result { Error = "not logged in", RawResult = "{\"error\":{\"message\":\"not logged in\"}}" }); return; }
            var data = Data;
            var path = query.Split('?')[0].Trim('/');
            JToken answer;
            if (path == "me/friends") answer = new JObject { ["data"] = data["friends"] ?? new JArray() };
            else if (path == "me/invitable_friends") answer = new JObject { ["data"] = data["invitable_friends"] ?? new JArray() };
            else if (path == "me/permissions")
                answer = new JObject { ["data"] = new JArray(AccessToken.CurrentAccessToken.Permissions.Select(p => new JObject { ["permission"] = p, ["status"] = "granted" })) };
            else
            {
                string id = path == "me" ? AccessToken.CurrentAccessToken.UserId : path;
                var person = ((data["friends"] as JArray) ?? new JArray()).Concat(new[] { data["me"] ?? new JObject() }).FirstOrDefault(f => (string)f["id"] == id);
                answer = person == null ? new JObject { ["error"] = new JObject { ["message"] = "unknown id " + id } } : Fields(person, query);
            }
            string raw = answer.ToString(Formatting.None);
            callback?.Invoke(new Result { RawResult = raw, Error = answer["error"] != null ? raw : null });
        }

        /// <summary>The fields a query asks for ("?fields=a,b"), with the id; all when it names none.</summary>
        static JToken Fields(JToken person, string query)
        {
            int at = query.IndexOf("fields=", StringComparison.Ordinal);
            if (at < 0) return person.DeepClone();
            var answer = new JObject { ["id"] = person["id"] };
            foreach (var field in query.Substring(at + 7).Split('&')[0].Split(','))
                if (person[field] != null) answer[field] = person[field].DeepClone();
            return answer;
        }

        /// <summary>Every app request sent, for tests to read.</summary>
        public static readonly List<string> SentRequests = new List<string>();
        /// <summary>Sends to the ids given; with none, the dialog's player picks every friend it lists
        /// (the invitable friends for the "app_non_users" filter).</summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
            int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            // No request dialog is shown, unlike the SDK, and excludeIds, maxRecipients, data and
            // title are ignored.
            var ids = (to ?? new string[0]).ToArray();
            if (ids.Length == 0)
                ids = ((Data[filters != null && filters.Contains("app_non_users") ? "invitable_friends" : "friends"] as JArray) ?? new JArray()).Select(f => (string)f["id"]).ToArray();
            SentRequests.Add(message + " -> " + string.Join(",", ids));
            var raw = new JObject { ["request"] = "local-" + SentRequests.Count, ["to"] = string.Join(",", ids) };
            callback?.Invoke(new Result { RawResult = raw.ToString(Formatting.None), RequestID = "local-" + SentRequests.Count, To = ids });
        }

        /// <summary>Every app event logged: its name and parameters.</summary>
        public static readonly List<(string name, Dictionary<string, object> parameters)> LoggedEvents = new List<(string, Dictionary<string, object>)>();
        /// <summary>
        /// Only recorded here; valueToSum is dropped, while the SDK sends the event with it to
        /// Facebook.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) =>
            LoggedEvents.Add((logEvent, parameters ?? new Dictionary<string, object>()));

        public static class Mobile
        {
            /// <summary>
            /// Reports a completed invite at once, without the dialog the SDK shows.
            /// </summary>
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null) =>
                callback?.Invoke(new Result { RawResult = "{\"didComplete\":true}" });
        }
    }
}
