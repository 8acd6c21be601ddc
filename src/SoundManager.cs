using System.Collections;
using UnityEngine;

/// <summary>
/// Single instance. Makes audio sources on its own object and plays whole clips or parts of them.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance { get; private set; }
    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Debug.LogError("Sound Manager instance already exists!");
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }
    private void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }

    public AudioSource CreateAudioSource(AudioClip clip, bool loop, float volume)
    {
        var source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = loop;
        source.volume = volume;
        return source;
    }

    public AudioSource PlaySound(AudioClip clip, bool loop, float volume)
    {
        var source = CreateAudioSource(clip, loop, volume);
        source.Play();
        return source;
    }

    public AudioSource PlaySoundInCustomRange(AudioClip clip, float start, float end, float volume = 1, bool loop = false)
    {
        var source = CreateAudioSource(clip, loop, volume);
        source.time = start;
        source.Play();
        StartCoroutine(KeepInRange(source, start, end, loop));
        return source;
    }

    IEnumerator KeepInRange(AudioSource source, float start, float end, bool loop)
    {
        while (source.isPlaying)
        {
            // A looping clip that ran past its own end wraps to 0, which is before start too.
            if (source.time >= end || source.time < start)
            {
                if (loop)
                    source.time = start;
                else
                    source.Stop();
            }
            yield return null;
        }
    }
}
