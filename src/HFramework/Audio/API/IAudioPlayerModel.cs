/*
 * Plays a sound effect by clip or by type, or music by clip, and returns the AudioSource used.
 */
using UnityEngine;

namespace HFramework.Audio.API
{
    public interface IAudioPlayerModel
    {
        AudioSource PlaySfx(AudioClip clip);
        AudioSource PlaySfx(SfxType sfxType);
        AudioSource PlayMusic(AudioClip clip);
    }
}
