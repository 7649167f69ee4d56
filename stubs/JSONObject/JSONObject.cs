// Stand-in for the JSONObject plugin: parses JSON text with Newtonsoft.Json and walks it by key and index.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    public string str;
    readonly JToken token;

    public JSONObject(string json)
        : this(JToken.ReadFrom(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None }))
    {
    }

    JSONObject(JToken token)
    {
        this.token = token;
        if (token.Type == JTokenType.String)
            str = (string)token;
    }

    public JSONObject this[string key]
    {
        get { return token is JObject o && o.TryGetValue(key, out JToken t) ? new JSONObject(t) : null; }
    }

    public JSONObject this[int index]
    {
        get { return token is JArray a && index >= 0 && index < a.Count ? new JSONObject(a[index]) : null; }
    }
}
