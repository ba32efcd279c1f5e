/*
 * Replaces the placeholder character in a lesson scene with one built by CharacterGenerator and
 * hands it to LessonAudioPlayer. EngageReplacement destroys the placeholder and starts a coroutine
 * that waits for the generator to be ready. The coroutine builds from the current user's saved
 * config, or from the default config when no save exists or loading it throws. Update polls until
 * the config is ready, builds the model once, gives it the clip LessonAudioPlayer copied into
 * copyAnimations, then calls AddAnimation followed by ReadyToBegin.
 */
using UnityEngine;
using System.Collections;

class LoadCharacterInto : SingletonScript<LoadCharacterInto> {

    /// <summary>
    /// The saved config key is the current user followed by this name, so each user keeps a
    /// separate character.
    /// </summary>
    const string prefName = "GeneratedCharacter";

    [HideInInspector]
    public AnimationClip copyAnimations;
    CharacterGenerator generator;
    GameObject character;

    public bool loading = true;
    /// <summary>
    /// Chooses between building a new model and regenerating onto the existing one;
    /// usingLatestConfig stops Update from applying the same config twice.
    /// </summary>
    bool newCharacterRequested=true;
    bool usingLatestConfig=false;
    string nonLoopingAnimationToPlay=null;
    GameObject characterToReplace;

    public void EngageReplacement(GameObject replaceWith) {
        if (replaceWith==null) {
            Debug.Log("No Character provided so we are stopping");
            return;
        }
        Debug.Log("Replacing character in lesson with: "+replaceWith.name+" starting at time: "+Time.time);
        characterToReplace = replaceWith;
        StartCoroutine(StartTheThing());
    }

    /// <summary>
    /// Each yield waits one frame before checking readiness again. On success, yield break skips
    /// the default; a thrown exception is logged and falls through to LoadDefaultForGender.
    /// </summary>
    IEnumerator StartTheThing() {
        Destroy(characterToReplace);
        while(!CharacterGenerator.ReadyToUse) {
            yield return 0;
        }
        if (PlayerPrefs.HasKey(SingletonScript<NativeCodeManager>.i.currentUser+prefName)) {
            try {
                generator = CharacterGenerator.CreateWithConfig(PlayerPrefs.GetString(SingletonScript<NativeCodeManager>.i.currentUser+prefName));
                yield break;
            } catch (System.Exception e) {
                Debug.Log("Exception loading save: "+e);
            }
        }
        Debug.Log("will load default for gender: "+Time.realtimeSinceStartup);
        LoadDefaultForGender();
    }

    /// <summary>
    /// Clearing usingLatestConfig lets Update apply this config once it is ready.
    /// </summary>
    public void LoadDefaultForGender() {
        string cachedCharacterString = SingletonScript<NativeCodeManager>.i.GetDefaultCharacterString();
        generator = CharacterGenerator.CreateWithConfig(cachedCharacterString);
        usingLatestConfig=false;
        loading = true;
    }

    void Update () {
        if(generator==null) {
            return;
        }
        if (usingLatestConfig) {
            return;
        }
        // The regenerate branch reuses the existing model and, if a one-shot animation is queued,
        // crossfades it on layer 1 over 0.3 s and then clears the queue.
        if (generator.ConfigReady) {
            loading = true;
            usingLatestConfig = true;
            if(newCharacterRequested) {
                newCharacterRequested = false;
                Destroy(character); //incase it wasn't deleted already
                character = generator.Generate();
                character.transform.position = transform.position;
                character.GetComponent<SkinnedMeshRenderer>().updateWhenOffscreen = true;
                character.layer = LayerMask.NameToLayer("PlayerLayer");
                Animation animation = character.GetComponent<UnityEngine.Animation>();
                animation.AddClip(copyAnimations,copyAnimations.name);
                animation.clip = copyAnimations; 
                animation.playAutomatically = false;
                animation.Stop();

                // AddAnimation must come first, because ReadyToBegin rebuilds the synced state
                // list from syncedAnims before starting playback.
                SingletonScript<LessonAudioPlayer>.i.AddAnimation(animation);
                SingletonScript<LessonAudioPlayer>.i.ReadyToBegin();
                
                loading = false;
            } else {
                character = generator.Generate(character);
                if (nonLoopingAnimationToPlay!=null) {
                    Animation animation = character.GetComponent<UnityEngine.Animation>();
                    animation[nonLoopingAnimationToPlay].layer = 1;
                    animation.CrossFade(nonLoopingAnimationToPlay,0.3f);
                    nonLoopingAnimationToPlay=null;
                }
            }
        }
    }
    
    /// <summary>
    /// Resetting both flags makes the next ready config build a fresh model and re-run the lesson
    /// hookup.
    /// </summary>
    void ChangeCharacter (bool next) {
        generator.ChangeCharacter(next);
        usingLatestConfig = false;
        newCharacterRequested = true;
    }
}
