/*
 * Runs the main menu. Start uses saved PlayerPrefs to choose between a fresh layout with Continue
 * hidden and the full layout, then plays the entry animations and restores music and master
 * volume. The New Game, Continue and confirm-dialog buttons all lead to loadKimble. That coroutine
 * blocks input, plays the exit animations, loads the "kimble" scene and then unloads "menu". The
 * "player_Color" key acts as the save marker: the value "none" means there is no progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class menuHandler : MonoBehaviour
{
    public GameObject m_bgTRSP;
    public GameObject m_logoObj;
    public GameObject m_content;
    public GameObject m_contentButtonNewGame;
    public GameObject m_contentButtonContinue;
    public GameObject m_confirmBox;
    public Sprite continueDisabledTex;
    private Animator anim1;
    private Animator anim2;
    private inputLimiter m_IL;

    public Quaternion rot_from = Quaternion.Euler(0f, 0f, 0f);
    public Quaternion rot_toZero = Quaternion.Euler(0f, 0f, 0f);
    public float speed = 2.1f;

    /// <summary>
    /// Removing "player_Color" makes the next Start take the fresh-install branch, so Continue is
    /// hidden.
    /// </summary>
    void wipePrefs()
    {
        PlayerPrefs.DeleteKey("unlocked_strategic");
        PlayerPrefs.DeleteKey("tutorialStart");
        PlayerPrefs.DeleteKey("player_Color");
        PlayerPrefs.DeleteKey("s_speed");
        PlayerPrefs.DeleteKey("s_volume");
        PlayerPrefs.DeleteKey("AI_1");
        PlayerPrefs.DeleteKey("AI_2");
        PlayerPrefs.DeleteKey("AI_3");
        PlayerPrefs.DeleteKey("AI_difficulty");
        PlayerPrefs.DeleteKey("pawns_Blue");
        PlayerPrefs.DeleteKey("pawns_Green");
        PlayerPrefs.DeleteKey("pawns_Red");
        PlayerPrefs.DeleteKey("pawns_Yellow");
        PlayerPrefs.DeleteKey("currentColor");
        PlayerPrefs.DeleteKey("mutedMusic");
    }

    // Use this for initialization
    void Start()
    {
        m_IL = FindObjectOfType(typeof(inputLimiter)) as inputLimiter;

        // Continue is hidden when the key is missing, or when it is "none" and tutorialStart is 0.
        // If it is "none" with a nonzero tutorialStart, Continue stays active but doEntryAnimStuff
        // gives it no entry trigger.
        if (PlayerPrefs.HasKey("player_Color"))
        {
            if (PlayerPrefs.GetString("player_Color") == "none")
            {
                if (PlayerPrefs.GetInt("tutorialStart") == 0) // first time load, continue hidden
                {
                    // Moves the logo pieces and the New Game label, and shrinks the content panel
                    // to 350 by 220, to fill the space left by Continue. The same layout is
                    // repeated in the else branch below.
                    m_logoObj.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -35);
                    m_logoObj.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -35);
                    m_logoObj.transform.GetChild(2).GetComponent<RectTransform>().anchoredPosition = new Vector3(-75, -80);
                    m_logoObj.transform.GetChild(3).GetComponent<RectTransform>().anchoredPosition = new Vector3(125, 15);
                    m_contentButtonNewGame.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -55);
                    m_content.GetComponent<RectTransform>().sizeDelta = new Vector2(350, 220);

                    m_contentButtonContinue.SetActive(false); // btn deactivated
                }
            }
        }
        else
        {
            m_logoObj.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -35);
            m_logoObj.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -35);
            m_logoObj.transform.GetChild(2).GetComponent<RectTransform>().anchoredPosition = new Vector3(-75, -80);
            m_logoObj.transform.GetChild(3).GetComponent<RectTransform>().anchoredPosition = new Vector3(125, 15);
            m_contentButtonNewGame.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -55);
            m_content.GetComponent<RectTransform>().sizeDelta = new Vector2(350, 220);

            m_contentButtonContinue.SetActive(false); // btn deactivated
        }

        // Must run after the layout branch, because its own check on "player_Color" decides
        // whether Continue gets its entry trigger.
        doEntryAnimStuff();


        soundHandler.playSound("music0", 0f);
        soundHandler.playSound("music2", 0f);


        if (!PlayerPrefs.HasKey("mutedMusic")) // if not muted and new install, unmute it
        {
            // On a first run the key is only created. The music volumes are left as soundHandler
            // has them.
            PlayerPrefs.SetInt("mutedMusic", 0);
        }
        else if (PlayerPrefs.GetInt("mutedMusic") == 1) // muted music in optionsmenu, so dont unmute
        {
            soundHandler.setVolume("music0", 0f);
            soundHandler.setVolume("music1", 0f);
            soundHandler.setVolume("music2", 0f);
        }
        else // restore music volume/unmute
        {
            soundHandler.setVolume("music0", 0.45f);
            soundHandler.setVolume("music1", 1f);
            soundHandler.setVolume("music2", 1f);
        }

        if (PlayerPrefs.HasKey("s_volume"))
        {
            AudioListener.volume = PlayerPrefs.GetFloat("s_volume");
        }
        else
        {
            // Used only until an "s_volume" value has been saved.
            AudioListener.volume = 0.9f;
        }
    }

    public void doEntryAnimStuff()
    {
        anim1 = m_contentButtonNewGame.GetComponent<Animator>();
        anim1.SetTrigger("entry1");
        // Continue is animated only when a real colour has been saved, which matches the case
        // where Start keeps it in the full layout.
        if (PlayerPrefs.HasKey("player_Color"))
        {
            if (PlayerPrefs.GetString("player_Color") != "none")
            {
                anim2 = m_contentButtonContinue.GetComponent<Animator>();
                anim2.SetTrigger("entry2");
            }
        }
    }

    public void doExitAnimStuff()
    {
        Color destColor = new Color(1f, 1f, 1f, 0f);
        // Fades the background toward fully transparent white while the logo and the content panel
        // play their exit triggers.
        m_bgTRSP.ColorTo(destColor, 1.0f, 0f);

        anim1 = m_logoObj.GetComponent<Animator>();
        anim1.SetTrigger("a_exit");
        anim2 = m_content.GetComponent<Animator>();
        anim2.SetTrigger("a_exit");
    }

    // Update is called once per frame
    void Update()
    {
        // Spins the background about its z axis at 4 degrees per second.
        m_bgTRSP.transform.Rotate(Vector3.forward * Time.deltaTime * 4.0f);
    }

    public void clickedConfirmOK()
    {
        // Overwrites the save marker before loading, so the game scene starts with no earlier
        // progress.
        PlayerPrefs.SetString("player_Color", "none");
        PlayerPrefs.SetInt("tutorialStart", 0);
        StartCoroutine(loadKimble());

        m_confirmBox.SetActive(false);
    }

    public void clickedConfirmNO()
    {
        m_confirmBox.SetActive(false);
    }

    public void clickedNewGame() // "NEW GAME" button
    {
        if (PlayerPrefs.HasKey("player_Color"))
        {
            // Any colour other than "none" counts as saved progress, so the player must confirm
            // before it is erased.
            if (PlayerPrefs.GetString("player_Color") != "none")
            {
                // show popup: Are you sure? This will erase earlier progress
                m_confirmBox.SetActive(true);
            }
            else
            { // let him start new game
                PlayerPrefs.SetInt("tutorialStart", 0);
                StartCoroutine(loadKimble());
            }
        }
        else // no color key exists either so there's no other key just return/load normally
        {
            // tutorialStart is only reset if it already exists, and it is never created here.
            if (PlayerPrefs.HasKey("tutorialStart"))
            {
                PlayerPrefs.SetInt("tutorialStart", 0);
            }

            StartCoroutine(loadKimble());
        }
    }

    public void clickedContinue() // "CONTINUE" button
    {
        StartCoroutine(loadKimble());
    }

    IEnumerator loadKimble()
    {
        // Input stays off for the whole transition, so further button presses cannot start a
        // second load.
        m_IL.toggleInput(false);


        doExitAnimStuff();

        // Gives the 1.0 second background fade and the exit animations time to finish before the
        // scene changes.
        yield return new WaitForSeconds(1.5f); // wait a lil until menu is gone


        // load gameplay scene
        AsyncOperation async = SceneManager.LoadSceneAsync("kimble");

        while (!async.isDone)
        {
            yield return null;
        }

        // Runs only after the async load reports done. unloadMe waits one frame and then asks for
        // "menu" to be unloaded.
        StartCoroutine(unloadMe());
    }

    IEnumerator unloadMe()
    {
        yield return null;
        SceneManager.UnloadSceneAsync("menu");
    }
}
