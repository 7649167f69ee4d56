using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Refreshes a loaded table from the table server. The callers hold the table array itself, so the
/// rows that arrive are copied into that array in place; a failed request keeps the rows it had.
/// </summary>
public class XMLDownloader : Singleton<XMLDownloader>
{
    const string url = "http://tables.gameserver.example/";

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public static void LoadFromWWW<T>(T[] table, string tableName)
    {
        Instance.StartCoroutine(Download(table, tableName));
    }

    static IEnumerator Download<T>(T[] table, string tableName)
    {
        WWW www = new WWW(url + tableName + ".xml");
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning("[XMLDownloader] " + tableName + " : " + www.error);
            yield break;
        }
        T[] rows = XMLTableManager.Parse<T>(www.text);
        Array.Copy(rows, table, Math.Min(rows.Length, table.Length));
        Debug.Log("[XMLDownloader] " + tableName + " : " + rows.Length + " rows");
    }
}
