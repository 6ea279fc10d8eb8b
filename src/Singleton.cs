/*
 * Gives a MonoBehaviour type one shared instance. The first lookup finds an existing component in
 * the scene, or else creates a hidden GameObject carrying a new one, and caches the result.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    protected static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }

            if (_instance == null)
            {
                _instance = new GameObject("_" + typeof(T)).AddComponent<T>();
                _instance.gameObject.hideFlags = HideFlags.HideInHierarchy;
            }

            return _instance;
        }
    }

    public static T GetInstance()
    {
        return Instance;
    }
}
