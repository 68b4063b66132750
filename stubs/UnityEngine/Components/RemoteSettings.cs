// Stand-in for UnityEngine.RemoteSettings: no server, so every value is the default given and Updated is never raised.
namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        public static event UpdatedEventHandler Updated;

        public static string GetString(string key, string defaultValue = "") { return defaultValue; }
    }
}
