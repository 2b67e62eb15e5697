// Stand-in for ParticleSystem and Animator (the Unity engine is not available here): state only, no
// particles simulated and no clips played; Animator keeps its parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting
    }

    public sealed class ParticleSystem : Component
    {
        bool playing;
        int particles;

        public bool isPlaying
        {
            get { return playing; }
        }

        // Particles emitted and not cleared (nothing ages them here).
        public int particleCount
        {
            get { return particles; }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            playing = true;
            if (withChildren)
            {
                ForChildren(p => p.Play(false));
            }
        }

        public void Stop()
        {
            Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }

        // StopEmitting leaves the live particles to finish; StopEmittingAndClear removes them too.
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            playing = false;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
            {
                particles = 0;
            }
            if (withChildren)
            {
                ForChildren(p => p.Stop(false, stopBehavior));
            }
        }

        public void Clear()
        {
            particles = 0;
            ForChildren(p => p.particles = 0);
        }

        public void Emit(int count)
        {
            particles += count;
        }

        void ForChildren(System.Action<ParticleSystem> action)
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (p != this)
                {
                    action(p);
                }
            }
        }
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        // The state most recently asked for with Play.
        public string currentState { get; private set; }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out object v) && v is bool b && b;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }

        public int GetInteger(string name)
        {
            return parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
        }

        // A trigger stays set until a state consumes it; with no state machine here it stays set.
        public void SetTrigger(string name)
        {
            parameters[name] = true;
        }

        public void Play(string stateName)
        {
            currentState = stateName;
        }
    }
}
