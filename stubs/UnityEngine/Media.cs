// Stand-in for the engine (UnityEngine): audio clips and sources, animation clips, animations and
// their states. Nothing is heard or drawn; playing sources and animations only move their clocks
// on as the frames pass.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public enum WrapMode { Loop }

    public enum AnimationCullingType { AlwaysAnimate }

    public class AudioClip : Object {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return (float)samples / frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public bool bypassEffects, playOnAwake = true;
        double position;

        public bool isPlaying { get; private set; }
        public float time { get { return (float)position; } set { position = value; } }
        public int timeSamples {
            get { return (int)Math.Round(position * clip.frequency); }
            set { position = (double)value / clip.frequency; }
        }

        public void Play() {
            isPlaying = true;
        }

        public void Pause() {
            isPlaying = false;
        }

        /// <summary>A playing source stops on the clip's last sample.</summary>
        internal void Advance(float deltaTime) {
            if (!isPlaying) {
                return;
            }
            position += deltaTime;
            if (timeSamples >= clip.samples) {
                timeSamples = clip.samples - 1;
                isPlaying = false;
            }
        }
    }

    public class AnimationClip : Object {
    }

    public class AnimationState {
        public bool enabled;
        public float time, weight, speed = 1;
        public WrapMode wrapMode;
        public int layer;
    }

    public class Animation : Behaviour {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        bool playing;
        public AnimationClip clip;
        public WrapMode wrapMode;
        public bool playAutomatically = true;
        public AnimationCullingType cullingType;

        public AnimationState this[string name] {
            get {
                AnimationState state;
                return states.TryGetValue(name, out state) ? state : null;
            }
        }

        /// <summary>
        /// The clip argument is ignored: the state gets no clip or length, unlike Unity's.
        /// </summary>
        public void AddClip(AnimationClip clip, string newName) {
            states[newName] = new AnimationState();
        }

        /// <summary>Enables the default clip's state, keeping its time.</summary>
        public void Play() {
            CrossFade(clip.name, 0);
        }

        /// <summary>
        /// Ignores fadeLength and the other states, simply enabling this one; Unity fades it in
        /// over fadeLength and fades out the others in its layer.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) {
            playing = true;
            this[animation].enabled = true;
        }

        public void Stop() {
            playing = false;
            foreach (var state in states.Values) {
                state.enabled = false;
                state.time = 0;
            }
        }

        /// <summary>Would pose the object at its enabled states' times; nothing is drawn here.</summary>
        public void Sample() {
        }

        /// <summary>
        /// Times grow without bound whatever the wrapMode or clip length; in Unity a state wraps or
        /// stops at the clip's end.
        /// </summary>
        internal void Advance(float deltaTime) {
            foreach (var state in states.Values) {
                if (playing && state.enabled) {
                    state.time += deltaTime * state.speed;
                }
            }
        }
    }
}
