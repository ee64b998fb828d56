/*
 * Generic lazy singleton for MonoBehaviours. The first Instance access reuses an existing T in the
 * scene or creates one, and after application quit it returns null so that no new object is
 * spawned during shutdown.
 */
using System;
using UnityEngine;

public abstract class ISingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance = null;
    private static object _syncobj = new object();
    private static bool appIsClosing = false;

    protected ISingleton()
    {

    }

    public static T Instance
    {
        get
        {
            if (ISingleton<T>.appIsClosing)
            {
                return default(T);
            }
            lock (ISingleton<T>._syncobj)
            {
                if (ISingleton<T>._instance == null)
                {
                    // If several T objects exist, the first one found is used.
                    T[] array = (T[])UnityEngine.Object.FindObjectsOfType(typeof(T));
                    if (array.Length > 0)
                    {
                        ISingleton<T>._instance = array[0];
                    }
                    if (array.Length > 1)
                    {
                    }
                    if (ISingleton<T>._instance == null)
                    {
                        string text = typeof(T).ToString();

                        // A GameObject already named after the type is reused to host the new
                        // component.
                        GameObject gameObject = GameObject.Find(text);
                        if (gameObject == null)
                        {
                            gameObject = new GameObject(text);
                        }
                        ISingleton<T>._instance = gameObject.AddComponent<T>();
                        // Only instances added here survive scene loads; one found by
                        // FindObjectsOfType keeps its scene lifetime.
                        UnityEngine.Object.DontDestroyOnLoad(gameObject);
                    }
                }
                return ISingleton<T>._instance;
            }
        }
    }

    protected virtual void OnApplicationQuit()
    {
        ISingleton<T>.appIsClosing = true;
    }
}
