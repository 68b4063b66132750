using UnityEngine;

/// <summary>
/// The one instance of T, made on first use: an existing T in the scene is taken, otherwise a new
/// GameObject carrying T is made. Either way it is kept across scene loads and then sent
/// OnSingletonCreated, which is where Core starts the game.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)FindObjectOfType(typeof(T));

                if (_instance == null)
                {
                    GameObject singleton = new GameObject(typeof(T).ToString());
                    _instance = singleton.AddComponent<T>();
                }

                DontDestroyOnLoad(_instance.gameObject);
                // Set before the message, because the receiver may already read Instance.
                _instance.SendMessage("OnSingletonCreated", SendMessageOptions.DontRequireReceiver);
            }

            return _instance;
        }
    }
}
