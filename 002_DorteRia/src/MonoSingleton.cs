using UnityEngine;

/// <summary>A MonoBehaviour that exists once: Instance finds it in the scene, or makes it.</summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));
                if (instance == null)
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }
}
