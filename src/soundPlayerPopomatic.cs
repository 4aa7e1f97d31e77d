/*
 * Offers static play, stop and play-from-offset calls by index into the AudioSources found under
 * this object; each Awake replaces the shared array, and indices follow GetComponentsInChildren
 * order.
 */
using UnityEngine;

public class soundPlayerPopomatic : MonoBehaviour
{
    static AudioSource[] m_audios;

    void Awake()
    {
        m_audios = GetComponentsInChildren<AudioSource>();
    }

    public static void play(int aAudioId)
    {
        m_audios[aAudioId].Play();
    }

    public static void stop(int aAudioId)
    {
        m_audios[aAudioId].Stop();
    }

    public static void playAtPoint(int aAudioId, float point) //plays audio from start with defined offset, the 'point'.
    {
        m_audios[aAudioId].time = point;
        m_audios[aAudioId].Play();
    }
}
