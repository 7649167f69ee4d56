/*
 * Downloads asset bundles through Unity's cache by URL and version, keeps each loaded bundle in a
 * pool keyed by its path, and later looks up assets across that pool. The public request methods
 * only start coroutines. Each coroutine waits for the cache to be ready, skips paths already
 * pooled, polls the download once per frame while reporting progress, and ends through a finally
 * block that calls downloadComplete on success, error or stop. The shared isStop flag is cleared
 * when a request starts. unloadPool releases the bundles and empties the pool.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class AssetBundleManager : Singleton<AssetBundleManager>
{
    /// <summary>
    /// progress is one package's progress from 0 to 1, index its 1-based number, totalSize the package
    /// count.
    /// </summary>
    public delegate void OnDownLoadProgress(float progress, int index, int totalSize);
    public delegate void OnDownLoadNotification(bool isSuccess);

    /// <summary>
    /// Optional callback; every call site checks it for null, so leaving it unset only skips
    /// progress reports.
    /// </summary>
    public OnDownLoadProgress downloadProgress { get; set; }
    public OnDownLoadNotification downloadComplete { get; set; }

    /// <summary>
    /// Loaded bundles keyed by the exact path string passed to a request; a path already here is
    /// counted as loaded and is not downloaded again.
    /// </summary>
    private Dictionary<string, AssetBundle> assetPool = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Checked after each frame of a download, and setting it true ends the running request as a
    /// failure. Each new request resets it to false, so it only takes effect if set after that
    /// request has started.
    /// </summary>
    public bool isStop;

    public bool isCashedFile(string path, int version)
    {
        return Caching.IsVersionCached(path, version);
    }

    /// <summary>
    /// True only if every path is cached at the version with the same index; an empty paths array
    /// gives true.
    /// </summary>
    public bool isCashedFileArray(string[] paths, int[] version)
    {
        for (int i = 0; i < paths.Length; i++)
        {
            if (!Caching.IsVersionCached(paths[i], version[i]))
            {
                return false;
            }
        }
        return true;
    }

    public void assetBundleRequest(string path, int version)
    {
        StartCoroutine(assetBundleRequestCoroutine(path, version));
    }

    IEnumerator assetBundleRequestCoroutine(string path, int version)
    {
        // LoadFromCacheOrDownload needs the cache to be ready, so the coroutine waits frame by
        // frame.
        while (!Caching.ready)
            yield return null;

        WWW asset = null;

        bool isSuccess = false;
        try
        {
            isStop = false;

            // A path already in the pool counts as success; yield break still runs the finally
            // block, so downloadComplete receives true.
            if (assetPool.ContainsKey(path))
            {
                isSuccess = true;
                yield break;
            }

            using (asset = WWW.LoadFromCacheOrDownload(path, version))
            {
                while (!asset.isDone)
                {
                    var p = asset.progress;
                    // A progress of 0 is not reported, and a single request reports itself as
                    // package 1 of 1.
                    if (p > 0 && downloadProgress != null)
                    {
                        downloadProgress.Invoke(p, 1, 1);
                    }

                    yield return null;
                    if (isStop)
                    {
                        isSuccess = false;
                        yield break;
                    }
                }

                yield return asset;

                if (asset.error != null)
                {
                    isSuccess = false;
                    yield break;
                }

                // The bundle is pooled only after the error check, so failed downloads never enter
                // the pool.
                assetPool.Add(path, asset.assetBundle);

                isSuccess = true;
            }
        }
        finally
        {
            // Because this is in finally, listeners also hear about stops and errors, as false.
            if (this.downloadComplete != null)
            {
                this.downloadComplete(isSuccess);
            }

            if (asset != null)
            {
                asset.Dispose();
            }
        }
    }

    public void assetBundleRequestArray(string[] path, int[] version)
    {
        StartCoroutine(assetBundleRequestArrayCoroutine(path, version));
    }

    IEnumerator assetBundleRequestArrayCoroutine(string[] path, int[] version)
    {
        while (!Caching.ready)
            yield return null;

        WWW asset = null;

        bool isSuccess = false;

        try
        {
            isStop = false;

            if (downloadProgress != null)
            {
                // A first report with progress 0 and index 0 tells listeners how many packages to
                // expect.
                downloadProgress.Invoke(0, 0, path.Length);
            }

            for (int i = 0; i < path.Length; i++)
            {
                try
                {
                    if (assetPool.ContainsKey(path[i]))
                    {
                        // Pooled paths are skipped with isSuccess set true, so a list whose paths
                        // are all pooled reports success.
                        isSuccess = true;
                        continue;
                    }

                    using (asset = WWW.LoadFromCacheOrDownload(path[i], version[i]))
                    {
                        while (!asset.isDone)
                        {
                            var p = asset.progress;
                            if (p > 0 && downloadProgress != null)
                            {
                                downloadProgress.Invoke(p, i + 1, path.Length);
                            }

                            yield return null;
                            if (isStop)
                            {
                                isSuccess = false;
                                yield break;
                            }
                        }

                        yield return asset;

                        // After each bundle finishes, progress drops back to 0 at the same index;
                        // with 3 paths, the second bundle reports (p, 2, 3) while loading, then
                        // (0, 2, 3).
                        if (downloadProgress != null)
                        {
                            downloadProgress.Invoke(0, i + 1, path.Length);
                        }

                        // The first failing bundle ends the whole list, and bundles loaded before
                        // it stay in the pool.
                        if (asset.error != null)
                        {
                            isSuccess = false;
                            yield break;
                        }

                        assetPool.Add(path[i], asset.assetBundle);

                        isSuccess = true;
                    }
                }
                finally
                {
                    if (asset != null)
                    {
                        asset.Dispose();
                    }
                }
            }
        }
        finally
        {
            if (this.downloadComplete != null)
            {
                this.downloadComplete.Invoke(isSuccess);
            }
        }
    }

    /// <summary>
    /// Walks the pooled bundles in dictionary order and returns the first non-null asset with this
    /// name and type. When path is given, it filters pool keys by substring, so "ui" matches any
    /// key containing it. Returns null when nothing matches or the pool is empty.
    /// </summary>
    public Object getObject(string name, Type type, string path = null)
    {
        foreach (var item in assetPool)
        {
            if (path != null && !item.Key.Contains(path))
            {
                continue;
            }

            Object o = item.Value.LoadAsset(name, type);
            if (o != null)
            {
                return o;
            }
        }
        return null;
    }

    /// <summary>
    /// Lookup by exact key; a path that is not in the pool gives null.
    /// </summary>
    public AssetBundle getAssetBundle(string path)
    {
        if (assetPool.ContainsKey(path))
        {
            return assetPool[path];
        }
        return null;
    }

    /// <summary>
    /// Unload(false) frees each bundle but keeps assets already loaded from it alive; clearing the
    /// pool afterwards lets the same paths be requested again.
    /// </summary>
    public void unloadPool()
    {
        foreach (var item in assetPool)
        {
            item.Value.Unload(false);
        }
        this.assetPool.Clear();
    }

}
