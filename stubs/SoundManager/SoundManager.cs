// Stand-in for Sound Manager Pro (SoundManager): keeps the mute flags; plays nothing.
using System;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    static bool sfxMuted;
    static bool musicMuted;

    static SoundManager()
    {
        Engine.Resetting += () => { sfxMuted = false; musicMuted = false; };
    }

    public static bool IsSFXMuted() { return sfxMuted; }
    public static bool IsMusicMuted() { return musicMuted; }

    public static void MuteSFX(bool toggle) { sfxMuted = toggle; }
    public static void MuteMusic(bool toggle) { musicMuted = toggle; }

    /// <summary>A clip named after the name given; no sound is loaded.</summary>
    public static AudioClip Load(string clipName)
    {
        return new AudioClip { name = clipName };
    }

    public static AudioClip LoadFromGroup(string groupName)
    {
        return new AudioClip { name = groupName };
    }

    // duckingSetting takes the game's SoundDuckingSetting value (any enum).
    public static void PlaySFX(string clipName, bool looping = false, float delay = 0f, float volume = float.MaxValue, float pitch = float.MaxValue, Vector3 location = default, Action runOnEndFunction = null, Enum duckingSetting = null, float duckVolume = 0f, float duckPitch = 1f)
    {
    }

    /// <summary>
    /// Neither PlaySFX overload plays anything, so runOnEndFunction is never called here, unlike
    /// Sound Manager Pro, which calls it when the clip ends.
    /// </summary>
    public static void PlaySFX(AudioClip clip, bool looping = false, float delay = 0f, float volume = float.MaxValue, float pitch = float.MaxValue, Vector3 location = default, Action runOnEndFunction = null, Enum duckingSetting = null, float duckVolume = 0f, float duckPitch = 1f)
    {
    }

    public static void PlayCappedSFX(AudioClip clip, string cappedID, float volume = float.MaxValue, float pitch = float.MaxValue, Vector3 location = default)
    {
    }
}
