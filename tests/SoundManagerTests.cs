/*
 * Checks SoundManager against the frame loop: each test builds a manager with
 * Program.CreateSoundManager, calls its public methods and advances coroutines with
 * Program.RunFrames. PlayerPrefs and the table of running coroutines are static, so stored
 * preferences and unfinished coroutines carry over from one test into the next.
 */
using System;
using UnityEngine;
using Xunit;

public class SoundManagerTests
{
    [Fact]
    public void AwakeReadsSoundPreferenceAndStartsBothTracksSilent()
    {
        var manager = Program.CreateSoundManager();
        Assert.True(manager.soundEnabled);
        for (int i = 0; i < 2; i++)
        {
            var track = manager.musicPlayer[i];
            Assert.Same(manager.menuMusic[i], track.clip);
            Assert.True(track.loop && track.isPlaying);
            Assert.Equal(0, track.volume);
        }
        // PlayerPrefs keeps this value for the rest of the process, so managers created later, in
        // any test, read sound as off.
        PlayerPrefs.SetInt("Sound", 0);
        Assert.False(Program.CreateSoundManager().soundEnabled);
    }

    [Fact]
    public void ChangeMusicVolumeSetsBothTracks()
    {
        var manager = Program.CreateSoundManager();
        manager.ChangeMusicVolume(0.3f);
        Assert.All(manager.musicPlayer, track => Assert.Equal(0.3f, track.volume));
    }

    [Fact]
    public void EffectsPlayTheirClipsRoundRobinOnlyWhileSoundIsOn()
    {
        var manager = Program.CreateSoundManager();
        // Set by hand because an earlier test may have stored sound as off.
        manager.soundEnabled = true;
        var sources = Program.Sources(manager);
        var effects = new (Action play, AudioClip[] clips, float volume)[]
        {
            (manager.PlayFootsteps, manager.footsteps, manager.footstepsVolume),
            (manager.PlayLand, manager.land, manager.landVolume),
            (manager.PlayRocketBoots, manager.rocketBoots, manager.rocketBootsVolume),
            (manager.PlayJump, manager.footsteps, manager.footstepsVolume),
        };
        // Eleven plays cycle through the four effects and the ten sources, so play 10 wraps to
        // source 0, which then holds two clips, and leaves the index at 1.
        for (int i = 0; i < 11; i++)
        {
            var (play, clips, volume) = effects[i % 4];
            play();
            var source = sources[i % 10];
            Assert.Contains(source.played[^1], clips);
            // For footsteps this is 0.5 × 0.8 = 0.4.
            Assert.Equal(volume * manager.effectsVolume, source.volume);
        }
        Assert.Equal(2, sources[0].played.Count);
        Assert.Equal(1, manager.sourceIndex);

        manager.soundEnabled = false;
        // With sound off, this play adds no clip to source 1 and leaves the index at 1.
        manager.PlayLand();
        Assert.Single(sources[1].played);
        Assert.Equal(1, manager.sourceIndex);
    }

    [Fact]
    public void MusicFadesToMatchMusicEnabled()
    {
        var manager = Program.CreateSoundManager();
        manager.UpdateMusic();
        Assert.All(manager.musicPlayer, track => Assert.False(track.isPlaying || track.volume != 0));

        Program.RunFrames(3);
        manager.musicEnabled = true;
        manager.UpdateMusic();
        // After 10 s, both tracks are expected to be at 0.4, and after 20 s more at full volume 1.
        Program.RunFrames(10);
        Assert.All(manager.musicPlayer, track =>
        {
            Assert.True(track.isPlaying);
            Assert.Equal(0.4f, track.volume, 0.005f);
        });
        Program.RunFrames(20);
        Assert.All(manager.musicPlayer, track => Assert.Equal(1, track.volume));

        // A second UpdateMusic while the checker waits would double the fall.
        manager.musicEnabled = false;
        manager.UpdateMusic();
        manager.UpdateMusic();
        Program.RunFrames(1);
        Assert.All(manager.musicPlayer, track => Assert.Equal(0.98f, track.volume, 0.005f));
        manager.musicEnabled = true;
        // The flag is turned back on with no UpdateMusic call; the fade already under way is
        // expected to leave both tracks playing near full volume.
        Program.RunFrames(60);
        Assert.All(manager.musicPlayer, track => Assert.True(track.isPlaying && track.volume > 0.97f));
        manager.musicEnabled = false;

        // A track from a second manager, faded by the first manager's coroutine: expected at half
        // volume after 25 s, and stopped at 0 after 51 s.
        var alone = Program.CreateSoundManager().musicPlayer[0];
        alone.volume = 1;
        manager.StartCoroutine(manager.FadeOut(alone));
        Program.RunFrames(25);
        Assert.True(alone.isPlaying);
        Assert.Equal(0.5f, alone.volume, 0.005f);
        Program.RunFrames(26);
        Assert.False(alone.isPlaying || alone.volume != 0);
    }
}
