/*
 * Runs a SoundManager through its public calls and prints the music tracks and effect sources
 * after each step. CreateSoundManager fills the inspector fields and invokes the private Awake by
 * reflection. RunFrames advances the shared coroutine loop in frames of 1/60 s. Sources reads the
 * private pool of effect sources. SoundManagerTests reuses all three.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Program
{
    // The engine's part: creates SoundManager with its inspector values and calls its Awake.
    public static SoundManager CreateSoundManager()
    {
        var manager = new GameObject().AddComponent<SoundManager>();
        // Only the length, two, is set here; the entries are null until Awake, and Tracks and the
        // tests read them only after it.
        manager.musicPlayer = new AudioSource[2];
        manager.menuMusic = new[] { Clip("menu 1"), Clip("menu 2") };
        manager.footsteps = new[] { Clip("footstep 1"), Clip("footstep 2") };
        manager.land = new[] { Clip("land") };
        manager.rocketBoots = new[] { Clip("rocket boots") };
        manager.footstepsVolume = 0.5f;
        manager.landVolume = 0.7f;
        manager.rocketBootsVolume = 0.6f;
        manager.effectsVolume = 0.8f;
        // AddComponent only constructs the component and never calls Awake, so it is invoked by
        // hand, and only after every field above is set.
        typeof(SoundManager).GetMethod("Awake", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, null);
        return manager;
    }

    // SoundManager's private pool of effect sources.
    public static List<AudioSource> Sources(SoundManager manager) =>
        (List<AudioSource>)typeof(SoundManager).GetField("sources", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);

    private static AudioClip Clip(string name) => new AudioClip { name = name };

    public static void Main()
    {
        var manager = CreateSoundManager();
        Console.WriteLine($"Awake: {Tracks(manager)}; sound {(manager.soundEnabled ? "on" : "off")}");
        manager.ChangeMusicVolume(0.5f);
        Console.WriteLine($"ChangeMusicVolume(0.5): {Tracks(manager)}");
        var effects = new (string, Action)[] { ("PlayFootsteps", manager.PlayFootsteps), ("PlayJump", manager.PlayJump), ("PlayLand", manager.PlayLand), ("PlayRocketBoots", manager.PlayRocketBoots) };
        foreach (var (name, play) in effects)
        {
            // Read before play, so it names the source the effect lands on; the tests expect each
            // play to use that source and then advance the index.
            int index = manager.sourceIndex;
            play();
            var source = Sources(manager)[index];
            Console.WriteLine($"{name}: {source.played[^1].name} on source {index} at volume {source.volume:0.00}");
        }
        manager.musicEnabled = false;
        manager.UpdateMusic();
        RunFrames(30);
        Console.WriteLine($"UpdateMusic, music off, 30 s later: {Tracks(manager)}");
        manager.musicEnabled = true;
        manager.UpdateMusic();
        RunFrames(10);
        Console.WriteLine($"UpdateMusic, music on, 10 s later: {Tracks(manager)}");
    }

    // The engine's loop: frames of 1/60 s over the given seconds.
    public static void RunFrames(float seconds)
    {
        // For 30 s this runs 1800 frames, and each frame resumes every coroutine whose wait has
        // run out.
        for (int frame = 0; frame < seconds * 60; frame++)
            MonoBehaviour.Frame(1 / 60f);
    }

    private static string Tracks(SoundManager manager) => string.Join("; ", Array.ConvertAll(manager.musicPlayer,
        track => $"{track.clip.name} {(track.isPlaying ? "playing" : "stopped")} at volume {track.volume:0.00}"));
}
