// Stand-in for UnityEngine's AssetBundle and Application.streamingAssetsPath: a bundle file here
// holds one asset, its plain content (a TextAsset gets the file's text, a Texture2D is a blank
// placeholder named after the asset); it is not Unity.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The folder StreamingAssets beside the program.</summary>
        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }
    }

    public class AssetBundle : Object
    {
        string m_path;

        /// <summary>Null when there is no file.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
                return null;
            AssetBundle bundle = new AssetBundle();
            bundle.m_path = path;
            bundle.name = Path.GetFileName(path);
            return bundle;
        }

        public Object LoadAsset(string name, Type type)
        {
            Object asset = type == typeof(TextAsset) ? new TextAsset(File.ReadAllText(m_path)) : type == typeof(Texture2D) ? new Texture2D() : null;
            if (asset != null)
                asset.name = name;
            return asset;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            destroyed = true;
        }
    }
}
