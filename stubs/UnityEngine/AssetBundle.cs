// Stand-in for UnityEngine.AssetBundle (the Unity engine is not available here): a bundle is the list
// of assets the host registered under its file name (EngineHost.RegisterAssetBundle); requests
// complete on the next frame; an unknown file gives a null assetBundle.
using System.IO;

namespace UnityEngine
{
    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public sealed class AssetBundle : Object
    {
        Object[] assets;

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundleCreateRequest request = new AssetBundleCreateRequest();
            // Only the file name is kept, so any path ending in a registered name opens that
            // bundle, unlike Unity, which reads the file at the given path.
            string fileName = Path.GetFileName(path);
            World.Schedule(request, () => request.assetBundle = Open(fileName));
            return request;
        }

        static AssetBundle Open(string fileName)
        {
            if (!EngineHost.bundles.TryGetValue(fileName, out Object[] contents))
            {
                Debug.LogError("Unable to open archive file: " + Path.Combine(Application.streamingAssetsPath, fileName));
                return null;
            }
            return new AssetBundle { name = fileName, assets = contents };
        }

        public AssetBundleRequest LoadAssetAsync<T>(string assetName) where T : Object
        {
            AssetBundleRequest request = new AssetBundleRequest();
            World.Schedule(request, () => request.asset = Find(assetName, typeof(T)));
            return request;
        }

        Object Find(string assetName, System.Type type)
        {
            if (assets == null)
            {
                return null;
            }
            foreach (Object o in assets)
            {
                if (o != null && type.IsInstanceOfType(o) && o.name == assetName)
                {
                    return o;
                }
            }
            return null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects && assets != null)
            {
                foreach (Object o in assets)
                {
                    DestroyImmediate(o);
                }
            }
            assets = null;
            DestroyImmediate(this);
        }
    }
}
