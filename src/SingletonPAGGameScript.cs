using UnityEngine;

/// <summary>
/// The play-along games (EchoGame, GuitarTab), played as a lesson exercise or as a lesson song.
/// </summary>
public class SingletonPAGGameScript : Script {
    public enum GameMode {
        LessonExerciseMode,
        LessonSongMode
    }
}
