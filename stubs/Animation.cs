// Stand-in for the Unity engine API, not the engine: the art is missing, so every clip is a blank placeholder
// of 1.5 s; clips play once at their speed and call their events' methods on the GameObject's scripts.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length = 1.5f;
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

        public void AddEvent(AnimationEvent evt) { events.Add(evt); }
    }

    public class AnimationState
    {
        public float speed = 1f;
        internal float time;
        public AnimationClip clip;
        internal bool playing;

        public float normalizedTime { get { return time / clip.length; } }
    }

    public class Animation : Component
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out AnimationState state))
                    states[name] = state = new AnimationState { clip = new AnimationClip { name = name } };
                return state;
            }
        }

        // Empieza el clip desde 0 y para los demás; un clip que ya suena sigue sonando
        public void Play(string name)
        {
            AnimationState state = this[name];
            if (state.playing) return;
            Stop();
            state.playing = true;
        }

        public void CrossFade(string name) { Play(name); }

        public void Stop()
        {
            foreach (AnimationState state in states.Values)
            {
                state.playing = false;
                state.time = 0f;
            }
        }

        public bool IsPlaying(string name) { return states.TryGetValue(name, out AnimationState state) && state.playing; }

        internal void Advance(float deltaTime)
        {
            foreach (AnimationState state in new List<AnimationState>(states.Values))
            {
                if (!state.playing) continue;
                float before = state.time;
                state.time += deltaTime * state.speed;
                foreach (AnimationEvent evt in state.clip.events.ToArray())
                    if (evt.time > before && evt.time <= state.time)
                        Engine.SendMessage(gameObject, evt.functionName);
                if (state.playing && state.time >= state.clip.length)
                {
                    state.playing = false;
                    state.time = 0f;
                }
            }
        }
    }
}
