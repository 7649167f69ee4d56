// Stand-in for the billing servers' time service: answers the machine's current time as JSON.
using System;
using System.Globalization;

namespace StandIn
{
    public static class TimeServer
    {
        public static WebReply Handle(string url, byte[] postData)
        {
            if (new Uri(url).AbsolutePath != "/GetServerTimer")
            {
                return WebServers.NotFound();
            }
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return WebServers.Text("{\"Item\":[{\"servertime\":\"" + now + "\"}]}");
        }
    }
}
