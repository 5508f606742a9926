/*
 * Reads and writes the game's tables as protobuf files, keyed by table name. Load builds a fresh
 * object when a file is missing or can't be parsed, and then replaces null list, dictionary and
 * array properties with empty ones. Per-user paths come from the static userID, so SwitchUser must
 * run before any read or write for a new user. Before it changes the id, it writes a LOCAL_INFO
 * cache that still belongs to the old user. Pictures are downloaded by coroutines that poll an
 * HttpClient task each frame and then write the downloaded bytes to a .png under the user's
 * folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using ProtoBuf;
using UnityEngine;

namespace DorteRia.LocalData
{
    /// <summary>
    /// Keeps each local table as a protobuf file under Application.persistentDataPath: the SPEC tables
    /// and DATA_VERSION_INFO for everyone, the rest in a folder of the current user id. LOCAL_INFO is
    /// kept as one cached object that Save_LOCAL_INFO(x, false) replaces and a save with true or
    /// Save_CacheData_LOCAL_INFO writes. A table never saved loads as its empty form (USER_INFO and
    /// LOCAL_INFO as a new player's), except GAME_RANK, which loads as null.
    /// </summary>
    public class LocalDataManager : MonoBehaviour
    {
        /// <summary>The user id of a player not signed in to Facebook.</summary>
        public const int LocalUserID = 0;

        /// <summary>
        /// Static and shared by every instance. Until a switch it is 0, so data goes to the "0"
        /// folder under persistentDataPath.
        /// </summary>
        static int userID = LocalUserID;
        /// <summary>
        /// The one LOCAL_INFO object that callers share. cachedLocalInfoPath records which user's
        /// file it came from, so a cache from another user is never handed out as current.
        /// </summary>
        static LOCAL_INFO cachedLocalInfo;
        static string cachedLocalInfoPath;
        /// <summary>
        /// Held by Pre_Save_DATA_VERSION_INFO until Save_DATA_VERSION_INFO writes it and clears it.
        /// </summary>
        static DATA_VERSION_INFO pendingVersionInfo;
        /// <summary>
        /// One client serves every picture download, and each request is limited to 10 seconds.
        /// </summary>
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public int UserID { get { return userID; } }

        /// <summary>Reads the local data afresh as the game starts.</summary>
        public void Managed_Start()
        {
            Directory.CreateDirectory(UserFolder);
            // Dropping the cache makes the next line read LOCAL_INFO from disk again, or from the
            // defaults, instead of keeping an object from before.
            cachedLocalInfo = null;
            Load_LOCAL_INFO();
        }

        /// <summary>Switches to the data of a Facebook user. The id is a stable hash of the Facebook
        /// user id, since string hashes change from run to run on .NET.</summary>
        public void ChangeUserID(int hashOfFacebookId)
        {
            // When an access token is present, its UserId is hashed here and the argument is
            // ignored. The argument is used only when there is no token.
            string fbId = Facebook.Unity.AccessToken.CurrentAccessToken != null ? Facebook.Unity.AccessToken.CurrentAccessToken.UserId : null;
            SwitchUser(fbId == null ? hashOfFacebookId : StableHash(fbId));
        }

        public void SetLocalUserID()
        {
            SwitchUser(LocalUserID);
        }

        static void SwitchUser(int id)
        {
            // The cache is written only when its path is the current user's file. LOCAL_INFO
            // changes kept with saveFile false therefore land in the old user's folder before the
            // id changes.
            if (cachedLocalInfo != null && cachedLocalInfoPath == UserFile(DefineKey.FileName_LOCAL_INFO))
                Save_CacheData_LOCAL_INFO();
            userID = id;
            cachedLocalInfo = null;
            // Makes sure the new user's folder exists before any per-user file is written.
            Directory.CreateDirectory(UserFolder);
        }

        static int StableHash(string text)
        {
            // Each character is XORed in and then multiplied, with uint arithmetic wrapping
            // silently. The same text gives the same id on every run.
            uint hash = 2166136261;
            foreach (char c in text)
            {
                hash ^= c;
                hash *= 16777619;
            }
            // Clearing the top bit keeps the result in 0..2147483647, so the folder name never has
            // a minus sign.
            return (int)(hash & 0x7FFFFFFF);
        }

        // ---- files ----

        static string RootFolder { get { return Application.persistentDataPath; } }
        /// <summary>
        /// For example, user 12345 gets persistentDataPath/12345.
        /// </summary>
        static string UserFolder { get { return Path.Combine(RootFolder, userID.ToString()); } }
        static string GlobalFile(string name) { return Path.Combine(RootFolder, name); }
        static string UserFile(string name) { return Path.Combine(UserFolder, name); }
        /// <summary>
        /// A picture lives at UserFolder/FileName_FB_PICTURES/key.png, so pictures are kept per
        /// signed-in user.
        /// </summary>
        static string PictureFile(string key) { return Path.Combine(UserFolder, DefineKey.FileName_FB_PICTURES, key + ".png"); }

        static T Load<T>(string path) where T : class, new()
        {
            T data = null;
            if (File.Exists(path))
            {
                try
                {
                    // data is assigned only after Deserialize returns, so a read that throws
                    // leaves it null.
                    using (FileStream stream = File.OpenRead(path))
                        data = ProtoBuf.Serializer.Deserialize<T>(stream);
                }
                catch (Exception e)
                {
                    // An unreadable file is only logged. The caller gets an empty table, as if the
                    // file were missing.
                    Debug.LogError("LocalDataManager: " + Path.GetFileName(path) + " could not be read: " + e.Message);
                }
            }
            // A missing file and a corrupt one both come back as new T(), with empty collections
            // filled.
            return FillEmptyCollections(data ?? new T());
        }

        static void Save<T>(string path, T data)
        {
            // Creates the parent folder, so the first save for a new user or for the pictures
            // folder does not fail.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // File.Create truncates an existing file, so each save replaces the whole table.
            using (FileStream stream = File.Create(path))
                ProtoBuf.Serializer.Serialize(stream, data);
        }

        /// <summary>protobuf leaves an empty dictionary or list null; callers expect it empty.</summary>
        static T FillEmptyCollections<T>(T data)
        {
            // Only public properties are checked, not fields. Only writable ones that are
            // currently null are changed.
            foreach (PropertyInfo p in typeof(T).GetProperties())
            {
                Type t = p.PropertyType;
                // A null Dictionary<,> or List<> becomes a new empty one. For example, a table
                // read from an empty file gets an empty dictionary instead of null.
                if (p.CanWrite && p.GetValue(data) == null && t.IsGenericType
                    && (t.GetGenericTypeDefinition() == typeof(Dictionary<,>) || t.GetGenericTypeDefinition() == typeof(List<>)))
                    p.SetValue(data, Activator.CreateInstance(t));
                else if (p.CanWrite && p.GetValue(data) == null && t.IsArray)
                    p.SetValue(data, Array.CreateInstance(t.GetElementType(), 0));
            }
            return data;
        }

        // ---- global tables ----

        public static DATA_VERSION_INFO Load_DATA_VERSION_INFO() { return Load<DATA_VERSION_INFO>(GlobalFile(DefineKey.FileName_DATA_VERSION_INFO)); }

        /// <summary>Sets the new table versions aside; they are written once the tables themselves are saved.</summary>
        public static void Pre_Save_DATA_VERSION_INFO(DATA_VERSION_INFO info) { pendingVersionInfo = info; }

        /// <summary>Writes the versions set aside, once their tables are saved.</summary>
        public static void Save_DATA_VERSION_INFO()
        {
            // With nothing set aside, nothing is written. The field is cleared either way, so the
            // same versions are never written twice.
            if (pendingVersionInfo != null)
                Save(GlobalFile(DefineKey.FileName_DATA_VERSION_INFO), pendingVersionInfo);
            pendingVersionInfo = null;
        }

        /// <summary>
        /// SPEC tables go to the root folder, so all users share them and they survive a user
        /// switch.
        /// </summary>
        public static void Save_SPEC_OPTION(SPEC_OPTION table) { Save(GlobalFile(DefineKey.FileName_SPEC_OPTION), table); }
        public static void Save_SPEC_GAME_MAP_M(SPEC_GAME_MAP_M table) { Save(GlobalFile(DefineKey.FileName_SPEC_GAME_MAP_M), table); }
        public static void Save_SPEC_GAME_ZONE(SPEC_GAME_ZONE table) { Save(GlobalFile(DefineKey.FileName_SPEC_GAME_ZONE), table); }
        public static void Save_SPEC_HONEY_PRICE(SPEC_HONEY_PRICE table) { Save(GlobalFile(DefineKey.FileName_SPEC_HONEY_PRICE), table); }
        public static void Save_SPEC_ITEM(SPEC_ITEM table) { Save(GlobalFile(DefineKey.FileName_SPEC_ITEM), table); }
        public static void Save_SPEC_DAILY_REWARD(SPEC_DAILY_REWARD table) { Save(GlobalFile(DefineKey.FileName_SPEC_DAILY_REWARD), table); }
        public static void Save_SPEC_PET(SPEC_PetContainer table) { Save(GlobalFile(DefineKey.FileName_SPEC_PET), table); }
        public static void Save_SPEC_PET_LEVEL(SPEC_PetLevelContainer table) { Save(GlobalFile(DefineKey.FileName_SPEC_PET_LEVEL), table); }
        public static void Save_SPEC_PACKAGE_PRICE(SPEC_PACKAGE_PRICE table) { Save(GlobalFile(DefineKey.FileName_SPEC_PACKAGE_PRICE), table); }
        public static void Save_SPEC_PACKAGE_ITEM_M(SPEC_PACKAGE_ITEM_M table) { Save(GlobalFile(DefineKey.FileName_SPEC_PACKAGE_ITEM_M), table); }
        public static void Save_SPEC_ITEM_PRICE_M(SPEC_ITEM_PRICE_M table) { Save(GlobalFile(DefineKey.FileName_SPEC_ITEM_PRICE_M), table); }

        public static SPEC_OPTION Load_SPEC_OPTION() { return Load<SPEC_OPTION>(GlobalFile(DefineKey.FileName_SPEC_OPTION)); }
        public static SPEC_GAME_MAP_M Load_SPEC_GAME_MAP_M() { return Load<SPEC_GAME_MAP_M>(GlobalFile(DefineKey.FileName_SPEC_GAME_MAP_M)); }
        public static SPEC_GAME_ZONE Load_SPEC_GAME_ZONE() { return Load<SPEC_GAME_ZONE>(GlobalFile(DefineKey.FileName_SPEC_GAME_ZONE)); }
        public static SPEC_HONEY_PRICE Load_SPEC_HONEY_PRICE() { return Load<SPEC_HONEY_PRICE>(GlobalFile(DefineKey.FileName_SPEC_HONEY_PRICE)); }
        public static SPEC_ITEM Load_SPEC_ITEM() { return Load<SPEC_ITEM>(GlobalFile(DefineKey.FileName_SPEC_ITEM)); }
        public static SPEC_DAILY_REWARD Load_SPEC_DAILY_REWARD() { return Load<SPEC_DAILY_REWARD>(GlobalFile(DefineKey.FileName_SPEC_DAILY_REWARD)); }
        public static SPEC_PetContainer Load_SPEC_PET() { return Load<SPEC_PetContainer>(GlobalFile(DefineKey.FileName_SPEC_PET)); }
        public static SPEC_PetLevelContainer Load_SPEC_PET_LEVEL() { return Load<SPEC_PetLevelContainer>(GlobalFile(DefineKey.FileName_SPEC_PET_LEVEL)); }
        public static SPEC_PACKAGE_PRICE Load_SPEC_PACKAGE_PRICE() { return Load<SPEC_PACKAGE_PRICE>(GlobalFile(DefineKey.FileName_SPEC_PACKAGE_PRICE)); }
        public static SPEC_PACKAGE_ITEM_M Load_SPEC_PACKAGE_ITEM_M() { return Load<SPEC_PACKAGE_ITEM_M>(GlobalFile(DefineKey.FileName_SPEC_PACKAGE_ITEM_M)); }
        public static SPEC_ITEM_PRICE_M Load_SPEC_ITEM_PRICE_M() { return Load<SPEC_ITEM_PRICE_M>(GlobalFile(DefineKey.FileName_SPEC_ITEM_PRICE_M)); }

        // ---- the user's tables ----

        public static USER_INFO Load_USER_INFO()
        {
            string path = UserFile(DefineKey.FileName_USER_INFO);
            if (File.Exists(path))
                return Load<USER_INFO>(path);
            // These defaults apply only when the file is missing. An existing but unreadable file
            // comes back from Load as new USER_INFO(), without them.
            return new USER_INFO { uid = "", gid = 1, star_point = 0, ticket = 0, max_heart = 5, fb_credit = "0", like_app = 0, start_unix_time = "0", message = "0" };
        }
        public static void Save_USER_INFO(USER_INFO info) { Save(UserFile(DefineKey.FileName_USER_INFO), info); }

        public static LOCAL_INFO Load_LOCAL_INFO()
        {
            string path = UserFile(DefineKey.FileName_LOCAL_INFO);
            // Reloads when there is no cache, or when the cache came from another path, as after
            // SwitchUser.
            if (cachedLocalInfo == null || cachedLocalInfoPath != path)
            {
                cachedLocalInfoPath = path;
                // A new player starts with 5 hearts and a full heart timer.
                cachedLocalInfo = File.Exists(path) ? Load<LOCAL_INFO>(path)
                    : new LOCAL_INFO { heart = 5, heart_process_time = StaticSet.MAX_HEART_PROCESS_TIME, heart_unlimited_time = 0, isOnGate = false, player_id = "" };
            }
            return cachedLocalInfo;
        }

        /// <summary>Replaces the cached LOCAL_INFO, and writes it too unless saveFile is false.</summary>
        public static void Save_LOCAL_INFO(LOCAL_INFO info, bool saveFile = true)
        {
            // Stores the caller's object itself, so later changes to it show through
            // Load_LOCAL_INFO even before any write.
            cachedLocalInfoPath = UserFile(DefineKey.FileName_LOCAL_INFO);
            cachedLocalInfo = info;
            if (saveFile)
                Save_CacheData_LOCAL_INFO();
        }

        public static void Save_CacheData_LOCAL_INFO()
        {
            // Writes whatever Load_LOCAL_INFO returns. That is the cache when it belongs to the
            // current user; otherwise it is read from the file or the defaults first.
            Save(UserFile(DefineKey.FileName_LOCAL_INFO), Load_LOCAL_INFO());
        }

        public static USER_GAME_ZONE Load_USER_GAME_ZONE() { return Load<USER_GAME_ZONE>(UserFile(DefineKey.FileName_USER_GAME_ZONE)); }
        public static void Save_USER_GAME_ZONE(USER_GAME_ZONE zone)
        {
            // Changes the passed zone in place: each null entry of a send_uid array becomes "0"
            // before the write. The zone's dictionary must not be null, and a zone from
            // Load_USER_GAME_ZONE always has one.
            foreach (USER_GAME_ZONE_ITEM item in zone.USER_GAME_ZONE_Dic.Values)
                if (item.send_uid != null)
                    for (int i = 0; i < item.send_uid.Length; i++)
                        if (item.send_uid[i] == null)
                            item.send_uid[i] = "0";
            Save(UserFile(DefineKey.FileName_USER_GAME_ZONE), zone);
        }

        public static USER_GAME Load_USER_GAME() { return Load<USER_GAME>(UserFile(DefineKey.FileName_USER_GAME)); }
        public static void Save_USER_GAME(USER_GAME game) { Save(UserFile(DefineKey.FileName_USER_GAME), game); }

        public static void Save_USER_APP_FRIENDS(USER_APP_FRIENDS friends) { Save(UserFile(DefineKey.FileName_USER_APP_FRIENDS), friends); }

        public static USER_DAILY_REWARD Load_USER_DAILY_REWARD() { return Load<USER_DAILY_REWARD>(UserFile(DefineKey.FileName_USER_DAILY_REWARD)); }
        public static void Save_USER_DAILY_REWARD(USER_DAILY_REWARD reward) { Save(UserFile(DefineKey.FileName_USER_DAILY_REWARD), reward); }

        public static USER_PET_FREE Load_USER_PET_FREE() { return Load<USER_PET_FREE>(UserFile(DefineKey.FileName_USER_PET_FREE)); }
        public static void Save_USER_PET_FREE(USER_PET_FREE petFree) { Save(UserFile(DefineKey.FileName_USER_PET_FREE), petFree); }

        /// <summary>"1" once the starter pack was bought, else "0".</summary>
        public static string Load_USER_PACK_CHK()
        {
            string path = UserFile(DefineKey.FileName_USER_PACK_CHK);
            // A plain text file, not protobuf. A missing file counts as "0".
            return File.Exists(path) ? File.ReadAllText(path) : "0";
        }
        public static void Save_USER_PACK_CHK(string check)
        {
            Directory.CreateDirectory(UserFolder);
            // A null check is written as "0".
            File.WriteAllText(UserFile(DefineKey.FileName_USER_PACK_CHK), check ?? "0");
        }

        public static LOCAL_PET Load_LOCAL_PET() { return Load<LOCAL_PET>(UserFile(DefineKey.FileName_LOCAL_PET)); }
        public static void Save_LOCAL_PET(LOCAL_PET pet) { Save(UserFile(DefineKey.FileName_LOCAL_PET), pet); }

        /// <summary>The pet taken into play: 0 for none, else its p_idx.</summary>
        public static int Load_LOCAL_PET_USE_INDEX()
        {
            string path = UserFile(DefineKey.FileName_LOCAL_PET_USE_INDEX);
            int index;
            // A missing file or text that isn't an integer both give 0.
            return File.Exists(path) && int.TryParse(File.ReadAllText(path), out index) ? index : 0;
        }
        public static void Save_LOCAL_PET_USE_INDEX(int index)
        {
            Directory.CreateDirectory(UserFolder);
            File.WriteAllText(UserFile(DefineKey.FileName_LOCAL_PET_USE_INDEX), index.ToString());
        }

        public static FB_FRIENDS Load_FB_FRIENDS() { return Load<FB_FRIENDS>(UserFile(DefineKey.FileName_FB_FRIENDS)); }
        public static void Save_FB_FRIENDS(FB_FRIENDS friends) { Save(UserFile(DefineKey.FileName_FB_FRIENDS), friends); }

        public static FB_INVITABLE_FRIENDS Load_FB_INVITABLE_FRIENDS() { return Load<FB_INVITABLE_FRIENDS>(UserFile(DefineKey.FileName_FB_INVITABLE_FRIENDS)); }
        public static void Save_FB_INVITABLE_FRIENDS(FB_INVITABLE_FRIENDS friends, bool saveFile = true)
        {
            // With saveFile false, this method does nothing at all, since there is no cache for
            // this table.
            if (saveFile)
                Save(UserFile(DefineKey.FileName_FB_INVITABLE_FRIENDS), friends);
        }

        /// <summary>The ranking of one game, or null when none was received.</summary>
        public static GAME_RANK Load_GAME_RANK(int gid)
        {
            // The gid is appended to the file name. For example, gid 7 uses FileName_GAME_RANK
            // followed by "7" in the user's folder.
            string path = UserFile(DefineKey.FileName_GAME_RANK + gid);
            // Null only when the file is missing. An existing file that can't be read still yields
            // an empty GAME_RANK from Load.
            return File.Exists(path) ? Load<GAME_RANK>(path) : null;
        }
        public static void Save_GAME_RANK(GAME_RANK rank, int gid) { Save(UserFile(DefineKey.FileName_GAME_RANK + gid), rank); }

        /// <summary>The items the player holds, as the server's list of iid and count.</summary>
        public static string GetCurrentItemInfo()
        {
            LOCAL_INFO info = Load_LOCAL_INFO();
            List<object> items = new List<object>();
            // Each pair is a fixed iid and the LOCAL_INFO counter for that slot. For example,
            // item_1 at 3 gives the entry iid "9", cnt "3".
            int[][] pairs = { new[] { 9, info.item_1 }, new[] { 7, info.item_2 }, new[] { 8, info.item_3 }, new[] { 10, info.item_4 }, new[] { 13, info.item_5 } };
            foreach (int[] pair in pairs)
                items.Add(new Dictionary<string, string> { { "iid", pair[0].ToString() }, { "cnt", pair[1].ToString() } });
            // Always a JSON array of five objects with string values, in the slot order above,
            // zero counts included.
            return Facebook.MiniJSON.Json.Serialize(items);
        }

        // ---- pictures ----

        /// <summary>A picture saved under a friend's id (or an invitable friend's name), or null.</summary>
        public static Texture2D Load_FB_PICTURE(string key)
        {
            string path = PictureFile(key ?? "");
            // A null key returns null even though a path was built from "".
            if (key == null || !File.Exists(path))
                return null;
            // The 2 by 2 size is only a starting size. LoadImage replaces it with the image's own
            // size.
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(path));
            texture.name = key;
            return texture;
        }

        /// <summary>The picture shown for a friend who has none.</summary>
        public static Texture2D Load_DUMMY_FRIEND_PICTURE()
        {
            // When the resource isn't found, a blank 100 by 100 texture is returned instead of
            // null.
            return Resources.Load<Texture2D>("Texture/dummy_friend_picture") ?? new Texture2D(100, 100);
        }

        /// <summary>Puts a picture as a sprite on a new child of parent; nothing when there is no picture.</summary>
        public static void CreateImg(Texture2D texture, GameObject parent, int sortingOrder, float scale, Vector3 localPos, string sortingLayer)
        {
            if (texture == null || parent == null)
                return;
            GameObject img = new GameObject("FB_Picture");
            img.transform.SetParent(parent.transform, false);
            img.transform.localPosition = localPos;
            // Scales x and y only, and keeps z at 1.
            img.transform.localScale = new Vector3(scale, scale, 1f);
            SpriteRenderer renderer = img.AddComponent<SpriteRenderer>();
            // The sprite covers the whole texture, with its pivot at the centre.
            renderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            renderer.sortingOrder = sortingOrder;
            renderer.sortingLayerName = sortingLayer;
        }

        public void Save_FB_PICTURES_ALL()
        {
            // Starts one coroutine per friend, all running at once, each saving under the friend's
            // id.
            foreach (FB_FRIENDS_ITEM friend in Load_FB_FRIENDS().FB_FRIENDS_Dic.Values)
                StartCoroutine(SavePicture(friend.id, friend.url));
        }

        public void Save_FB_INVITABLE_PICTURES_ALL()
        {
            // Invitable friends are saved under their name, so two with the same name end up
            // writing the same file.
            foreach (FB_INVITABLE_FRIENDS_ITEM friend in Load_FB_INVITABLE_FRIENDS().FB_INVITABLE_FRIENDS_Dic.Values)
                StartCoroutine(SavePicture(friend.name, friend.url));
        }

        /// <summary>Saves the player's own picture under the player's Facebook id.</summary>
        public void Save_FB_PLAYER_PICTURE()
        {
            if (!Facebook.Unity.FB.IsLoggedIn)
                return;
            // The id is read before the request, so the picture is saved under the user who was
            // signed in when it was asked for.
            string id = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
            Facebook.Unity.FB.API("/me?fields=picture", Facebook.Unity.HttpMethod.GET, result =>
            {
                // An error reply, or a reply without picture data, saves nothing.
                FB_Friends_Data me = result.Error == null ? JsonFx.Json.JsonReader.Deserialize<FB_Friends_Data>(result.RawResult) : null;
                if (me != null && me.picture != null && me.picture.data != null)
                    StartCoroutine(SavePicture(id, me.picture.data.url));
            });
        }

        IEnumerator SavePicture(string key, string url)
        {
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(url))
                yield break;
            System.Threading.Tasks.Task<byte[]> download = Download(url);
            // Polls once a frame until the task ends, so the main thread never blocks on the
            // download.
            while (!download.IsCompleted)
                yield return null;
            // A failed or empty download is logged and writes nothing, which keeps any picture
            // saved earlier.
            if (download.IsFaulted || download.Result == null)
            {
                Debug.LogError("LocalDataManager: the picture of " + key + " could not be downloaded from " + url);
                yield break;
            }
            string path = PictureFile(key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Overwrites the previous picture for this key.
            File.WriteAllBytes(path, download.Result);
        }

        static System.Threading.Tasks.Task<byte[]> Download(string url)
        {
            Uri uri;
            // A file URI is read straight from disk. A missing file gives a null result, which
            // SavePicture treats as a failed download.
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile)
                return System.Threading.Tasks.Task.FromResult(File.Exists(uri.LocalPath) ? File.ReadAllBytes(uri.LocalPath) : null);
            return http.GetByteArrayAsync(url);
        }
    }
}
