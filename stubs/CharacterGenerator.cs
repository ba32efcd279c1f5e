// Stand-in for the character generation system that builds the user's character from a config.
// A config is plain text: part names separated by '|', the first the base character ("Boy" or
// "Girl"), for example "Girl|bow|sandals". A character is a GameObject named for its config with
// a child for each further part, a SkinnedMeshRenderer and an Animation. Its assets are always
// loaded here, so ReadyToUse is true.
using System;
using UnityEngine;

public class CharacterGenerator {
    static readonly string[] baseCharacters = { "Boy", "Girl" };
    public static bool ReadyToUse = true;
    string[] parts;

    public bool ConfigReady { get; private set; }

    /// <summary>Throws on a config whose base character it does not know.</summary>
    public static CharacterGenerator CreateWithConfig(string config) {
        var parts = config.Split('|');
        if (Array.IndexOf(baseCharacters, parts[0]) < 0) {
            throw new FormatException("Unreadable character config: " + config);
        }
        return new CharacterGenerator { parts = parts, ConfigReady = true };
    }

    public GameObject Generate() {
        var character = new GameObject("");
        character.AddComponent<SkinnedMeshRenderer>();
        character.AddComponent<Animation>();
        return Generate(character);
    }

    /// <summary>Rebuilds the given character's parts from the current config.</summary>
    public GameObject Generate(GameObject existing) {
        existing.name = string.Join("|", parts);
        foreach (Transform part in existing.transform) {
            UnityEngine.Object.Destroy(part.gameObject);
        }
        for (int i = 1; i < parts.Length; i++) {
            new GameObject(parts[i]).transform.parent = existing.transform;
        }
        return existing;
    }

    /// <summary>Steps the base character to the next or previous one.</summary>
    public void ChangeCharacter(bool next) {
        int index = Array.IndexOf(baseCharacters, parts[0]) + (next ? 1 : -1) + baseCharacters.Length;
        parts[0] = baseCharacters[index % baseCharacters.Length];
        ConfigReady = true;
    }
}
