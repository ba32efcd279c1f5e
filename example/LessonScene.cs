/*
 * Builds a playable lesson scene in memory. Build loads the named level and steps the engine once,
 * then creates four inactive objects: the managers, the main camera, the lesson's animated object
 * and its audio. It fills in their scripts' fields and activates them, and returns the
 * LessonAudioPlayer so callers can drive and inspect playback.
 */
using UnityEngine;

/// <summary>
/// The engine's part for one lesson scene: loads the level and builds what the scene holds,
/// setting each script's fields on inactive objects before they wake, as a scene does.
/// </summary>
public static class LessonScene {
    /// <summary>
    /// Default character configs handed to NativeCodeManager; the tests compare a generated
    /// character's name with them.
    /// </summary>
    public const string BoyConfig = "Boy|cap|sneakers", GirlConfig = "Girl|bow|sandals";
    /// <summary>
    /// Sample rate of both lesson clips, so a clip holds clipSeconds*44100 samples; 10 s gives
    /// 441000.
    /// </summary>
    const int frequency = 44100;

    public static LessonAudioPlayer Build(string sceneName, float clipSeconds, BuildMode.BuildTypeMode mode = BuildMode.BuildTypeMode.RecorderLesson, bool isMale = true) {
        Application.LoadLevel(sceneName);
        EngineHost.Step();

        var managers = Inactive("Managers");
        managers.AddComponent<LoadingManager>().spinner = new Texture2D(64, 64);
        managers.AddComponent<BuildMode>().buildMode = mode;
        var native = managers.AddComponent<NativeCodeManager>();
        native.isMale = isMale;
        native.boyCharacterConfig = BoyConfig;
        native.girlCharacterConfig = GirlConfig;
        managers.AddComponent<MainMenuManager>().menu = new GameObject("Menu");
        managers.AddComponent<InputManager>();
        managers.AddComponent<LoadCharacterInto>();

        var camera = Inactive("Main Camera");
        camera.transform.position = new Vector3(0, 2, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraOrbitLesson>().orbitIcon = new GameObject("OrbitIcon");

        var lesson = Inactive(sceneName + " Animation");
        // The clip is named for the scene and added under that name, so animation[clip.name] finds
        // its state; it is also the default clip that Play uses.
        var clip = new AnimationClip { name = sceneName };
        var animation = lesson.AddComponent<Animation>();
        animation.AddClip(clip, clip.name);
        animation.clip = clip;
        // Placeholder children whose names are given to the player below, as the character's
        // replacement point and the camera anchor.
        new GameObject("Character").transform.parent = lesson.transform;
        new GameObject("CameraAnchor").transform.parent = lesson.transform;

        var audio = Inactive("Lesson Audio");
        audio.AddComponent<AudioSource>();
        var player = audio.AddComponent<LessonAudioPlayer>();
        player.gameObjectWithAnimation = lesson;
        player.characterToReplaceWithinAnimation = "Character";
        player.cameraAnchorPointName = "CameraAnchor";
        // The cast truncates: 0.04 s gives 1764 samples, and both clips get the same length.
        player.audioForThisLessonBoy = AudioClip.Create(sceneName + " Boy", (int)(clipSeconds * frequency), 1, frequency, false);
        player.audioForThisLessonGirl = AudioClip.Create(sceneName + " Girl", (int)(clipSeconds * frequency), 1, frequency, false);

        // Activation follows this array's order, so the managers, camera and lesson object are
        // active before the audio object's LessonAudioPlayer wakes last.
        foreach (var gameObject in new[] { managers, camera, lesson, audio }) {
            gameObject.SetActive(true);
        }
        return player;
    }

    static GameObject Inactive(string name) {
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject;
    }
}
