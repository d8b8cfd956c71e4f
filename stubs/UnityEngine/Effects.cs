// Part of the plain stand-in for the Unity engine (not the engine itself): particles and animators only record what they are told.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [System.NonSerialized] internal bool playing;

        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public class Animator : Behaviour
    {
        [System.NonSerialized] internal string state;
        [System.NonSerialized] internal bool stopped;

        public void Play(string stateName) { state = stateName; stopped = false; }
        public void StopPlayback() { stopped = true; }
    }
}
