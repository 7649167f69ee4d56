// Stand-in for ClockStone Audio Toolkit: plays sounds and music on the simulated clock, keeping volumes, switches and what is playing.
using System.Collections.Generic;
using UnityEngine;

namespace ClockStone
{
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static bool DoesInstanceExist()
        {
            return FindObjectOfType<T>() != null;
        }
    }
}

public class AudioSubItem
{
    public AudioClip Clip;
}

public class AudioItem
{
    public AudioSubItem[] subItems;
}

public class AudioObject
{
    public string audioID { get; internal set; }
    public AudioSource primaryAudioSource { get; internal set; }
    internal string category;
    internal float start;
    internal float length;
    internal float stopAt = float.MaxValue;
    internal float pausedAt = -1f;

    internal bool Finished(float now)
    {
        if (now >= stopAt)
            return true;
        return pausedAt < 0f && !primaryAudioSource.loop && now >= start + length;
    }
}

public class AudioController : ClockStone.SingletonMonoBehaviour<AudioController>
{
    readonly Dictionary<string, AudioItem> items = new Dictionary<string, AudioItem>();
    readonly Dictionary<string, float> volumes = new Dictionary<string, float>();
    readonly List<AudioObject> playing = new List<AudioObject>();
    AudioObject music;
    bool musicEnabled = true;
    bool soundMuted;

    static AudioController Current
    {
        get { return FindObjectOfType<AudioController>(); }
    }

    AudioItem Item(string audioID)
    {
        if (string.IsNullOrEmpty(audioID))
            return null;
        if (!items.TryGetValue(audioID, out AudioItem item))
        {
            AudioClip clip = Resources.Load<AudioClip>(audioID);
            item = clip == null ? null : new AudioItem { subItems = new[] { new AudioSubItem { Clip = clip } } };
            items[audioID] = item;
        }
        return item;
    }

    void Prune()
    {
        playing.RemoveAll(o => o.Finished(Time.time));
        if (music != null && !playing.Contains(music))
            music = null;
    }

    float Volume(string category)
    {
        return volumes.TryGetValue(category, out float v) ? v : 1f;
    }

    AudioObject Begin(string audioID, string category, float delay)
    {
        AudioObject o = new AudioObject
        {
            audioID = audioID,
            category = category,
            primaryAudioSource = new AudioSource(),
            start = Time.time + delay,
            length = Item(audioID).subItems[0].Clip.length,
        };
        playing.Add(o);
        return o;
    }

    public static void EnableMusic(bool enable)
    {
        AudioController c = Current;
        if (c == null || c.musicEnabled == enable)
            return;
        c.musicEnabled = enable;
        Debug.Log("Audio: music " + (enable ? "on" : "off"));
        if (enable)
            UnpauseMusic(0f);
        else
            PauseMusic(0f);
    }

    public static bool IsMusicEnabled()
    {
        AudioController c = Current;
        return c != null && c.musicEnabled;
    }

    public static void MuteSound(bool mute)
    {
        AudioController c = Current;
        if (c != null && c.soundMuted != mute)
        {
            c.soundMuted = mute;
            Debug.Log("Audio: sound " + (mute ? "muted" : "on"));
        }
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        AudioController c = Current;
        if (c != null)
            c.volumes[name] = volume;
    }

    public static bool IsValidAudioID(string audioID)
    {
        AudioController c = Current;
        return c != null && c.Item(audioID) != null;
    }

    public static bool IsPlaying(string audioID)
    {
        AudioController c = Current;
        if (c == null)
            return false;
        c.Prune();
        return c.playing.Exists(o => o.audioID == audioID);
    }

    public static AudioObject Play(string audioID, float volume, float delay)
    {
        AudioController c = Current;
        if (c == null || c.Item(audioID) == null || c.soundMuted)
            return null;
        c.Prune();
        Debug.Log("Audio: sound '" + audioID + "' at volume " + (volume * c.Volume("sound")).ToString("0.##")
            + (delay > 0f ? " after " + delay + " s" : ""));
        return c.Begin(audioID, "sound", delay);
    }

    public static void StopCategory(string categoryName)
    {
        AudioController c = Current;
        if (c == null)
            return;
        c.Prune();
        foreach (AudioObject o in c.playing)
        {
            if (o.category == categoryName)
                o.stopAt = Time.time;
        }
        c.Prune();
    }

    public static AudioObject GetCurrentMusic()
    {
        AudioController c = Current;
        if (c == null)
            return null;
        c.Prune();
        return c.music;
    }

    public static AudioObject PlayMusic(string audioID)
    {
        AudioController c = Current;
        if (c == null || !c.musicEnabled || c.Item(audioID) == null)
            return null;
        if (c.music != null)
            c.music.stopAt = Time.time;
        c.Prune();
        Debug.Log("Audio: music '" + audioID + "' at volume " + c.Volume("music").ToString("0.##"));
        c.music = c.Begin(audioID, "music", 0f);
        return c.music;
    }

    public static void StopMusic(float fadeOut)
    {
        AudioObject m = GetCurrentMusic();
        if (m != null && m.stopAt > Time.time + fadeOut)
        {
            m.stopAt = Time.time + fadeOut;
            Debug.Log("Audio: music '" + m.audioID + "' stops" + (fadeOut > 0f ? " over " + fadeOut + " s" : ""));
        }
    }

    public static AudioItem GetAudioItem(string audioID)
    {
        AudioController c = Current;
        return c == null ? null : c.Item(audioID);
    }

    public static void PauseMusic(float fadeOut)
    {
        AudioObject m = GetCurrentMusic();
        if (m != null && m.pausedAt < 0f)
        {
            m.pausedAt = Time.time;
            Debug.Log("Audio: music '" + m.audioID + "' paused");
        }
    }

    public static void UnpauseMusic(float fadeIn)
    {
        AudioObject m = GetCurrentMusic();
        if (m != null && m.pausedAt >= 0f)
        {
            m.start += Time.time - m.pausedAt;
            m.pausedAt = -1f;
            Debug.Log("Audio: music '" + m.audioID + "' resumed");
        }
    }
}
