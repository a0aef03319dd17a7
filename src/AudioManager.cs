/*
 * Plays audio by adding AudioSource components to one persistent object. Each sound effect gets
 * its own short-lived source, each music path keeps one source in m_musics until it is stopped,
 * and background music reuses a single source. Instance creates that object on first use and keeps
 * it across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays sound effects, music kept by path, and one background music, from a singleton that lives across
/// pages.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager s_instance;

    private Dictionary<string, AudioSource> m_musics = new Dictionary<string, AudioSource>();
    private AudioSource m_bgSource;

    public static AudioManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<AudioManager>();
            }
            return s_instance;
        }
    }

    public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f)
    {
        // A new source per call lets effects overlap. Destroy removes the source delay + 10 s
        // later, so with delay 2 it goes at 12 s and cuts off any clip still playing then.
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>(path);
        source.volume = volume;
        source.PlayDelayed(delay);
        Destroy(source, delay + 10f);
    }

    public void PlayMusic(string path, float volume = 1f)
    {
        // Stopping first keeps one source per path, so playing the same path again restarts it
        // rather than layering it.
        StopMusicByPath(path);
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>(path);
        source.volume = volume;
        source.Play();
        m_musics[path] = source;
    }

    public void StopMusicByPath(string path)
    {
        AudioSource source;
        if (m_musics.TryGetValue(path, out source))
        {
            source.Stop();
            Destroy(source);
            m_musics.Remove(path);
        }
    }

    public void PlayBgMusic(AudioClip clip, bool loop)
    {
        if (m_bgSource == null)
            m_bgSource = gameObject.AddComponent<AudioSource>();
        m_bgSource.clip = clip;
        m_bgSource.loop = loop;
        m_bgSource.Play();
    }
}
