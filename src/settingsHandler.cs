/*
 * Stores game speed, master volume and music mute in PlayerPrefs and applies them. Speeds 0, 1 and
 * 2 map to Time.timeScale 1.5, 2 and 4, to a label of 1, 2 and 4, and to a pitch for the pawn
 * select and deselect sounds. Opening settings pauses the game with a time scale of 0 after
 * reading the current speed back from the time scale, and closing restores the time scale from
 * m_gameSpeed and saves. Start loads saved values, defaulting to speed 0 and volume 0.9 when no
 * speed key exists, and then closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class settingsHandler : MonoBehaviour
{
    public GameObject m_playerIcon;
    public GameObject m_settingsButton;
    public GameObject m_settingsBG;
    public GameObject m_confirmationWindow;
    public float m_vol;
    public Image m_volumeIcon;
    public Sprite[] m_volIcons;
    /// <summary>
    /// Index of the volume sprite currently shown; volumeIconChange skips all work when asked for
    /// this same icon.
    /// </summary>
    int m_usedIcon = 0;
    public int m_gameSpeed; // 0 slow, 1 normal, 2 turbo
    public Text m_gameSpeedText;
    public GameObject muteTexture;

    private string clickedName;
    public bool ngStartTutorial;

    // Start is called before the first frame update
    void Start() 
    {
        // GetInt returns 0 for a missing key, so the mute overlay starts hidden until a mute has
        // been saved; only the overlay is set here, not the music volumes.
        if(PlayerPrefs.GetInt("mutedMusic") == 0)
        {
            muteTexture.GetComponent<Image>().enabled = false;
        }
        else
        {
            muteTexture.GetComponent<Image>().enabled = true;
        }

        float volume = 0.9f;
        // Volume is read only when s_speed exists, which relies on saveSettings writing both keys
        // together.
        if (PlayerPrefs.HasKey("s_speed"))
        {
            m_gameSpeed = PlayerPrefs.GetInt("s_speed");
            volume = PlayerPrefs.GetFloat("s_volume");
        }
        else
        {
            m_gameSpeed = 0;
        }
        updateSpeedImg();
        updateSoundPitchLevel();

        m_settingsBG.transform.Find("volumeSlider").GetComponent<Slider>().value = volume;
        slideVolume(volume);
        // Closing here converts the loaded speed into a time scale, hides the panel and saves.
        closeSettings();

    }

    void saveSettings()
    {
        soundHandler.playSound("sound_random1", 0);
        PlayerPrefs.SetFloat("s_volume", m_vol);
        PlayerPrefs.SetInt("s_speed", m_gameSpeed);
        print("saved");
    }

    public void openConfirmation(bool ngTutorial)
    {
        ngStartTutorial = ngTutorial;
        saveSettings();
        m_confirmationWindow.SetActive(true);
    }
    public void closeConfirmation()
    {
        m_confirmationWindow.SetActive(false);
    }

    public void openSettings()
    {
        // The speed is read back by exact float comparison, so any other scale, including 0 while
        // the panel is already open, leaves m_gameSpeed unchanged.
        if (Time.timeScale == 1.5f)
        {
            m_gameSpeed = 0;
        }
        else if (Time.timeScale == 2f)
        {
            m_gameSpeed = 1;
        }
        else if (Time.timeScale == 4f)
        {
            m_gameSpeed = 2;
        }

        // A time scale of 0 freezes scaled time until closeSettings sets it again.
        Time.timeScale = 0f;
        m_settingsBG.SetActive(true);
        m_settingsButton.GetComponent<Button>().interactable = false;
    }

    public void closeSettings()
    {
        // Any value other than 1 or 2 falls to the default and runs at 1.5.
        switch (m_gameSpeed)
        {
            default:
                Time.timeScale = 1.5f;
                break;
            case 1:
                Time.timeScale = 2.0f;
                break;
            case 2:
                Time.timeScale = 4.0f;
                break;
        }

        m_settingsBG.SetActive(false);
        m_settingsButton.GetComponent<Button>().interactable = true;

        saveSettings();
    }

    public void nextSpeed()
    {
        // Cycles 0 -> 1 -> 2 -> 0 and updates the label and pitch at once; Time.timeScale changes
        // only when closeSettings runs.
        m_gameSpeed++;
        if (m_gameSpeed > 2)
        {
            m_gameSpeed = 0;
        }
        updateSpeedImg();
        updateSoundPitchLevel();
        saveSettings();
    }
    void updateSpeedImg()
    {
        switch (m_gameSpeed)
        {
            default:
                m_gameSpeedText.text = "1";
                Color targetColorNormal = new Color(1.0f, 1.0f, 1.0f);
                m_gameSpeedText.CrossFadeColor(targetColorNormal, 0.5f, true, false);
                break;
            case 1:
                m_gameSpeedText.text = "2";
                Color targetColorSlow = new Color(1.0f, 0.75f, 0.75f);
                m_gameSpeedText.CrossFadeColor(targetColorSlow, 0.5f, true, false);
                break;
            case 2:
                m_gameSpeedText.text = "4";
                Color targetColorQuick = new Color(1.0f, 0.50f, 0.50f);
                m_gameSpeedText.CrossFadeColor(targetColorQuick, 0.5f, true, false);
                break;
        }
    }

    public void slideVolume(float SliderVolume)
    {
        m_vol = SliderVolume;
        AudioListener.volume = m_vol;
        // Above 0.7 gives icon 3, above 0.35 gives 2, above 0 gives 1 and exactly 0 gives 0, so
        // 0.5 shows icon 2; a negative value matches none and keeps the old icon.
        if(m_vol > 0.7)
        {
            volumeIconChange(3);
        }
        else if(m_vol <= 0.7 && m_vol > 0.35)
        {
            volumeIconChange(2);
        }
        else if(m_vol <= 0.35 && m_vol > 0)
        {
            volumeIconChange(1);
        }
        else if(m_vol == 0)
        {
            volumeIconChange(0);
        }
    }

    void volumeIconChange(int icon) 
    {
        // The sprite, its size and a save change only when the range changes, so dragging within
        // one range saves nothing.
        if (m_usedIcon != icon)
        {
            m_volumeIcon.sprite = m_volIcons[icon];
            m_usedIcon = icon;

            Vector2 imgSize = new Vector2(22, 22);
            switch (icon)
            {
                default:
                    imgSize = new Vector2(22, 22);
                    break;
                case 1:
                    imgSize = new Vector2(26, 24);
                    break;
                case 2:
                    imgSize = new Vector2(30, 23);
                    break;
                case 3:
                    imgSize = new Vector2(32, 22);
                    break;
            }

            m_volumeIcon.GetComponent<RectTransform>().sizeDelta = imgSize;
            saveSettings();
        }
    }

    public void toggleMusicMute()
    {
        // Unmuting sets music0 to 0.45 and music1 and music2 to full volume.
        if (PlayerPrefs.GetInt("mutedMusic") == 0)
        {
            soundHandler.setVolume("music0", 0.0f);
            soundHandler.setVolume("music1", 0.0f);
            soundHandler.setVolume("music2", 0.0f);
            muteTexture.GetComponent<Image>().enabled = true;
            PlayerPrefs.SetInt("mutedMusic", 1);
        }
        else
        {
            soundHandler.setVolume("music0", 0.45f);
            soundHandler.setVolume("music1", 1f);
            soundHandler.setVolume("music2", 1f);
            muteTexture.GetComponent<Image>().enabled = false;
            PlayerPrefs.SetInt("mutedMusic", 0);
        }
    }

    public void updateSoundPitchLevel()
    {
        float speedPitch = 1.0f;
        switch (m_gameSpeed)
        {
            default:
                speedPitch = 1.0f;
                break;
            case 1:
                speedPitch = 1.35f;
                break;
            case 2:
                speedPitch = 1.70f;
                break;
        }
        // Only these four pawn sounds follow game speed, so speed 2 plays them at pitch 1.7.
        soundHandler.setPitch("sound_pawn_select", speedPitch);
        soundHandler.setPitch("sound_pawn_select2", speedPitch);
        soundHandler.setPitch("sound_pawn_deselect", speedPitch);
        soundHandler.setPitch("sound_pawn_deselect2", speedPitch);
    }

}
