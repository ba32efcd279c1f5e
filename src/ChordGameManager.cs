using UnityEngine;

/// <summary>
/// Runs the chord game; the scene lists pick its progression by number (ChordGame?0..2).
/// </summary>
public class ChordGameManager : SingletonScript<ChordGameManager> {
    public enum ChordGameMode {
        FirstProgression,
        SecondProgression,
        ThirdProgression
    }
}
