/*
 * Holds the ordered scene lists for the two lesson builds and the player's position in them. The
 * position is stored in PlayerPrefs under "LessonModeIndex", where -1 means lesson mode is off.
 * BuildMode decides which list is used. Entries may carry a "?" with arguments or an
 * EchoGame-/TabGame- prefix, which LoadingManager.FindAndRunScene turns into a real scene plus
 * context. Next, current and previous navigation index into the list and pass the entry to
 * FindAndRunScene, which writes the index again through LookupIndex. IsAvailableToFree decides
 * which recorder scenes LoadingManager swaps for the upsell scene.
 */
using UnityEngine;

class LessonManager : SingletonScript<LessonManager> 
{
    //needs to be in sync with lization_mastertablefile
    public static string[] guitarSceneList = new string[] {   
        "EG_L01_001_005",
        "EG_L01_006_AmpVideo",
        "EG_L01_009",
        "EG_L01_010_GuitarVideo",
        "GuitarPuzzleGame",
        "VUMeterGuitarGame",
        "EG_L01_013_015a",
        "EG_L01_015b",
        "EG_L01_016_017a",
        "EG_L01_017b",
        "EG_L01_018",
        "EG_L01_019a",
        "TuningGame",
        "EG_L01_019d_021",
        "EG_L01_022",
        "EG_L01_023",
        "EG_L01_026a",
        "EG_L01_026b",
        "EG_L01_026c",
        "EG_L01_027_028a",
        "EG_L01_028b",
        "EG_L01_028c",
        "EG_L01_029_31",
        "EG_L01_036_041",
        "EG_L01_045_047",
        "EG_L01_048a",
        "EG_L01_048b",
        "EG_L01_049_050a",
        "EG_L01_050b",
        "EG_L01_051_052a",
        "EG_L01_052b",
        "EG_L01_054",
        "EG_L01_055_056",
        "EG_L01_057",
        "TabGame-GTR_L01_041_Learn_G",
        "EG_L01_060a",
        "EG_L01_060b",
        "EG_L01_061_062a",
        "EG_L01_063",
        "TabGame-GTR_L01_064_Learn_C",
        "TabGame-GTR_L01_065b_Learn_CG",
        "EG_L01_065d",
        "EG_L01_066_067a",
        "EG_L01_067b",
        "EG_L01_068_71a",
        "EG_L01_071b_073",
        "EG_L01_074",
        "EG_L01_075",
        "TabGame-GTR_L01_076_Learn_D7",
        "EG_L01_077",
        "ChordGame?0",
        "EG_L01_079_080",
        "EG_L01_081",
        "EG_L01_082",
        "EG_L01_083",
        "EG_L01_084_085",
        "EG_L01_086",
        "EG_L01_087_089",
        "EG_L01_090",
        "TabGame-GTR_L01_090b_Learn_Everything",
        "ChordGame?1",
        "ChordGame?2",
        "EG_L01_095_097",
        "TabGame-Riff_01",
        "EG_L01_099_100",
        "EG_L01_101_RecapVideo",
        "EG_L01_109_111",
        "EG_L01_Conclusion",
    };

    /// <summary>
    /// Order matters, because stored indexes point into this array and LookupIndex returns the
    /// first entry containing a name. Text after "?" is arguments, e.g.
    /// "EchoGame-HotCrossBuns?LessonSongMode" loads EchoGameScene with song "HotCrossBuns" in song
    /// mode. "LessonL00_D03" is the free cut-off used by IsAvailableToFree.
    /// </summary>
    public static string[] recorderSceneList = new string[] {   
        "LessonL00_IntroIntro_001",
        "LessonL00_IntroIntro_002",
        "PinwheelGame",
        "LessonL00_IntroIntro_004",
        "LessonL00_IntroRecorderFlythrough",
        "PuzzleGame",
        "LessonL00_A01",
        "LessonL00_A02",
        "LessonL00_A03a",
        "LessonL00_A03b",
        "LessonL00_A03c",
        "LessonL00_A03d",
        "LessonL00_A03e",
        "LessonL00_A03f",
        "LessonL00_A03g",
        "LessonL00_A03h",
        "LessonL00_A03i",
        "LessonL00_A04",
        "LessonL00_Ba",
        "LessonL00_Bb",
        "LessonL00_C01aa",
        "LessonL00_C01ab",
        "LessonL00_C01ac",
        "LessonL00_C01b",
        "VUMeterRecorderGame",
        "LessonL00_C02",
        "CupGame",
        "LessonL00_Da",
        "LessonL00_Db",
        "LessonL00_Dc",
        "LessonL00_Dd",
        "LessonL00_De",
        "LessonL00_Df",
        "LessonL00_Dg",
        "LessonL00_D02",
        "EchoGame-REC_L00_G01?ShowFirstTimeDialog",
        "LessonL00_D03",
        "EchoGame-REC_L00_G02",
        "LessonL00_Ea",
        "LessonL00_Eb",
        "LessonL00_Ec",
        "LessonL00_Ed",
        "LessonL00_E02",
        "EchoGame-REC_L00_A01",
        "LessonL00_E03",
        "EchoGame-REC_L00_A02",
        "LessonL00_Fa",
        "LessonL00_Fb",
        "LessonL00_Fc",
        "LessonL00_F02",
        "EchoGame-REC_L00_B01",
        "LessonL00_F03",
        "EchoGame-REC_L00_B02",
        "LessonL00_F04",
        "EchoGame-HotCrossBuns?LessonSongMode",
        "LessonL00_REC01_Review",
        "LessonL00_Conclusion",
        "LessonL02_001",
        "EchoGame-REC_L02_02b_BAG?PlaySpecialClip",
        "LessonL02_003A",
        "LessonL02_003B",
        "EchoGame-REC_L02_04_C",
        "LessonL02_005",
        "EchoGame-REC_L02_06_CBAG",
        "LessonL02_007A",
        "LessonL02_007B",
        "LessonL02_007C",
        "EchoGame-REC_L02_08_C4",
        "LessonL02_009A",
        "LessonL02_009B",
        "EchoGame-REC_L02_10_CBAGC",
        "LessonL02_011A",
        "LessonL02_011B",
        "LessonL02_012",
        "EchoGame-REC_L02_13_D",
        "LessonL02_014",
        "EchoGame-REC_L02_15_CDBAGC",
        "LessonL02_016",
        "LessonL02_017",
        "EchoGame-REC_L02_18_E",
        "LessonL02_019",
        "EchoGame-REC_L02_20_CDEGABC",
        "LessonL02_021A",
        "LessonL02_021B",
        "LessonL02_022B",
        "EchoGame-REC_L02_23_F",
        "LessonL02_024",
        "EchoGame-REC_L02_25_Cscale",
        "LessonL02_026",
        "LessonL02_028",
        "EchoGame-OdeToJoy?LessonSongMode",
        "LessonL02_030A",
        "ShowcaseRecorder?PlaySpecialClip",
        "LessonL02_030C",
        "LessonL02_Conclusion",
    };

    /// <summary>
    /// Any non-negative index counts as lesson mode; -1 is also returned when the key was never
    /// written.
    /// </summary>
    public static bool InLessonMode() {
        return PlayerPrefs.GetInt("LessonModeIndex",-1)>=0;
    }
    public static int LessonIndex() {
        return PlayerPrefs.GetInt("LessonModeIndex",-1);
    }
    /// <summary>
    /// Stores the value as given, with no range check; navigation wraps it later with a modulo.
    /// </summary>
    public static void SetLessonIndex(int newIndex) {
        PlayerPrefs.SetInt("LessonModeIndex",newIndex);
    }
    public static void EndLessonMode() {
        PlayerPrefs.SetInt("LessonModeIndex",-1);
    }

    /// <summary>
    /// Backing up from the first recorder intro scene goes to the dressing room. Otherwise it walks
    /// back from the stored index and skips Game, PlayAlong, RecorderFlythrough and Video entries,
    /// so it lands on a narrated scene. E.g. from index 6 (LessonL00_A01), index 5 PuzzleGame and
    /// index 4 the flythrough are skipped, and index 3 loads. A Conclusion entry stops without
    /// loading anything, so backing up never crosses into the previous lesson.
    /// </summary>
    public static void RunPreviousScene() {
        string[] currentSceneList = SingletonScript<BuildMode>.i.buildMode == BuildMode.BuildTypeMode.GuitarLesson ? guitarSceneList : recorderSceneList;
        string currentScene = Application.loadedLevelName;
        if (currentScene=="LessonL00_IntroIntro_001") {
            SingletonScript<LoadingManager>.i.ReplaceScene(SingletonScript<BuildMode>.i.DressingRoomScene(), false);
            return;
        }

        int newPos = LessonIndex()-1;
        while (newPos>=0) {
            // newPos is non-negative here, so the modulo only wraps indexes at or past the list
            // length.
            string nextScene = currentSceneList[newPos % currentSceneList.Length];
            if (nextScene.Contains("Game") || nextScene.Contains("PlayAlong") || nextScene.Contains("RecorderFlythrough") || nextScene.Contains("Video")) {
                newPos--;
                continue;
            }
            if (nextScene.Contains("Conclusion")) {
                return; // No previous scene.
            }
            SetLessonIndex(newPos);
            SingletonScript<LoadingManager>.i.FindAndRunScene(nextScene,true);
            return;
        }
        //Got here, so didn't really go back any.
        SingletonScript<LoadingManager>.i.ReplaceScene(SingletonScript<BuildMode>.i.DressingRoomScene(),false);
    }

    //Warning: Weird hack since we added many more games, etc.
    //Anything up to LESSON D03 is allowed, and the rest of the lesson is still locked with the upsell screen.
    public static bool IsAvailableToFree(string name) {
        // Every scene is free in the guitar build. For recorder builds, the position of
        // "LessonL00_D03" is the cut-off. A name equal to a list entry at or after it is locked,
        // including D03 itself, while names not in the list are free. If D03 were missing, the
        // threshold would stay 0 and every listed scene would be locked.
        string[] sl = LessonManager.recorderSceneList;
        var stopString = "LessonL00_D03";
        if (SingletonScript<BuildMode>.i.buildMode == BuildMode.BuildTypeMode.GuitarLesson) {
            return true;
        }
        int count = sl.Length;
        int freeThreshold = 0;
        for (var i=0; i<count; i++) {
            if (sl[i].Equals(stopString)) {
                freeThreshold = i;
                break;
            }
        }
        for (var i = 0; i < count; i++) {
            if (sl[i].Equals(name) && i >= freeThreshold) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Reloads the entry at the stored index, or the dressing room when lesson mode is off. The
    /// modulo wraps an index equal to the list length back to entry 0.
    /// </summary>
    public static void RunCURRENTLessonScene() {
        int lessonIndex = LessonIndex();
        string[] currentLessonSceneList = SingletonScript<BuildMode>.i.buildMode == BuildMode.BuildTypeMode.GuitarLesson ? guitarSceneList : recorderSceneList;

        Debug.Log("loading lesson scene with index: "+lessonIndex);
        string nextSceneCURRENT = SingletonScript<BuildMode>.i.DressingRoomScene();
        if (lessonIndex >= 0) {
            nextSceneCURRENT = currentLessonSceneList[lessonIndex % currentLessonSceneList.Length];
        }
        Debug.Log("Current lesson scene when I am coming from "+Application.loadedLevelName + " is " + nextSceneCURRENT);
        SingletonScript<LoadingManager>.i.FindAndRunScene(nextSceneCURRENT, true);
    }

    /// <summary>
    /// If lesson mode was ended, the position is recovered from the current scene name. If that
    /// also fails, -1 increments to 0 and the first entry loads. The incremented index is saved and
    /// then wrapped, so going past the last entry returns to the first.
    /// </summary>
    public static void RunNextLessonScene() {

        int lessonIndex = LessonIndex();
        if (lessonIndex==-1) { //This means we just exited
            lessonIndex = SingletonScript<LoadingManager>.i.LookupIndex(Application.loadedLevelName);
        }
        lessonIndex++;
        SetLessonIndex(lessonIndex);
        string[] currentSceneList = SingletonScript<BuildMode>.i.buildMode == BuildMode.BuildTypeMode.GuitarLesson ? guitarSceneList : recorderSceneList;

        // FindAndRunScene then stores the index again, based on where this entry's text is first
        // found in the list.
        string nextScene = currentSceneList[lessonIndex % currentSceneList.Length];
        Debug.Log("Next scene after "+Application.loadedLevelName+" is "+nextScene);
        SingletonScript<LoadingManager>.i.FindAndRunScene(nextScene,true);
    }
}
