using UnityEngine;

/// <summary>
/// What the app's native side tells the scripts about the user and their purchases.
/// </summary>
public class NativeCodeManager : SingletonScript<NativeCodeManager> {
    public bool isMale = true;
    // Prefix of the user's saved keys.
    public string currentUser = "";
    // Set only once the store reports the lesson content bought.
    [HideInInspector]
    public bool purchaseLessonContent = false;
    public string boyCharacterConfig, girlCharacterConfig;

    public string GetDefaultCharacterString() {
        return isMale ? boyCharacterConfig : girlCharacterConfig;
    }
}
