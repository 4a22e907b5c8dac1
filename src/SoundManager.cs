using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the background music and the named sound effects, and keeps the two volumes (0..1). One
/// copy lives across scene loads, like BetweenSceneData, so the volumes set in the menu stay. The
/// clips are blank placeholders: a sound name without a clip gets a blank one of that name.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public AudioClip mus_menu;
    public AudioClip mus_Boss;
    public AudioClip mus_hub;
    public AudioClip mus_battle;
    public AudioClip mus_silent;
    public AudioClip[] sounds;

    public AudioSource musicSource;
    public AudioSource sfxSource;

    public float MusicVolume { get; private set; } = 1f;
    public float SfxVolume { get; private set; } = 1f;

    private readonly Dictionary<string, AudioClip> soundsByName = new Dictionary<string, AudioClip>();
    private static SoundManager _instance;

    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SoundManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (FindObjectsOfType<SoundManager>().Length > 1)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        if (musicSource == null)
        {
            musicSource = gameObject.AddComponent<AudioSource>();
        }
        if (sfxSource == null)
        {
            sfxSource = gameObject.AddComponent<AudioSource>();
        }
        musicSource.loop = true;
        foreach (AudioClip clip in sounds)
        {
            soundsByName[clip.name] = clip;
        }
    }

    /// <summary>
    /// With ifRestart false, the clip already playing goes on instead of starting over.
    /// </summary>
    public void PlayBackgroundMusic(AudioClip clip, bool ifRestart)
    {
        if (!ifRestart && musicSource.clip == clip && musicSource.isPlaying)
        {
            return;
        }
        musicSource.clip = clip;
        musicSource.volume = MusicVolume;
        musicSource.Play();
    }

    public void PlayBgMusicHub()
    {
        PlayBackgroundMusic(mus_hub, false);
    }

    public void PlayBgMusicBattle()
    {
        PlayBackgroundMusic(mus_battle, false);
    }

    public void PlayBgMusicSilent()
    {
        PlayBackgroundMusic(mus_silent, false);
    }

    public void StopBackgroundMusic()
    {
        musicSource.Stop();
    }

    public void PlaySoundByName(string soundName, Vector3 position)
    {
        if (!soundsByName.TryGetValue(soundName, out AudioClip clip))
        {
            clip = AudioClip.Create(soundName, 1, 1, 44100, false);
            soundsByName[soundName] = clip;
        }
        sfxSource.PlayOneShot(clip, SfxVolume);
    }

    public void ChangeMusVolume(float volume)
    {
        MusicVolume = volume;
        musicSource.volume = volume;
    }

    public void ChangeSfxVolume(float volume)
    {
        SfxVolume = volume;
        sfxSource.volume = volume;
    }
}
