/*
 * A pooled wrapper around one AudioSource that plays a clip once or on loop. One-shot playback
 * schedules its own return to the pool through CoroutineManager. Looping playback stays active
 * until something else pushes it.
 */
using UnityEngine;
using BraneNor;

public class SoundPlayerInstance : UnityPoolObject
{
    public AudioSource audioSource;

    protected override void Awake()
    {
        base.Awake();
    }

    public override void Create()
    {
        base.Create();
    }

    public override void OnPush()
    {
        base.OnPush();
    }

    public override void Push()
    {
        base.Push();
    }

    public void PlaySoundOnce(AudioClip clip, SoundPlaySettings s)
    {
        audioSource.loop = false;
        audioSource.volume = s.volume;
        audioSource.pitch = s.pitch;
        audioSource.PlayOneShot(clip);
        // Pitch scales the playback time, so the wait is clip length / pitch + 0.5 s: a 2 s clip
        // at pitch 2 is pushed after 1.5 s.
        SinglentonMonoBehaviour<CoroutineManager>.instance.RunAction(() => { Push();  }, ((clip.length / s.pitch) + 0.5f));
    }

    public void PlaySoundLoop(AudioClip clip, SoundPlaySettings s)
    {
        audioSource.loop = true;
        audioSource.volume = s.volume;
        audioSource.pitch = s.pitch;
        // Looping uses the source's clip slot and Play, because PlayOneShot does not follow the
        // loop setting.
        audioSource.clip = clip;
        audioSource.Play();
    }
}
