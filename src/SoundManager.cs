/*
 * Plays menu music and sound effects on AudioSources that it adds to its own GameObject in Awake:
 * two looping music sources and a pool of ten effect sources. Each effect method picks a random
 * clip from its array and passes it, scaled by effectsVolume, to PlaySound, which cycles through
 * the pool. UpdateMusic starts fades on both music sources every two seconds until the first
 * source's playing state matches musicEnabled. Awake must run before the other methods, and it
 * expects musicPlayer to hold two slots and menuMusic two clips.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioSource[] musicPlayer;
    public AudioClip[] menuMusic;

    [SerializeField]
    private float menuMusicVolume;
    public AudioClip[] footsteps;
    public float footstepsVolume;
    public AudioClip[] land;
    public float landVolume;
    public AudioClip[] rocketBoots;
    public float rocketBootsVolume;
    public int sourceIndex;
    public bool soundEnabled;
    public bool musicEnabled;

    public float effectsVolume;

    private List<AudioSource> sources = new List<AudioSource>();
    public float fadeInTime = 0.04f;
    public float fadeoutTime = 0.02f;

    private void Awake()
    {
        // Sound is on when the "Sound" key is missing; any stored value other than 1 turns effects
        // off.
        if (PlayerPrefs.GetInt("Sound", 1) == 1)
        {
            soundEnabled = true;
        }
        else
        {
            soundEnabled = false;
        }
        musicPlayer[0] = gameObject.AddComponent<AudioSource>();
        musicPlayer[1] = gameObject.AddComponent<AudioSource>();

        // Both music sources start playing at volume 0, so they stay silent until FadeIn or
        // ChangeMusicVolume raises their volume.
        musicPlayer[0].volume = 0;
        musicPlayer[1].volume = 0;

        musicPlayer[0].loop = true;
        musicPlayer[1].loop = true;

        // These ten sources form a pool, so up to ten effects can overlap before a source is
        // reused.
        for (int i = 0; i < 10; i++)
        {
            sources.Add(gameObject.AddComponent<AudioSource>());
        }
        musicPlayer[0].clip = menuMusic[0];
        musicPlayer[0].Play();

        musicPlayer[1].clip = menuMusic[1];
        musicPlayer[1].Play();
    }

    public void ChangeMusicVolume(float volume)
    {
        musicPlayer[0].volume = volume;
        musicPlayer[1].volume = volume;
    }

    public void PlayFootsteps()
    {
        int index = UnityEngine.Random.Range(0, footsteps.Length);
        PlaySound(footsteps[index], footstepsVolume * effectsVolume);
    }

    public void PlayLand()
    {
        int index = UnityEngine.Random.Range(0, land.Length);
        PlaySound(land[index], landVolume * effectsVolume);
    }

    public void PlayRocketBoots()
    {
        int index = UnityEngine.Random.Range(0, rocketBoots.Length);
        PlaySound(rocketBoots[index], rocketBootsVolume * effectsVolume);
    }

    public void PlayJump()
    {
        // Jumps reuse the footstep clips and footstep volume.
        int index = UnityEngine.Random.Range(0, footsteps.Length);
        PlaySound(footsteps[index], footstepsVolume * effectsVolume);
    }
    private void PlaySound(AudioClip clip, float volume)
    {
        if (soundEnabled)
        {
            // The source's volume also scales any one-shot still playing on it. When sourceIndex
            // is 9, the sound plays on source 9, the index becomes 10, and it wraps to 0.
            sources[sourceIndex].volume = volume;
            sources[sourceIndex].PlayOneShot(clip);
            sourceIndex++;
            if (sourceIndex >= sources.Count)
            {
                sourceIndex = 0;
            }
        }
    }

    private void PlayMenuMusic()
    {
        if (musicEnabled)
        {
            StartCoroutine(FadeIn(musicPlayer[0], menuMusic[0]));
            StartCoroutine(FadeIn(musicPlayer[1], menuMusic[1]));
        }
    }

    /// <summary>
    /// Ensures only one UpdateMusicIE runs at a time.
    /// </summary>
    private bool routineRunning = false;
    public void UpdateMusic()
    {
        if (!routineRunning)
        {
            StartCoroutine(UpdateMusicIE());
        }
    }

    private IEnumerator UpdateMusicIE()
    {
        routineRunning = true;

        // Fades started on an earlier pass may still be running when a new pass starts more.
        while ((!musicEnabled && musicPlayer[0].isPlaying) || (musicEnabled && !musicPlayer[0].isPlaying))
        {
            if (musicEnabled)
            {
                StartCoroutine(FadeIn(musicPlayer[0], menuMusic[0]));
                StartCoroutine(FadeIn(musicPlayer[1], menuMusic[1]));
            }
            else
            {
                StartCoroutine(FadeOut(musicPlayer[0]));
                StartCoroutine(FadeOut(musicPlayer[1]));
            }
            yield return new WaitForSeconds(2);
        }
        routineRunning = false;
        yield return null;
    }

    public IEnumerator FadeOut(AudioSource audioSource)
    {


        // The volume falls by fadeoutTime per second, so at 0.02 a fade from 1 to 0 takes about 50
        // seconds; FadeIn at 0.04 takes about 25.
        while (audioSource.volume > 0)
        {
            // Music enabled again: this fade is no longer wanted.
            if (musicEnabled) yield break;
            audioSource.volume -= Time.deltaTime * fadeoutTime;
            yield return null;
        }
        // The source stops only at zero volume, which makes isPlaying false and lets UpdateMusicIE
        // leave its loop.
        audioSource.Stop();
        audioSource.volume = 0;
    }

    public IEnumerator FadeIn(AudioSource audioSource, AudioClip clip)
    {
        audioSource.clip = clip;
        // Play restarts the clip from its beginning.
        audioSource.Play();
        while (audioSource.volume < 1)
        {
            audioSource.volume += Time.deltaTime * fadeInTime;
            yield return null;
        }

        // Snaps the last frame's overshoot back to exactly 1.
        audioSource.volume = 1;
    }
}
