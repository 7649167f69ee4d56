// Stand-in for the game's servers on the network: finds the stand-in server for a request's host.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace StandIn
{
    public class WebReply
    {
        public string text;
        public byte[] bytes;
        public string error;
        public AssetBundle assetBundle;
    }

    public static class WebServers
    {
        static readonly Dictionary<string, Func<string, byte[], WebReply>> hosts = new Dictionary<string, Func<string, byte[], WebReply>>();

        static WebServers()
        {
            Register("billing.example", TimeServer.Handle);
            Register("bundles.gameserver.example", BundleServer.Handle);
            Register("tables.gameserver.example", TableServer.Handle);
        }

        public static void Register(string host, Func<string, byte[], WebReply> handler)
        {
            hosts[host] = handler;
        }

        // null when no stand-in serves the host: the caller answers as Unity does offline.
        public static WebReply Handle(string url, byte[] postData)
        {
            Func<string, byte[], WebReply> handler;
            return hosts.TryGetValue(new Uri(url).Host, out handler) ? handler(url, postData) : null;
        }

        internal static WebReply Text(string text)
        {
            return new WebReply { text = text, bytes = Encoding.UTF8.GetBytes(text) };
        }

        internal static WebReply NotFound()
        {
            return new WebReply { error = "404 Not Found" };
        }
    }
}
