using System;
using System.IO;
using UnityEngine;

/// <summary>
/// One load queued by ResourceManager: the bundle at path under streamingAssetsPath and the asset
/// named in it.
/// </summary>
public class AssetBundleLoader
{
    string m_path;
    string m_name;
    Type m_type;
    Action<UnityEngine.Object> m_callback;
    public AssetBundle bundle;

    public AssetBundleLoader(string path, string name, Type type, Action<UnityEngine.Object> callback)
    {
        m_path = path;
        m_name = name;
        m_type = type;
        m_callback = callback;
    }

    public void Load()
    {
        bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, m_path));
        m_callback(bundle == null ? null : bundle.LoadAsset(m_name, m_type));
    }
}
