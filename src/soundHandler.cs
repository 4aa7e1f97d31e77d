/*
 * Keeps one persistent object whose child AudioSources are reached by child name through static
 * methods. The first instance to wake stores itself and its children's sources and survives scene
 * loads, while later copies destroy their own object. A lookup that finds no source prints a
 * message and does nothing else.
 */
using UnityEngine;
using System.Collections.Generic;

public class soundHandler : MonoBehaviour
{
    private static soundHandler instance = null;
    private static List<AudioSource> m_audios;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            m_audios = new List<AudioSource>();
            for (int i = 0; i < transform.childCount; i++)
            {
                m_audios.Add(transform.GetChild(i).GetComponent<AudioSource>());
            }
            DontDestroyOnLoad(this.gameObject);
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }
    static AudioSource getSound(string aName)
    {
        AudioSource audio = null;
        // The whole list is scanned without stopping, so with duplicate names the last match wins,
        // and null is returned when nothing matches.
        for(int i = 0; i < m_audios.Count; i++)
        {
            if(m_audios[i].gameObject.name == aName)
            {
                audio = m_audios[i];
            }
        }
        return audio;
    }

    public static void setVolume(string aName, float value)
    {
        AudioSource audio = getSound(aName);
        if (audio != null)
        {
            audio.volume = value;
        }
        else
        {
            print("No sound found with: " + aName);
        }
    }

    public static void playSound(string aName, float point)
    {
        AudioSource audio = getSound(aName);
        if (audio != null)
        {
            // Playback starts point seconds into the clip.
            audio.time = point;
            // Any sound whose name contains "pum" gets a random pitch from 0.9 to 1.3 on each
            // play, replacing any pitch set through setPitch.
            if (aName.Contains("pum"))
            {
                float newPitch = Random.Range(0.9f, 1.3f);
                audio.pitch = newPitch;
            }
            audio.Play();
        }
        else
        {
            print("No sound found with: " + aName);
        }
    }
    public static void setPitch(string aName, float gameSpeedPitch)
    {
        AudioSource audio = getSound(aName);
        if (audio != null)
        {
            audio.pitch = gameSpeedPitch;
        }
        else
        {
            print("No sound found with: " + aName);
        }
    }
    public static void stopSound(string aName)
    {
        AudioSource audio = getSound(aName);
        if (audio != null)
        {
            audio.Stop();
        }
        else
        {
            print("No sound found with: " + aName);
        }
    }
}
