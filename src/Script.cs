using UnityEngine;

/// <summary>
/// Base of the project's scripts.
/// </summary>
public class Script : MonoBehaviour {

    // The engine sends this after each level load.
    public virtual void OnLevelWasLoaded() {
    }

    public static void SendMessageToGameObjects(string message) {
        foreach (var gameObject in FindObjectsOfType<GameObject>()) {
            gameObject.SendMessage(message);
        }
    }

    // The first descendant with this name at any depth, else null.
    public static Transform FindNameRecursive(Transform parent, string name) {
        foreach (Transform child in parent) {
            if (child.name == name) {
                return child;
            }
            Transform found = FindNameRecursive(child, name);
            if (found != null) {
                return found;
            }
        }
        return null;
    }
}
