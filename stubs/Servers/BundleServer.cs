// Stand-in for the asset-bundle server: serves the bundles it holds under /<game>/<EN|JP|TW>/Android/.
using System;
using System.Linq;
using System.Text;
using UnityEngine;

namespace StandIn
{
    public static class BundleServer
    {
        static readonly string[] bundles = { "boy0", "boy1", "boy2", "boy3", "player0", "player1", "player2", "player3", "extra", "playerAcc", "playerBody", "album", "illustMini", "shareTW", "cut", "bg", "illust" };
        static readonly string[] languages = { "EN", "JP", "TW" };
        const string Extension = ".assetBundle";

        public static WebReply Handle(string url, byte[] postData)
        {
            string[] parts = Uri.UnescapeDataString(new Uri(url).AbsolutePath).Trim('/').Split('/');
            if (parts.Length != 4 || !languages.Contains(parts[1]) || parts[2] != "Android" || !parts[3].EndsWith(Extension))
            {
                return WebServers.NotFound();
            }
            string name = parts[3].Substring(0, parts[3].Length - Extension.Length);
            if (!bundles.Contains(name))
            {
                return WebServers.NotFound();
            }
            return new WebReply { assetBundle = new AssetBundle(name), bytes = Encoding.UTF8.GetBytes("UnityFS " + parts[1] + "/" + name) };
        }
    }
}
