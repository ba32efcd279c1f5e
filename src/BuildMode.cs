/*
 * Holds which app variant runs, and LessonScene sets it per scene; only PianoLesson reports using
 * a keyboard, and every mode names the same dressing-room scene.
 */
using UnityEngine;

/// <summary>
/// Which app this build is.
/// </summary>
public class BuildMode : SingletonScript<BuildMode> {
    public enum BuildTypeMode {
        RecorderLesson,
        GuitarLesson,
        PianoLesson,
        SongPlayer
    }

    public BuildTypeMode buildMode = BuildTypeMode.RecorderLesson;

    public bool UsesKeyboard() {
        return buildMode == BuildTypeMode.PianoLesson;
    }

    public string DressingRoomScene() {
        return "DressUp";
    }
}
