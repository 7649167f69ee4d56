// Stand-in for the table server: serves the game's table XML files from the output's Resources folder.
using System;
using System.IO;

namespace StandIn
{
    public static class TableServer
    {
        public static WebReply Handle(string url, byte[] postData)
        {
            string path = Uri.UnescapeDataString(new Uri(url).AbsolutePath);
            string file = Path.GetFileName(path);
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", file);
            if (path != "/" + file || Path.GetExtension(file) != ".xml" || !File.Exists(full))
            {
                return WebServers.NotFound();
            }
            return WebServers.Text(File.ReadAllText(full));
        }
    }
}
