/*
 * Plays a lesson's narration clip and keeps a set of legacy Animation components locked to its
 * playback position. Awake collects the scene animation and an optional second one. Start
 * configures the audio source, hands the scene clip to LoadCharacterInto and asks it to swap in
 * the generated character; that character later adds its own Animation and calls ReadyToBegin,
 * which starts audio and animations together from zero. Seeking goes through SetTime, which moves
 * the audio samples and every animation state to one time, while Update adjusts animation speed to
 * close any drift. When playback nears the clip's end, CheckForEnd records completion and moves to
 * the next lesson scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class LessonAudioPlayer : SingletonScript<LessonAudioPlayer> {
    /// <summary>
    /// When true, pausing turns on the orbit camera and playing turns it off, and StartStuff shows
    /// or hides the orbit icon from this flag.
    /// </summary>
    public bool enableSpinnyModeWhenPaused;
    [HideInInspector]
    public List<Animation> syncedAnims; // Leave this list part of the AudioPLayer
    [HideInInspector]
    public List<AnimationState> syncedAnimStates; // Leave this list part of the AudioPLayer
    public GameObject gameObjectWithAnimation;
    public GameObject teacherWithAnimation; // (Optional, you can have one animation handle both)
    protected AudioSource audio;
    public string characterToReplaceWithinAnimation; // Must exist within the gameObjectWithAnimation object
    public string cameraAnchorPointName;
    public AudioClip audioForThisLessonBoy,audioForThisLessonGirl;
    /// <summary>
    /// Set once by CheckForEnd so that Done runs at most once per scene instance; nothing resets
    /// it.
    /// </summary>
    bool ended = false;


    /// <summary>
    /// Uses the same isMale choice as StartStuff, so the name matches the clip actually assigned to
    /// the audio source.
    /// </summary>
    public string ClipName() {
        return (NativeCodeManager.i.isMale?audioForThisLessonBoy:audioForThisLessonGirl).name;
    }

    public void AddAnimation(Animation a) {
        syncedAnims.Add(a);
    }

    /// <summary>
    /// The lists are created here instead of coming from serialized data. The scene animation is
    /// added first, so it sits at index 0 and its state becomes the reference that Update compares
    /// against the audio.
    /// </summary>
    public void Awake() {
        syncedAnims = new List<Animation>();
        syncedAnimStates = new List<AnimationState>(); 
        AddAnimation(gameObjectWithAnimation.GetComponent<UnityEngine.Animation>());
        if (teacherWithAnimation) {
            Animation teacherAnimation = teacherWithAnimation.GetComponent<UnityEngine.Animation>();
            AddAnimation(teacherAnimation); //Might be a duplicate!
        }
    }

	// Use this for initialization
	public void Start () {
        StartStuff();
        SetupAndSampleFoundAnimations();
	}


    /// <summary>
    /// Starts the state list from scratch, so a character added since the last call is included.
    /// Each default clip is set to loop and to keep animating off-screen, and the final sample
    /// poses everything at its current time.
    /// </summary>
    public void SetupAndSampleFoundAnimations() {
        syncedAnimStates = new List<AnimationState>(); 
        foreach (var anim in syncedAnims) {
            syncedAnimStates.Add(anim[anim.clip.name]);
            anim.wrapMode = WrapMode.Loop;
            anim.playAutomatically = false;
            anim.cullingType = AnimationCullingType.AlwaysAnimate;
        }
        foreach (var anim in syncedAnimStates) {
            anim.enabled=true;
            anim.wrapMode = WrapMode.Loop;
        }
        SampleAnimations();
    }
	
    public void Done() {
        LessonManager.RunNextLessonScene();
    }

    public void ReversedAllTheWay() {
        LessonManager.RunPreviousScene();
    }

    /// <summary>
    /// The scene clip is copied to the generator so the generated character plays the same motion.
    /// If the anchor child isn't found, ReadyToBegin runs at once and the lesson uses only the
    /// scene's own animations; otherwise LoadCharacterInto.Update calls it after the model is
    /// built.
    /// </summary>
    public void StartStuff() {
        SingletonScript<CameraOrbitLesson>.i.orbitIcon.SetActive(enableSpinnyModeWhenPaused);

        audio = GetComponent<AudioSource>();
        audio.bypassEffects = true;
        audio.playOnAwake = false;
        audio.clip= NativeCodeManager.i.isMale ? audioForThisLessonBoy : audioForThisLessonGirl;
        LoadCharacterInto charGenerator = SingletonScript<LoadCharacterInto>.i;
        charGenerator.copyAnimations = gameObjectWithAnimation.GetComponent<UnityEngine.Animation>().clip;
        Transform replaceHere = gameObjectWithAnimation.transform.FindChild(characterToReplaceWithinAnimation);

        if (gameObjectWithAnimation==null) {
            Debug.LogError("Missing gameObjectWithAnimation. This is probably set up incorrectly. check gameObjectWithAnimation");
        }

        if (replaceHere==null) {
            Debug.LogError("Missing character replacement point. Expected one named: "+characterToReplaceWithinAnimation+" within: "+gameObjectWithAnimation.name);
            SingletonScript<LessonAudioPlayer>.i.ReadyToBegin();
        } else {
            charGenerator.EngageReplacement(replaceHere.gameObject);
        }

        // These fog values are applied in every lesson scene that uses this player.
        RenderSettings.fog = true;
		RenderSettings.fogMode = FogMode.Linear;
		RenderSettings.fogDensity = 0.01f;
		RenderSettings.fogStartDistance = 15.0f;
		RenderSettings.fogEndDistance = 25.0f;
        RenderSettings.fogColor = new Color(.19215687f,.3019608f,0.4745098f);
    }

    //Call this after the character model has loaded
    public void ReadyToBegin() {
        // Moves every animated root, including the freshly generated character, to the world
        // origin so they share one reference point.
        foreach (var anim in syncedAnims) {
            anim.gameObject.transform.position = Vector3.zero;
        }

        // The anchor is first looked for as a direct child and then anywhere below the animation
        // object; if both searches fail, Debug.Break pauses the editor.
        Transform cameraPoint = gameObjectWithAnimation.transform.FindChild(cameraAnchorPointName);
        if (cameraPoint==null) {
            cameraPoint = FindNameRecursive(gameObjectWithAnimation.transform,cameraAnchorPointName);
        }
        if (cameraPoint==null) {
            Debug.LogError("Missing cameraPoint. This is probably set up incorrectly. check cameraPoint");
            Debug.Break();
        }

        // Audio is rewound and the state list rebuilt, so the just-added character is included
        // before everything starts together at zero.
        audio.time = 0;
        SetupAndSampleFoundAnimations();
        BeginFromStart();
        SingletonScript<LoadingManager>.i.showLoadingIndicator = false;
    }


    /// <summary>
    /// Starts from whatever time each part currently holds; only ReadyToBegin zeroes the audio
    /// beforehand.
    /// </summary>
    public void BeginFromStart() {
        audio.Play();
        foreach (var anim in syncedAnims) {
            anim.Play();
        }
    }


    /// <summary>
    /// A negative time means the user scrubbed past the start, so the previous lesson scene loads
    /// instead. Otherwise the time is clamped to the clip and turned into samples, e.g. 2.5 s at
    /// 44100 Hz gives sample 110250. While paused, the new time is sampled so the pose updates
    /// without playing.
    /// </summary>
    public void SetTime(float time) {
        //Allow backing up to the beginning...
        if (time<0.0) {
            ReversedAllTheWay();
            return;
        }
        time = Mathf.Clamp(time, 0, audio.clip.length);
        audio.timeSamples = (int)(time*audio.clip.frequency);
        foreach (var anim in syncedAnimStates) {
            anim.time = time;
        }
        CheckForEnd();
        if (!IsPlaying()) {
            SampleAnimations();
        }
    }

    /// <summary>
    /// Each state is enabled at full weight only for the Sample call and disabled afterwards, so
    /// the pose is written once without the states running on their own.
    /// </summary>
    public void SampleAnimations() {
        foreach (var anim in syncedAnimStates) {
            anim.enabled = true;
            anim.weight = 1;
        }
        foreach (var anim in syncedAnims) {
            anim.Sample();
        }
        foreach (var anim in syncedAnimStates) {
            anim.enabled = false;
        }
    }

    /// <summary>
    /// Reads the position from samples, the same unit SetTime writes; e.g. 88200 samples at 44100
    /// Hz is 2.0 s.
    /// </summary>
    public float GetTime() {
        return (float)audio.timeSamples/audio.clip.frequency;
    }

    /// <summary>
    /// Audio is the master clock. If audio leads the first state by d seconds, every state gets
    /// speed 1 + 0.9·d, clamped to [1/1.9, 1.9]. For example, 0.5 s ahead gives 1.45, 2 s ahead
    /// clamps to 1.9, and 1 s behind gives 0.1, which clamps to about 0.526. Nothing changes while
    /// either time is exactly zero.
    /// </summary>
    public void Update() {
        CheckForEnd();
        if (syncedAnimStates.Count>0) {
            var firstAnimState = syncedAnimStates[0]; //.clip? Should be the same...
            if (GetTime()==0 || firstAnimState.time==0) {
                return;
            }
            float deltaTime = GetTime()-firstAnimState.time;
            float maxCorrectionRange=1.9f;
            float animationSpeed = Mathf.Clamp(1.0f+deltaTime*0.9f,1/maxCorrectionRange,maxCorrectionRange);
            foreach (var anim in syncedAnimStates) {
                anim.speed = animationSpeed;
            }
        }
    }

    /// <summary>
    /// Clips of 0.15 s or shorter never end a scene. Longer clips end within 0.15 s of their length
    /// or once the sample position reaches the sample count. Completion is saved under "Finished_"
    /// plus the scene name before moving on.
    /// </summary>
    public void CheckForEnd() {
        if (ended) {
            return;
        }
        //AudioClips are .04 for some reason, even thoguh we should just get a silence file...
        if (audio.clip.length<=.15) { 
            return;
        }
        if ( GetTime()>audio.clip.length-.15 || audio.timeSamples>=audio.clip.samples) {
            ended = true;
            Debug.Log("Clip ended in scene: "+Application.loadedLevelName+" At: "+Time.time);
            PlayerPrefs.SetInt("Finished_"+Application.loadedLevelName,1);
            Done();
        }
    }

    /// <summary>
    /// Pause uses Animation.Stop, which rewinds the states, so SetTime(GetTime()) puts them back at
    /// the audio position before both resume.
    /// </summary>
    public void Play() {
        SingletonScript<MainMenuManager>.i.ForceMenuClosed(); //might break on load.
        SetTime(GetTime());
        audio.Play();
        foreach (var anim in syncedAnims) {
            anim.Play();
        }
    }
    
    public void Pause() {
        audio.Pause();
        foreach (var anim in syncedAnims) {
            anim.Stop();
        }
    }   
    
    public bool IsPlaying() {
        return audio.isPlaying;
    } 

    /// <summary>
    /// The orbit camera is turned on after pausing and off before playing.
    /// </summary>
    public void TogglePlayPause() {
        if (IsPlaying()) {
            Pause();
            if (enableSpinnyModeWhenPaused) {
                SingletonScript<CameraOrbitLesson>.i.TurnOn();
            }
        } else {
            if (enableSpinnyModeWhenPaused) {
                SingletonScript<CameraOrbitLesson>.i.TurnOff();
            }
            Play();
        }
    }
}
