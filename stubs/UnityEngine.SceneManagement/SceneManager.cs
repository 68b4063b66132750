// Stand-in for UnityEngine.SceneManagement: scenes come from the host's scene table (Engine.Scenes) and load on the next frame.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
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

        public static bool operator ==(Scene a, Scene b) => a.Equals(b);
        public static bool operator !=(Scene a, Scene b) => !a.Equals(b);
        /// <summary>
        /// Scenes compare by name, build index and validity, so a reload of the same scene equals
        /// the old one; Unity compares scene handles, which differ after each load.
        /// </summary>
        public bool Equals(Scene other) => m_Valid == other.m_Valid && m_BuildIndex == other.m_BuildIndex && m_Name == other.m_Name;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => HashCode.Combine(m_Name, m_BuildIndex);
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() => Engine.activeScene;

        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadScene(sceneName);

        internal static void ClearEvents()
        {
            activeSceneChanged = null;
        }

        internal static void RaiseLoaded(Scene scene, Scene old)
        {
            try
            {
                activeSceneChanged?.Invoke(old, scene);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
