/*
 * Checks how LessonManager and LoadingManager pick, gate and load scenes, starting from a lesson
 * scene that LessonScene.Build sets up on the freshly reset world. Most checks go through After,
 * which makes one request, runs one frame and reads the loaded level name. Each test changes
 * shared state (build mode, purchase flag, lesson index, context) and keeps it for its later
 * asserts, so the order of steps inside a test matters.
 */
using UnityEngine;
using Xunit;
using Mode = BuildMode.BuildTypeMode;

/// <summary>Lesson navigation and scene loading, from a lesson scene built as the example builds it.</summary>
public class SceneTests : World {
    readonly LoadingManager loading;

    public SceneTests() {
        // The lesson scene is built before the LoadingManager singleton is read, so the field
        // refers to the manager of that scene.
        LessonScene.Build("LessonL00_A01", 100);
        loading = SingletonScript<LoadingManager>.i;
    }

    [Fact]
    public void LessonNavigationFollowsTheSceneLists() {
        Assert.Equal("LessonL00_A02", After(LessonManager.RunNextLessonScene));
        // Setting the index to the last recorder entry and then moving next wraps around to index
        // 0 and its intro scene.
        LessonManager.SetLessonIndex(LessonManager.recorderSceneList.Length - 1);
        Assert.Equal("LessonL00_IntroIntro_001", After(LessonManager.RunNextLessonScene));
        Assert.Equal(0, LessonManager.LessonIndex());
        // The asserts expect index 7 to go back to DressUp.
        LessonManager.SetLessonIndex(7);
        Assert.Equal("DressUp", After(LessonManager.RunPreviousScene));

        // Back from A01 past PuzzleGame and the flythrough.
        LessonManager.SetLessonIndex(6);
        Assert.Equal("LessonL00_IntroIntro_004", After(LessonManager.RunPreviousScene));
        Assert.Equal(3, LessonManager.LessonIndex());
        // The asserts expect moving back from 57 to reach the same intro scene while the index
        // stays at 57.
        LessonManager.SetLessonIndex(57);
        Assert.Equal("LessonL00_IntroIntro_004", After(LessonManager.RunPreviousScene));
        Assert.Equal(57, LessonManager.LessonIndex());

        LessonManager.SetLessonIndex(7);
        // Index 7 is expected to hold A02, which is the current scene while lesson mode is on.
        Assert.Equal("LessonL00_A02", After(LessonManager.RunCURRENTLessonScene));
        // Once lesson mode has ended, both the current and previous requests are expected to lead
        // to DressUp, even after A01 has been loaded directly.
        LessonManager.EndLessonMode();
        Assert.Equal("DressUp", After(LessonManager.RunCURRENTLessonScene));
        Assert.Equal("LessonL00_A01", After(() => loading.ReplaceScene("LessonL00_A01")));
        Assert.Equal("DressUp", After(LessonManager.RunPreviousScene));

        // The guitar build uses its own list. The second call starts from wherever the first one
        // left the index.
        SingletonScript<BuildMode>.i.buildMode = Mode.GuitarLesson;
        LessonManager.SetLessonIndex(4);
        Assert.Equal("EG_L01_009", After(LessonManager.RunPreviousScene));
        Assert.Equal("EG_L01_010_GuitarVideo", After(LessonManager.RunNextLessonScene));
    }

    [Fact]
    public void LockedRecorderScenesLoadTheUpsellUnlessBought() {
        // In the recorder build D03 is locked and gets redirected, while D02 and non-lesson scenes
        // such as Credits load as asked.
        Assert.Equal("UpsellScene", After(() => loading.ReplaceScene("LessonL00_D03")));
        Assert.Equal("LessonL00_D02", After(() => loading.ReplaceScene("LessonL00_D02")));
        Assert.Equal("Credits", After(() => loading.ReplaceScene("Credits")));
        SingletonScript<BuildMode>.i.buildMode = Mode.GuitarLesson;
        Assert.Equal("LessonL00_Eb", After(() => loading.ReplaceScene("LessonL00_Eb")));
        // The recorder build is restored so that the lock applies again. Only the purchase flag
        // then lets D03 load.
        SingletonScript<BuildMode>.i.buildMode = Mode.RecorderLesson;
        SingletonScript<NativeCodeManager>.i.purchaseLessonContent = true;
        Assert.Equal("LessonL00_D03", After(() => loading.ReplaceScene("LessonL00_D03")));
    }

    [Fact]
    public void ReplaceSceneSavesLogsAndLoadsWithTheSpinner() {
        // The Probe catches the SaveContext messages. Across the loop only the two accepted loads
        // send one, which makes two entries in total.
        new GameObject("Probe").AddComponent<Probe>();
        Probe.heard.Clear();
        // The same checks run once for synchronous loading and once for asynchronous loading, and
        // both finish within one frame here.
        foreach (var (asynchronous, scene) in new[] { (false, "DressUp"), (true, "LessonL00_A02") }) {
            loading.asynchronousLoading = asynchronous;
            loading.ReplaceScene(scene);
            // A second request in the same frame is refused with a warning, so the first scene is
            // still the one that loads.
            loading.ReplaceScene("Credits");
            Assert.True(loading.showLoadingIndicator);
            // GUI.matrix is cleared before OnGUI so the test can tell whether the spinner drew
            // anything. It draws only while the indicator flag is set.
            GUI.matrix = default;
            loading.OnGUI();
            Assert.NotEqual(default, GUI.matrix);

            Frames(1);
            Assert.Equal(scene, Application.loadedLevelName);
            Assert.False(loading.showLoadingIndicator);
            GUI.matrix = default;
            loading.OnGUI();
            Assert.Equal(default, GUI.matrix);
        }
        Assert.Equal(new[] { "SaveContext", "SaveContext" }, Probe.heard);
        // Lesson scenes are logged as SceneChangeLesson and other scenes as SceneChange.
        Assert.Contains("[Analytics] SceneChange (scene=DressUp)", Log);
        Assert.Contains("[Analytics] SceneChangeLesson (scene=LessonL00_A02)", Log);
        Assert.Contains("Warning: Already loading a new level", Log);
    }

    [Fact]
    public void TheBackStackReturnsWithTheContext() {
        loading.SetContext("verse", 2);
        // Pushing a scene with a new context replaces the visible context, so "verse" disappears
        // until PopScene brings it back.
        Assert.Equal("Credits", After(() => loading.PushScene("Credits", loading.CreateContext("from", "A01"))));
        Assert.Equal("A01", Context("from"));
        Assert.Null(Context("verse"));
        Assert.Equal("LessonL00_A01", After(loading.PopScene));
        Assert.Equal(2, Context("verse"));
        loading.RemoveContext("verse");
        Assert.Null(Context("verse"));

        // The scene is pushed without loading it. The pop after it loads EchoGameScene, and the
        // "?Replay" argument becomes a true Replay flag.
        loading.PushSceneWithoutPlayingIt("EchoGame-REC_L00_G02?Replay");
        Assert.Equal(1, loading.StackHeight());
        Assert.Equal("EchoGameScene", After(loading.PopScene));
        Assert.Equal(true, Context("Replay"));
        // Popping an empty stack falls back to DressUp and logs an underflow error.
        Assert.Equal("DressUp", After(loading.PopScene));
        Assert.Contains("Error: Scene stack underflow", Log);

        loading.SetContext("verse", 3);
        // The reload starts at once and finishes on the next frame, and the context set just
        // before it survives.
        loading.ReloadScene();
        Assert.True(Application.isLoadingLevel);
        Frames(1);
        Assert.Equal("DressUp", Application.loadedLevelName);
        Assert.Equal(3, Context("verse"));
    }

    [Fact]
    public void FindAndRunSceneTurnsArgumentsIntoContext() {
        // The text after "?" becomes a true flag under its own name. For ChordGame, "2" also
        // selects the ThirdProgression mode.
        Assert.Equal("ChordGame", After(() => loading.FindAndRunScene("ChordGame?2", false)));
        Assert.Equal(ChordGameManager.ChordGameMode.ThirdProgression, Context("Mode"));
        Assert.Equal(true, Context("2"));

        // The part after "-" becomes SongFilename. Passing true here is expected to move the
        // lesson index to 54.
        Assert.Equal("EchoGameScene", After(() => loading.FindAndRunScene("EchoGame-HotCrossBuns?LessonSongMode", true)));
        Assert.Equal("HotCrossBuns", Context("SongFilename"));
        Assert.Equal(SingletonPAGGameScript.GameMode.LessonSongMode, Context("Mode"));
        Assert.Equal(true, Context("LessonSongMode"));
        Assert.Equal(54, LessonManager.LessonIndex());

        // Without an argument the tab game runs in exercise mode and leaves lesson mode off.
        Assert.Equal("GuitarTabPAG", After(() => loading.FindAndRunScene("TabGame-Riff_01", true)));
        Assert.Equal("Riff_01", Context("SongFilename"));
        Assert.Equal(SingletonPAGGameScript.GameMode.LessonExerciseMode, Context("Mode"));
        Assert.False(LessonManager.InLessonMode());
    }

    [Fact]
    public void TheFAQSceneSuitsThePlatformAndTheBuild() {
        // On Android the Android help scene is chosen without looking at the build. On other
        // platforms the build mode decides.
        Application.platform = RuntimePlatform.Android;
        Assert.Equal("FAQAndroidHelpScene", After(loading.PushFAQScene));
        Application.platform = RuntimePlatform.LinuxPlayer;
        foreach (var (mode, scene) in new[] { (Mode.GuitarLesson, "FAQHelpGuitarLessonScene"), (Mode.RecorderLesson, "FAQHelpRecorderLessonScene"), (Mode.PianoLesson, "FAQHelpPianoScene"), (Mode.SongPlayer, "FAQHelpScene") }) {
            SingletonScript<BuildMode>.i.buildMode = mode;
            Assert.Equal(scene, After(loading.PushFAQScene));
        }
    }
}
