// Stand-in for Unity's WWW, Caching and AssetBundle: requests go to the stand-in server for their host and finish over a few frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using StandIn;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        internal static readonly List<WWW> pending = new List<WWW>();
        const int NetworkSteps = 4;
        readonly string url;
        readonly WebReply reply;
        readonly int steps;
        int stepsDone;
        int cacheVersion = -1;

        public WWW(string url) : this(url, Ask(url), NetworkSteps)
        {
        }

        WWW(string url, WebReply reply, int steps)
        {
            this.url = url;
            this.reply = reply;
            this.steps = steps;
            pending.Add(this);
        }

        static WebReply Ask(string url)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return Offline();
            }
            try
            {
                return WebServers.Handle(url, null) ?? Offline();
            }
            catch (UriFormatException)
            {
                return new WebReply { error = "<url> malformed" };
            }
            catch (Exception e)
            {
                Messages.Report(e);
                return new WebReply { error = "500 Internal Server Error" };
            }
        }

        static WebReply Offline() => new WebReply { error = "Cannot resolve destination host" };

        // A cached bundle is served from the cache without asking the server.
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            if (Caching.IsVersionCached(url, version))
            {
                return new WWW(url, new WebReply { assetBundle = new AssetBundle(BundleName(url)) }, 1);
            }
            return new WWW(url) { cacheVersion = version };
        }

        static string BundleName(string url) => Path.GetFileName(new Uri(url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(url).AbsolutePath : url);

        public bool isDone { get; private set; }
        public float progress => Math.Min(1f, (float)stepsDone / steps);
        public string error => isDone ? reply.error : null;
        public string text => !isDone ? "" : reply.text ?? (reply.bytes != null ? Encoding.UTF8.GetString(reply.bytes) : "");
        public byte[] bytes => !isDone ? new byte[0] : reply.bytes ?? Encoding.UTF8.GetBytes(reply.text ?? "");
        public AssetBundle assetBundle => isDone && reply.error == null ? reply.assetBundle : null;

        /// <summary>
        /// In this stub, Dispose only drops the request from the list that TickAll advances, so a
        /// disposed request never finishes; Unity's Dispose aborts a download that is still in
        /// progress.
        /// </summary>
        public void Dispose()
        {
            pending.Remove(this);
        }

        internal static void TickAll()
        {
            foreach (WWW w in pending.ToArray())
            {
                if (++w.stepsDone >= w.steps)
                {
                    pending.Remove(w);
                    w.Finish();
                }
            }
        }

        void Finish()
        {
            if (cacheVersion >= 0 && reply.error == null)
            {
                reply.assetBundle = reply.assetBundle ?? new AssetBundle(BundleName(url));
                Caching.MarkCached(url, cacheVersion);
            }
            isDone = true;
        }
    }

    // Remembers downloaded bundle versions in a file, so a later run of the game finds them cached.
    public static class Caching
    {
        static HashSet<string> entries;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "Caching.json");

        static HashSet<string> Entries
        {
            get
            {
                string path = FilePath;
                if (entries == null || loadedFrom != path)
                {
                    entries = File.Exists(path)
                        ? JsonConvert.DeserializeObject<HashSet<string>>(File.ReadAllText(path))
                        : new HashSet<string>();
                    loadedFrom = path;
                }
                return entries;
            }
        }

        public static bool ready => true;

        public static bool IsVersionCached(string url, int version)
        {
            return Entries.Contains(url + "#" + version);
        }

        internal static void MarkCached(string url, int version)
        {
            if (Entries.Add(url + "#" + version))
            {
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(Entries, Formatting.Indented));
            }
        }

        internal static void Forget()
        {
            entries = null;
        }
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<(string, Type), Object> assets = new Dictionary<(string, Type), Object>();
        bool unloaded;

        // Stand-in constructor: a bundle that serves a blank placeholder for every asset asked of it.
        public AssetBundle(string name)
        {
            this.name = name;
        }

        public Object LoadAsset(string name, Type type)
        {
            if (unloaded)
            {
                return null;
            }
            if (!assets.TryGetValue((name, type), out Object asset))
            {
                asset = assets[(name, type)] = Resources.Placeholder(type, name);
            }
            return asset;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            unloaded = true;
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in assets.Values)
                {
                    DestroyImmediate(asset);
                }
            }
            assets.Clear();
        }
    }
}
