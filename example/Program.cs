// Plays one lesson scene on the stand-in engine until it has ended and the next scene has loaded.
// Arguments: [scene] [clip seconds] [RecorderLesson|GuitarLesson|PianoLesson|SongPlayer] [boy|girl]
using System;
using System.Globalization;
using UnityEngine;

string scene = args.Length > 0 ? args[0] : LessonManager.recorderSceneList[0];
float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 3;
var mode = args.Length > 2 ? Enum.Parse<BuildMode.BuildTypeMode>(args[2]) : BuildMode.BuildTypeMode.RecorderLesson;
LessonScene.Build(scene, seconds, mode, args.Length < 4 || args[3] != "girl");

int frameLimit = (int)(seconds / EngineHost.frameStep) + 100;
for (int frame = 0; frame < frameLimit && (Application.loadedLevelName == scene || Application.isLoadingLevel); frame++) {
    EngineHost.Step();
}
Console.WriteLine("Loaded scene: " + Application.loadedLevelName);
