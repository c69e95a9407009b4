// Stand-in for Sound Manager Pro's static SoundManager (global namespace): plays nothing, records what would play and keeps the mute state.
using System.Collections.Generic;
using UnityEngine;

public static class SoundManager
{
    /// <summary>Names of the music clips started with Play, oldest first (a null clip is "(null)").</summary>
    public static readonly List<string> PlayedMusic = new List<string>();

    /// <summary>Names of the sound effects started with PlaySFX, oldest first (a null clip is "(null)").</summary>
    public static readonly List<string> PlayedSFX = new List<string>();

    public static bool IsMusicMuted { get; private set; }
    public static bool IsSFXMuted { get; private set; }

    /// <summary>Last value given to SetCrossDuration.</summary>
    public static float CrossDuration { get; private set; } = 1f;

    /// <summary>Name of the music clip playing now, or null (kept while muted, as the real one keeps its track).</summary>
    public static string CurrentMusic { get; private set; }

    private static float _volumeSFX = 1f;

    /// <summary>Clears the records and unmutes both channels (for tests).</summary>
    public static void ResetRecords()
    {
        PlayedMusic.Clear();
        PlayedSFX.Clear();
        IsMusicMuted = false;
        IsSFXMuted = false;
        CurrentMusic = null;
        CrossDuration = 1f;
    }

    public static void SetCrossDuration(float duration)
    {
        CrossDuration = duration;
    }

    /// <summary>Starts a music track; recorded only while music is not muted.</summary>
    public static void Play(AudioClip clip)
    {
        CurrentMusic = NameOf(clip);
        if (!IsMusicMuted)
        {
            PlayedMusic.Add(CurrentMusic);
        }
    }

    /// <summary>
    /// Plays a one-shot (or looping) effect; recorded only while effects are not muted.
    /// float.MaxValue for volume or pitch means "the default", as in the real library.
    /// </summary>
    public static void PlaySFX(AudioClip clip, bool looping = false, float delay = 0f,
        float volume = float.MaxValue, float pitch = float.MaxValue)
    {
        if (IsSFXMuted)
        {
            return;
        }

        PlayedSFX.Add(NameOf(clip));
    }

    public static void MuteMusic(bool toggle)
    {
        IsMusicMuted = toggle;
    }

    public static void MuteSFX(bool toggle)
    {
        IsSFXMuted = toggle;
    }

    /// <summary>The effects volume (0..1); muting does not change it.</summary>
    public static float GetVolumeSFX()
    {
        return _volumeSFX;
    }

    private static string NameOf(AudioClip clip)
    {
        return clip != null ? clip.name : "(null)";
    }
}
