// Stand-in for UnityEngine.AssetBundle and its web request (Unity engine): a bundle is a folder of
// plain files; none ships, so loads find nothing and return null as Unity does for a missing file.
using System.IO;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private string _path;

        public static AssetBundle LoadFromFile(string path) => Directory.Exists(path) || File.Exists(path) ? new AssetBundle { _path = path, name = Path.GetFileName(path) } : null;

        public T LoadAsset<T>(string assetName) where T : Object => null;

        public void Unload(bool unloadAllLoadedObjects) { }
    }
}

namespace UnityEngine.Networking
{
    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri, uint crc) =>
            new UnityWebRequest(uri, "GET", new DownloadHandlerAssetBundle(uri), null);
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        private readonly string _uri;
        public DownloadHandlerAssetBundle(string uri) { _uri = uri; }
        public AssetBundle assetBundle => data == null ? null : AssetBundle.LoadFromFile(_uri);
        public static AssetBundle GetContent(UnityWebRequest www) => ((DownloadHandlerAssetBundle)www.downloadHandler).assetBundle;
    }
}
