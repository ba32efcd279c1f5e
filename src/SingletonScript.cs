using UnityEngine;

/// <summary>
/// A script of which the scene holds one. i finds it, keeps it, and finds it again once destroyed;
/// it creates none.
/// </summary>
public class SingletonScript<T> : Script where T : Script {
    static T instance;

    public static T i {
        get {
            if (instance == null) {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }
}
