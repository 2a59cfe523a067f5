using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Loads assets from the bundles under streamingAssetsPath: LoadAsset queues a loader, and each
/// frame every queued bundle is loaded and its asset, or null, handed to the loader's callback.
/// </summary>
public class ResourceManager : MonoBehaviour
{
    static ResourceManager s_instance;
    List<AssetBundleLoader> m_queue = new List<AssetBundleLoader>();

    public static ResourceManager GetInstance()
    {
        if (!s_instance)
            s_instance = new GameObject("ResourceManager").AddComponent<ResourceManager>();
        return s_instance;
    }

    public AssetBundleLoader LoadAsset(string path, string name, Type type, Action<UnityEngine.Object> callback)
    {
        AssetBundleLoader loader = new AssetBundleLoader(path, name, type, callback);
        m_queue.Add(loader);
        return loader;
    }

    public bool IsAssetBundlePacked(string path)
    {
        return File.Exists(Path.Combine(Application.streamingAssetsPath, path));
    }

    /// <summary>A queued loader never calls back; a loaded bundle is unloaded.</summary>
    public void DestroyBundleLoader(AssetBundleLoader loader)
    {
        m_queue.Remove(loader);
        if (loader.bundle != null)
            loader.bundle.Unload(false);
    }

    void Update()
    {
        // A callback may destroy a loader still queued, or queue new ones for the next frame.
        foreach (AssetBundleLoader loader in m_queue.ToArray())
        {
            if (m_queue.Remove(loader))
                loader.Load();
        }
    }
}
