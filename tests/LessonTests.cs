/*
 * Each test builds a lesson scene with LessonScene.Build, steps frames through the inherited
 * Frames helper, and checks the engine objects' state. That state covers the generated character,
 * the audio and animation clocks, saved PlayerPrefs and the loaded level. Tests that build a
 * second scene call EngineHost.Reset first, and Character() demands exactly one generated
 * character.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Lesson playback and the user's character, on a lesson scene built as the example builds it.</summary>
public class LessonTests : World {

    /// <summary>
    /// Single throws on zero or several matches, so each call also asserts that exactly one object
    /// with a SkinnedMeshRenderer exists; the placeholder child has none.
    /// </summary>
    static GameObject Character() {
        return UnityEngine.Object.FindObjectsOfType<SkinnedMeshRenderer>().Single().gameObject;
    }

    [Fact]
    public void LessonStartPutsTheCharacterInAndPlays() {
        var player = LessonScene.Build("LessonL00_A01", 10, isMale: false);
        var lessonAnimation = player.gameObjectWithAnimation.GetComponent<Animation>();
        var placeholder = player.gameObjectWithAnimation.transform.FindChild("Character");
        // Set true before any frame, so the later assertion shows that starting the lesson cleared
        // it.
        SingletonScript<LoadingManager>.i.showLoadingIndicator = true;
        Frames(10);

        // The placeholder has been destroyed, and == null is true for a destroyed Object.
        Assert.True(placeholder == null);
        var animation = Character().GetComponent<Animation>();
        Assert.Equal(LessonScene.GirlConfig, Character().name);
        Assert.Same(lessonAnimation.clip, animation.clip);
        Assert.Contains(animation, player.syncedAnims);
        var state = animation[animation.clip.name];
        Assert.True(state.enabled);
        Assert.Equal(lessonAnimation[animation.clip.name].time, state.time);
        // Precision 2: the character's animation clock matches the audio time to two decimals.
        Assert.Equal(player.GetTime(), state.time, 2);
        var audio = player.GetComponent<AudioSource>();
        Assert.Same(player.audioForThisLessonGirl, audio.clip);
        Assert.True(audio.isPlaying);
        Assert.False(SingletonScript<LoadingManager>.i.showLoadingIndicator);
        Assert.True(RenderSettings.fog);
        Assert.Equal(FogMode.Linear, RenderSettings.fogMode);
        Assert.Equal(new[] { 15f, 25f }, new[] { RenderSettings.fogStartDistance, RenderSettings.fogEndDistance });

        EngineHost.Reset();
        player = LessonScene.Build("LessonL00_A01", 10);
        // Renamed after Build but before any frame, so the replacement point sought is Nobody; the
        // test then expects the error, no character, and audio playing regardless.
        player.characterToReplaceWithinAnimation = "Nobody";
        Frames(2);
        Assert.Contains("Error: Missing character replacement point. Expected one named: Nobody", Log);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<SkinnedMeshRenderer>());
        Assert.True(player.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void TheSavedCharacterIsBuiltElseTheGenderDefault() {
        LessonAudioPlayer player = null;
        // A readable saved config is built as saved; one whose base character is unknown falls
        // back to the boy default, since isMale is left true. The key is the current user followed
        // by GeneratedCharacter.
        foreach (var (saved, built) in new[] { ("Girl|cap", "Girl|cap"), ("Robot|cap", LessonScene.BoyConfig) }) {
            EngineHost.Reset();
            PlayerPrefs.SetString("ann" + "GeneratedCharacter", saved);
            player = LessonScene.Build("LessonL00_A01", 10);
            // Set after Build but before the frames in which the character is loaded.
            SingletonScript<NativeCodeManager>.i.currentUser = "ann";
            Frames(2);
            Assert.Equal(built, Character().name);
        }

        var character = Character();
        int synced = player.syncedAnims.Count;
        SingletonScript<NativeCodeManager>.i.isMale = false;
        SingletonScript<LoadCharacterInto>.i.LoadDefaultForGender();
        Frames(1);
        // Changing gender rebuilds the same object in place and adds no synced animation.
        Assert.Same(character, Character());
        Assert.Equal(LessonScene.GirlConfig, character.name);
        Assert.Equal(synced, player.syncedAnims.Count);
    }

    [Fact]
    public void TheEndOfTheLessonLoadsTheNextOnce() {
        // A 1 s clip; the test expects 40 frames to reach its end.
        LessonScene.Build("LessonL00_A01", 1);
        Frames(40);
        Assert.Equal(1, PlayerPrefs.GetInt("Finished_LessonL00_A01", 0));
        Assert.Equal("LessonL00_A02", Application.loadedLevelName);
        // Moving on to LessonL00_A02 leaves the lesson index at 7, the value the seeking test sets
        // for that scene.
        Assert.Equal(7, LessonManager.LessonIndex());
        // Frames keep passing after the clip ends, yet the next scene is requested only once.
        Assert.Single(Regex.Matches(Log, "Next scene after"));

        // Clips this short are silence files: the scene stays.
        EngineHost.Reset();
        // 0.04 s is 1764 samples.
        LessonScene.Build("LessonL00_A01", 0.04f);
        Frames(20);
        Assert.Equal("LessonL00_A01", Application.loadedLevelName);
        Assert.False(PlayerPrefs.HasKey("Finished_LessonL00_A01"));
    }

    [Fact]
    public void SeekingMovesAudioAndAnimationsAndBacksUpBeforeTheStart() {
        LessonManager.SetLessonIndex(7);
        var player = LessonScene.Build("LessonL00_A02", 5);
        Frames(2);
        player.SetTime(2.5f);
        Assert.Equal(2.5f, player.GetTime());
        Assert.Equal(2, player.syncedAnimStates.Count);
        Assert.All(player.syncedAnimStates, state => Assert.Equal(2.5f, state.time));

        // A time before the start backs up to the previous lesson scene.
        Assert.Equal("LessonL00_A01", After(() => player.SetTime(-1)));

        // 60 s is past the 5 s clip; the player and every synced state end at the clip's end,
        // checked to four decimals.
        player.SetTime(60);
        Assert.Equal(5f, player.GetTime(), 4);
        Assert.All(player.syncedAnimStates, state => Assert.Equal(5f, state.time));
    }

    [Fact]
    public void AnimationSpeedFollowsTheAudio() {
        var player = LessonScene.Build("LessonL00_A01", 20);
        Frames(2);
        player.SetTime(10);
        // An animation 0.5 s behind the audio is sped up to 1.45, and one 2 s ahead is slowed to
        // 1/1.9, about 0.526, both checked to two decimals.
        foreach (var (ahead, speed) in new[] { (-0.5f, 1.45f), (2f, 1 / 1.9f) }) {
            player.syncedAnimStates[0].time = player.GetTime() + ahead;
            Frames(1);
            Assert.All(player.syncedAnimStates, state => Assert.Equal(speed, state.speed, 2));
        }
    }

    [Fact]
    public void PausingOrbitsTheCameraAndPlayingResumesFromTheAudio() {
        var player = LessonScene.Build("LessonL00_A01", 20);
        player.enableSpinnyModeWhenPaused = true;
        Frames(10);
        var audio = player.GetComponent<AudioSource>();
        var camera = Camera.main.transform;
        var home = camera.position;
        // While the lesson plays, the orbit icon is shown.
        Assert.True(SingletonScript<CameraOrbitLesson>.i.orbitIcon.activeSelf);

        player.TogglePlayPause();
        Frames(5);
        Assert.False(audio.isPlaying);
        Assert.All(player.syncedAnimStates, state => Assert.False(state.enabled));
        // Five paused frames of orbiting move the camera off its position.
        Assert.NotEqual(home, camera.position);

        float pausedAt = player.GetTime();
        player.TogglePlayPause();
        Assert.False(SingletonScript<MainMenuManager>.i.menu.activeSelf);
        Assert.True(audio.isPlaying);
        // Exact equality: resuming puts the camera back where it was, as CameraOrbitLesson.TurnOff
        // does.
        Assert.Equal(home, camera.position);
        // The states resume enabled at the time the audio was paused.
        Assert.All(player.syncedAnimStates, state => Assert.True(state.enabled && state.time == pausedAt));
    }
}
