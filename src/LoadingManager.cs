/*
 * Loads scenes and passes a string-to-object context to each one. Every helper except
 * ReplaceSceneAsync ends in ReplaceScene, which installs the given dictionary as
 * currentSceneContext so scripts in the incoming scene can read it with GetContext. PushScene puts
 * the current scene name and its dictionary on a stack, and PopScene takes the last entry and
 * loads it. FindAndRunScene turns lesson-list entries like "EchoGame-Song?Arg" into a real scene
 * name plus context and records the lesson index. OnGUI draws a rotating spinner while
 * showLoadingIndicator is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadingManager : SingletonScript<LoadingManager> {
	
    //This class handles all of the scene swaps generically,
    //and assists the rest of the team with handling both a back stack (push/pop scene)
    //and passing context to the new scenes (PAG Game mode, custom audio, custom behavior to and from the puzzle games, etc)
    
    
    public delegate void GetContextCallback (object value);
    
    /// <summary>
    /// Selects, inside ReplaceScene, between a blocking LoadLevel and the async coroutine.
    /// </summary>
    public bool asynchronousLoading = false;
    public int nextLessonNumber;
    /// <summary>
    /// Read by OnGUI every frame. ReplaceScene sets it, and it is cleared by OnLevelWasLoaded and
    /// LessonAudioPlayer.ReadyToBegin.
    /// </summary>
    bool _showLoadingIndicator=false;
    public bool showLoadingIndicator {
        get{ return _showLoadingIndicator; }
        set{ _showLoadingIndicator = value; }
    }
    /// <summary>
    /// OnGUI reads its size whenever the indicator is shown, so it has to be assigned.
    /// </summary>
    public Texture2D spinner;
    public bool showCustomAd=true;
    public bool showDressingRoomTitle=true;

    /// <summary>
    /// A stack entry holding a scene name and the context to restore. The context may be null, and
    /// ReplaceScene turns null into an empty dictionary.
    /// </summary>
    class SceneContext {
        public SceneContext(string sceneName, Dictionary<string,object> context) {
            this.sceneName = sceneName;
            this.context = context;
        }
        public string sceneName;
        public Dictionary<string,object> context;
    }
    /// <summary>
    /// The top of the stack is the last element.
    /// </summary>
    List<SceneContext> sceneStack = new List<SceneContext>();
    /// <summary>
    /// PushScene stacks this dictionary object itself, before ReplaceScene broadcasts SaveContext,
    /// so anything written with SetContext during that broadcast ends up in the stacked entry.
    /// </summary>
    Dictionary<string,object> currentSceneContext = new Dictionary<string, object>();

    public int StackHeight() {
        return sceneStack.Count;
    }

    public void ClearSceneStack() {
        sceneStack.Clear();
    }
    
    public void RemoveContext(string key) {
        currentSceneContext.Remove(key);
    }

    public void SetContext(string key, object value) {
        if (currentSceneContext==null) {
            Debug.LogError("How did this become null?");
        }
        currentSceneContext[key] = value;
    }
    
    /// <summary>
    /// The callback runs only when the key exists, so callers keep their own defaults for missing
    /// keys.
    /// </summary>
    public void GetContext(string key, GetContextCallback callback) {
        if (currentSceneContext==null) { // Happens at first load... returns the current context for the scene
            return;
        }
        if (currentSceneContext.ContainsKey(key)) {
            callback(currentSceneContext[key]);
        }
    }
    
    public override void OnLevelWasLoaded() {
        showLoadingIndicator = false;
    }
    
    public Dictionary<string,object> CreateContext(string key, object val) {
        var rv = new Dictionary<string, object>();
        rv[key] = val;
        return rv;
    }

    public Dictionary<string,object> CreateEchoGameSongContext(string songFilename, SingletonPAGGameScript.GameMode gameMode) {
        Dictionary<string,object> rv = new Dictionary<string, object>();
        rv["Mode"] = gameMode;
        rv["SongFilename"] = songFilename;
        return rv;
    }

    /// <summary>
    /// Queues a return target without leaving the current scene, so a later PopScene goes there.
    /// </summary>
    public void PushSceneWithoutPlayingIt(string name, Dictionary<string,object> context=null) {
        sceneStack.Add(new SceneContext(name,context));
    }

    public void PushScene(string name, Dictionary<string,object> context) {
        sceneStack.Add(new SceneContext(Application.loadedLevelName, currentSceneContext));
        ReplaceScene(name, context, true);
    }
    
    public void PushScene(string name) {
        PushScene(name, null);
    }

    public void ReloadScene(Dictionary<string,object> context) {
        ReplaceScene(Application.loadedLevelName, context, true);
    }
    /// <summary>
    /// Keeps the current dictionary and its values; the overload above replaces it.
    /// </summary>
    public void ReloadScene() {
        ReplaceScene(Application.loadedLevelName, currentSceneContext, true);
    }

    /// <summary>
    /// Android is checked first, so it always gets its own help scene whatever the build mode.
    /// </summary>
    public void PushFAQScene() {
        if (Application.platform==RuntimePlatform.Android) {
            PushScene("FAQAndroidHelpScene");
        } else if (SingletonScript<BuildMode>.i.buildMode == BuildMode.BuildTypeMode.GuitarLesson) {
            PushScene("FAQHelpGuitarLessonScene");
        } else if (SingletonScript<BuildMode>.i.buildMode == BuildMode.BuildTypeMode.RecorderLesson) {
            PushScene("FAQHelpRecorderLessonScene");
        } else if (SingletonScript<BuildMode>.i.UsesKeyboard()) {
            PushScene("FAQHelpPianoScene");
        } else {
            PushScene("FAQHelpScene");
        }
    }

    public int SceneStackSize() {
        return sceneStack.Count;
    }
    /// <summary>
    /// On an empty stack, the dressing room is inserted and then popped. Names containing "?" are
    /// lesson-list entries, so they go through FindAndRunScene in lesson mode to parse their
    /// arguments, and their stored context is not used.
    /// </summary>
    public void PopScene() {
        if (sceneStack.Count==0) {
            Debug.LogError("Scene stack underflow!! Inserting DressUp.");
            sceneStack.Add(new SceneContext(SingletonScript<BuildMode>.i.DressingRoomScene(),null));
        }
        SceneContext nextContext = sceneStack[sceneStack.Count-1];
        sceneStack.RemoveAt(sceneStack.Count-1);
        Debug.Log("Removing "+Application.loadedLevelName+" and popping to: "+nextContext.sceneName);
        if (nextContext.sceneName.Contains("?")) {
            FindAndRunScene(nextContext.sceneName, true);
        } else {
            ReplaceScene(nextContext.sceneName, nextContext.context, true);
        }
    }

    //Main method for loading a new scene
    public void ReplaceScene(string name, Dictionary<string,object> context, bool showLoadingArrows=true) {
        // A request made during an ongoing load is dropped. After that, the order is: SaveContext
        // broadcast, upsell substitution when lesson content isn't purchased, an analytics event
        // (a separate event name for "LessonL0" scenes), then context installation and load.
        if (Application.isLoadingLevel) {
            Debug.LogWarning("Already loading a new level");
            return;
        }
        //Send a message to all scripts that allows them to save any work they have in progress.
        Script.SendMessageToGameObjects("SaveContext");

        if (!NativeCodeManager.i.purchaseLessonContent && !LessonManager.IsAvailableToFree(name)) {
            name = "UpsellScene";
        }

        var analyticsParameters = new Dictionary<string,string>();
        analyticsParameters["scene"] = name;
        if (name.StartsWith("LessonL0")) { FlurryAnalytics.logEventWithParameters("SceneChangeLesson", analyticsParameters, false); }
        else { FlurryAnalytics.logEventWithParameters("SceneChange", analyticsParameters, false); }
        // The context is installed before the load starts so the new scene's scripts find it when
        // they ask for it.
        currentSceneContext = context == null ? new Dictionary<string,object>() : context;
        if (!asynchronousLoading) {
            showLoadingIndicator = showLoadingArrows;
            Application.LoadLevel(name);
        } else {
            StartCoroutine(LoadLevelCoroutine(name, showLoadingArrows));
        }
    }

    public void ReplaceSceneAsync(string name) {
        StartCoroutine(LoadLevelCoroutine(name, false));
    }

    public void ReplaceScene(string name, bool showLoadingArrows=true) {
        ReplaceScene (name, null, showLoadingArrows);
    }

    /// <summary>
    /// Shows the indicator, then checks once at each frame end until the load completes;
    /// OnLevelWasLoaded hides it.
    /// </summary>
    IEnumerator LoadLevelCoroutine(string name, bool showLoadingArrows) {
        showLoadingIndicator = showLoadingArrows;

        // Start an asynchronous operation to load the scene
        AsyncOperation async = Application.LoadLevelAsync(name);

        // While the asynchronous operation to load the new scene is not yet complete, continue waiting until it's done.
        while (!async.isDone) { yield return new WaitForEndOfFrame(); }

        yield break;
    }

    /// <summary>
    /// The matrix moves the origin to the screen center and rotates 270° per second, so the texture
    /// drawn centered on that origin spins in place; after 2 s it has turned 540°, which shows as
    /// 180°.
    /// </summary>
    public void OnGUI() {
        if (! showLoadingIndicator) {
            return;
        }
        int spinnerSize = spinner.height;
        int spinnerWidth = spinner.width;
        GUI.matrix = Matrix4x4.TRS (new Vector3(Screen.width/2f, Screen.height/2f),
           Quaternion.Euler(new Vector3(0,0,(Time.time)*270.0f)), Vector3.one);
        GUI.DrawTexture(new Rect(-spinnerWidth/2f,-spinnerSize/2f,spinnerWidth,spinnerSize),spinner);

    }

    public void FindAndRunScene(string nextScene, bool engageLessonMode) {
        // Only the first "?" splits, and the arguments split on "&". For example,
        // "EchoGame-REC_L00_G01?ShowFirstTimeDialog" becomes EchoGameScene with
        // Mode=LessonExerciseMode, SongFilename="REC_L00_G01" and ShowFirstTimeDialog=true.
        string[] splitScene = nextScene.Split(new char[] {'?'}, 2);

        string scene = splitScene[0];
        string[] args = new string[0];
        if (splitScene.Length>1) {
            args = splitScene[1].Split('&');
        }
        
        Dictionary<string, object> context = new Dictionary<string, object>();
        if (scene.Contains("ChordGame")) {
            //this is where chordgame mode matters for differentiating free recorder lesson progressions
            if (args.Length<1) {
                Debug.LogWarning("Bad chord game progression data");
            }
            // The first argument is the chord game mode number, so "ChordGame?2" gives
            // Mode=(ChordGameMode)2.
            int mode = int.Parse(args[0]);
            ChordGameManager.ChordGameMode chordGameMode = (ChordGameManager.ChordGameMode)mode;
            context = CreateContext("Mode",chordGameMode);
        }
        if (scene.Contains("EchoGame-")) {
            var song = scene.Substring("EchoGame-".Length);
            var gameMode = SingletonPAGGameScript.GameMode.LessonExerciseMode;
            scene = "EchoGameScene";
            foreach (var arg in args) {
                if (arg.Contains("LessonSongMode")) {
                    gameMode = SingletonPAGGameScript.GameMode.LessonSongMode;
                }
            }
            context = CreateEchoGameSongContext(song,gameMode);
        }

        if (scene.Contains("TabGame-")) {
            var song = scene.Substring("TabGame-".Length);
            var gameMode = SingletonPAGGameScript.GameMode.LessonExerciseMode;
            scene = "GuitarTabPAG";
            foreach (var arg in args) {
                if (arg.Contains("LessonSongMode")) {
                    gameMode = SingletonPAGGameScript.GameMode.LessonSongMode;
                }
            }
            context = CreateEchoGameSongContext(song,gameMode);
        }


        // Every argument is also added as a key set to true, including a ChordGame mode number
        // such as "0".
        foreach (var arg in args) {
            context.Add(arg,true);
        }
        if (engageLessonMode) {
            // The lookup uses the full entry with its "?" suffix, because list entries keep their
            // arguments.
            int lessonIndex = LookupIndex(nextScene);
            Debug.Log("Looking up lesson index of <"+scene+"> ("+nextScene+"), setting to:"+lessonIndex);
            LessonManager.SetLessonIndex(lessonIndex);
        }
        ReplaceScene(scene,context,false);
    }

    /// <summary>
    /// Matches by substring, and the first entry containing the name wins; e.g. "LessonL02_003"
    /// finds "LessonL02_003A". It returns -1 when nothing matches, which SetLessonIndex stores as
    /// lesson mode off.
    /// </summary>
    public int LookupIndex(string nextScene) {
        string[] theSceneList = SingletonScript<BuildMode>.i.buildMode == BuildMode.BuildTypeMode.GuitarLesson ? LessonManager.guitarSceneList : LessonManager.recorderSceneList;
        for (var i=0; i<theSceneList.Length; i++) {
            string name = theSceneList[i];
            if (name.Contains(nextScene)) {
                // Convert to numeric index for convience
                return i;
            }
        }
        return -1;
    }
}
