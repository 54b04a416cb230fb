using System;
using Assets.Scripts.GameStateScripts;
using UnityEngine;

/// <summary>
/// Plays the game's sounds: one source for one-shot clips, and one source for each loop.
/// </summary>
public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
    private AudioSource _oneShotSource;

    private void Awake()
    {
        _oneShotSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlayOneShot(AudioClip clip)
    {
        _oneShotSource.PlayOneShot(clip);
    }

    /// <summary>
    /// Loops the clip until the returned action is called.
    /// </summary>
    public Action LoopSound(AudioClip clip)
    {
        var loopSource = gameObject.AddComponent<AudioSource>();
        loopSource.clip = clip;
        loopSource.loop = true;
        loopSource.Play();

        return (() =>
        {
            loopSource.Stop();
        });
    }
}
