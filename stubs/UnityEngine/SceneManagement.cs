// Stand-in for UnityEngine.SceneManagement (the Unity engine is not available here): scenes are built by
// the builders registered with EngineHost.RegisterScene; LoadSceneAsync builds at the next frame.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name
        {
            get { return data == null ? null : data.name; }
        }

        public bool isLoaded
        {
            get { return data != null && data.isLoaded; }
        }

        internal SceneData Data
        {
            get { return data; }
        }

        public bool IsValid()
        {
            return data != null && World.scenes.Contains(data);
        }

        public GameObject[] GetRootGameObjects()
        {
            System.Collections.Generic.List<GameObject> roots = new System.Collections.Generic.List<GameObject>();
            foreach (GameObject go in World.objects)
            {
                if (data != null && go.sceneData == data && go.transform.parent == null && !go.destroyed)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.data == b.data;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.data != b.data;
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s.data == data;
        }

        public override int GetHashCode()
        {
            return data == null ? 0 : data.handle;
        }
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!World.sceneBuilders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            World.Schedule(op, () => World.BuildScene(sceneName, mode));
            return op;
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in World.scenes)
            {
                if (s.isLoaded && s.name == name)
                {
                    return new Scene(s);
                }
            }
            return default(Scene);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(World.ActiveScene);
        }

        public static bool SetActiveScene(Scene scene)
        {
            SceneData data = scene.Data;
            if (data == null || !data.isLoaded)
            {
                return false;
            }
            World.activeScene = data;
            // Unlike Unity, this stub also passes "Scene: " and the scene's name to
            // EngineHost.Print when the switch succeeds.
            EngineHost.Print("Scene: " + data.name);
            return true;
        }
    }
}
