// Stand-in for UnityEngine.SceneManagement: scenes come from the host's scene table (Engine.Scenes) and load on the next frame.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene : IEquatable<Scene>
    {
        readonly string m_Name;
        readonly int m_BuildIndex;
        readonly bool m_Valid;

        internal Scene(string name, int buildIndex)
        {
            m_Name = name;
            m_BuildIndex = buildIndex;
            m_Valid = true;
        }

        public string name => m_Name ?? "";
        public int buildIndex => m_Valid ? m_BuildIndex : -1;
        public bool isLoaded => m_Valid;
        public string path => m_Valid ? "Assets/Scenes/" + m_Name + ".unity" : "";
        public int rootCount => m_Valid ? Engine.Roots.Count : 0;
        public bool IsValid() => m_Valid;
        public GameObject[] GetRootGameObjects() => System.Linq.Enumerable.ToArray(Engine.Roots);

        public static bool operator ==(Scene a, Scene b) => a.Equals(b);
        public static bool operator !=(Scene a, Scene b) => !a.Equals(b);
        public bool Equals(Scene other) => m_Valid == other.m_Valid && m_BuildIndex == other.m_BuildIndex && m_Name == other.m_Name;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => HashCode.Combine(m_Name, m_BuildIndex);
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, Scene> activeSceneChanged;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        public static int sceneCount => Engine.activeScene.IsValid() ? 1 : 0;
        public static int sceneCountInBuildSettings => Engine.Scenes.Count;

        public static Scene GetActiveScene() => Engine.activeScene;

        public static Scene GetSceneByBuildIndex(int buildIndex) =>
            buildIndex >= 0 && buildIndex < Engine.Scenes.Count ? new Scene(Engine.Scenes[buildIndex].name, buildIndex) : default;

        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Engine.LoadScene(sceneBuildIndex);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.LoadScene(sceneName);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadScene(sceneName);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => Engine.LoadScene(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Engine.LoadScene(sceneName);

        internal static void ClearEvents()
        {
            activeSceneChanged = null;
            sceneLoaded = null;
            sceneUnloaded = null;
        }

        internal static void RaiseLoaded(Scene scene, Scene old)
        {
            try
            {
                if (old.IsValid()) sceneUnloaded?.Invoke(old);
                sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
                activeSceneChanged?.Invoke(old, scene);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
