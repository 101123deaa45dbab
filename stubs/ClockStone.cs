// Stand-in for the ClockStone Audio Toolkit: AudioController (global namespace, as the game calls it
// without `using ClockStone`) and ClockStone.AudioObject. The boot scene gives the controller its audio
// ids ("id" or "id seconds"); a known id plays for its seconds of game time, an unknown id plays
// nothing and returns null.
using System.Globalization;
using ClockStone;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    static AudioController s_Instance;

    public string[] audioIds;

    AudioObject m_Music;

    void Awake()
    {
        s_Instance = this;
    }

    public static AudioObject Play(string audioID)
    {
        return Instance()?.PlayItem(audioID, "Play");
    }

    public static AudioObject PlayMusic(string audioID, float volume, float delay, float startTime)
    {
        var controller = Instance();
        if (controller == null) return null;
        controller.m_Music?.Stop();
        controller.m_Music = controller.PlayItem(audioID, "PlayMusic");
        return controller.m_Music;
    }

    public static bool StopMusic(float fadeOut)
    {
        var controller = Instance();
        if (controller == null || controller.m_Music == null) return false;
        Debug.Log("AudioController.StopMusic  id: " + controller.m_Music.audioID);
        controller.m_Music.Stop(fadeOut);
        controller.m_Music = null;
        return true;
    }

    static AudioController Instance()
    {
        if (s_Instance == null)
        {
            Debug.LogWarning("AudioController  no AudioController in the scene");
            return null;
        }
        return s_Instance;
    }

    AudioObject PlayItem(string audioID, string how)
    {
        foreach (var entry in audioIds ?? new string[0])
        {
            var parts = entry.Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0] != audioID) continue;
            float seconds = parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 0f;
            Debug.Log("AudioController." + how + "  id: " + audioID + "  seconds: " + seconds.ToString(CultureInfo.InvariantCulture) + "  volume: " + AudioListener.volume.ToString(CultureInfo.InvariantCulture));
            return new AudioObject(audioID, Time.time + seconds);
        }
        Debug.LogWarning("AudioController." + how + "  unknown audio id: " + audioID);
        return null;
    }
}

namespace ClockStone
{
    public class AudioObject
    {
        float m_EndTime;

        public AudioObject(string audioID, float endTime)
        {
            this.audioID = audioID;
            m_EndTime = endTime;
        }

        public string audioID { get; }

        public bool IsPlaying() => Time.time < m_EndTime;

        public void Stop() => Stop(0f);

        // A fade-out lets the sound run on for the fade's length.
        public void Stop(float fadeOutLength)
        {
            m_EndTime = Mathf.Min(m_EndTime, Time.time + fadeOutLength);
        }
    }
}
