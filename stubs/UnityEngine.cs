// Stand-in for the Unity engine, which no registry serves: only the members SoundManager uses, plus
// MonoBehaviour.Frame, the engine loop's frame step. There is no audio output.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class SerializeField : System.Attribute { }

    public class AudioClip
    {
        public string name;
    }

    public class GameObject
    {
        public T AddComponent<T>() where T : Component, new()
        {
            return new T { gameObject = this };
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }
        // The speaker: every clip given to PlayOneShot, in order.
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    public class MonoBehaviour : Component
    {
        // Each running coroutine with the seconds left before it resumes.
        private static readonly Dictionary<IEnumerator, float> running = new Dictionary<IEnumerator, float>();

        public void StartCoroutine(IEnumerator routine) => Resume(routine);

        private static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
                running[routine] = routine.Current is WaitForSeconds wait ? wait.seconds : 0;
            else
                running.Remove(routine);
        }

        // One frame of the engine's loop: sets Time.deltaTime and resumes each coroutine that is due.
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (var routine in new List<IEnumerator>(running.Keys))
                if ((running[routine] -= deltaTime) <= 0)
                    Resume(routine);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out var value) ? value : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
    }
}
