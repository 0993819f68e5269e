/*
 * Drives the game's menu screens by switching panel GameObjects on and off, with every button
 * wired to a handler in Start. Start hides all panels except the start menu and pauses Acb. It
 * also restores a stored game speed and consumes a one-shot "Reset" PlayerPrefs flag, so the
 * Play/Continue label and the resetbool later passed to Game.Play agree on whether a save is
 * loaded. ShowEndgameScreen opens a chain of end screens in which each exit handler shows the
 * next, ending in ResetForReal. Stats and EndgameSummary read counts that
 * RenvezaSave.LoadLifetimeStats rebuilds just before use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Menus : MonoBehaviour
{
    public Gameplay Game;
    public AddChatBubbleFromPassage Acb;
    public RenvezaSave Save;
    public GameObject PauseMenuObj;
    public GameObject StartMenuObj;
    public GameObject CreditsObj;
    public GameObject SettingsObj;
    public GameObject ResetMenuObj;
    public GameObject StatisticsObj;
    public Button PlayContButton;
    public Button CreditsButton;
    public Button SettingsButtonPM;
    public Button CreditsButtonPM;
    public Button ResetButton;
    public Button ExitCreditsButton;
    public Button ExitSettingsButton;
    public Button PMButton;
    public Button ExitPMButton;
    public Button ResetForRealButton;
    public Button ExitResetMenuButton;
    public Button GameSpeedPlusButton;
    public Button GameSpeedMinusButton;
    public Text GameSpeedText;
    public Image StatsTopicsSlider;
    public Image StatsOidlesSlider;
    public Button StatsButton;
    public Button ExitStatsButton;
    public Text StatsTextTopics;
    public Text StatsTextOidles;
    /// <summary>
    /// True when this launch follows ResetForReal. Play hands it to Game.Play, and
    /// RenvezaSave.SavePrefs sets it back to false once a save is written.
    /// </summary>
    public bool resetbool;

    // ENDGAME SUMMARY
    public GameObject BlackES;
    public Button BExitBlackES;
    public GameObject ThanksES;
    public Button BExitThanksES;
    public Text Thanks4P;
    public Text Thanks4P2;
    public GameObject SummaryES;
    public Button BExitSummaryES;
    public GameObject SecretsES;
    public Button BExitSecretsES;
    public GameObject CreditsES;
    public Button BExitCreditsES;
    public Button NewGameButton;
    public Text NewStbsText;
    /// <summary>
    /// Set to true by RenvezaSave.LoadPrefs after a save is restored.
    /// </summary>
    public bool endgame;
    public Image VstbsSlider;
    public Text VstbsText;

    /// <summary>
    /// Multiplier passed to Acb.GameSpeed. The plus and minus handlers keep it between 0.25 and 5
    /// in steps of 0.25, and it is persisted under "GameSpeed"; it stays 1 when no value was ever
    /// stored.
    /// </summary>
    float GameSpeedModifier = 1f;
    public bool IsDebugLogEnabled = true;
    public void Start()
    {
        // Paused at startup so nothing advances behind the start menu until Play clears the flag.
        Acb.Pause = true;

        StartMenuObj.SetActive(true);
        CreditsObj.SetActive(false);
        SettingsObj.SetActive(false);
        PauseMenuObj.SetActive(false);
        ResetMenuObj.SetActive(false);
        StatisticsObj.SetActive(false);
        BlackES.SetActive(false);
        ThanksES.SetActive(false);
        SummaryES.SetActive(false);
        SecretsES.SetActive(false);
        CreditsES.SetActive(false);

        // Several buttons share a handler: NewGameButton opens the same reset confirmation as
        // ResetButton, and both credits buttons call Credits.
        PlayContButton.onClick.AddListener(Play);
        CreditsButton.onClick.AddListener(Credits);
        SettingsButtonPM.onClick.AddListener(Settings);
        CreditsButtonPM.onClick.AddListener(Credits);
        PMButton.onClick.AddListener(PauseM);
        ResetButton.onClick.AddListener(Reset);
        ExitCreditsButton.onClick.AddListener(ExitCredits);
        ExitSettingsButton.onClick.AddListener(ExitSettings);
        ExitPMButton.onClick.AddListener(ExitPauseM);
        ResetForRealButton.onClick.AddListener(ResetForReal);
        ExitResetMenuButton.onClick.AddListener(ExitResetMenu);
        GameSpeedPlusButton.onClick.AddListener(GameSpeedPlus);
        GameSpeedMinusButton.onClick.AddListener(GameSpeedMinus);
        NewGameButton.onClick.AddListener(Reset);
        BExitBlackES.onClick.AddListener(ExitBlackES);
        BExitThanksES.onClick.AddListener(ExitThanksES);
        BExitSummaryES.onClick.AddListener(ExitSummaryES);
        BExitSecretsES.onClick.AddListener(ExitSecretsES);
        BExitCreditsES.onClick.AddListener(ExitCreditsES);
        StatsButton.onClick.AddListener(Stats);
        ExitStatsButton.onClick.AddListener(ExitStats);

        if (PlayerPrefs.HasKey("GameSpeed"))
        {
            float savedGameSpeed = PlayerPrefs.GetFloat("GameSpeed");
            Acb.GameSpeed(savedGameSpeed);
            GameSpeedModifier = savedGameSpeed;
            // A stored 1.25, for example, shows "Game speed: 125%". Without the key, the label
            // keeps whatever text the scene gives it.
            GameSpeedText.text = "Game speed: " + (savedGameSpeed*100f) + "%";
        }

        // ResetForReal writes 1 here just before reloading the scene. Reading it and writing 0
        // makes the reset apply to exactly one launch.
        if (PlayerPrefs.HasKey("Reset"))
        {
            if (PlayerPrefs.GetInt("Reset") == 1) // fixing the dumb ASS bug: reset from prefs
            {                                    // when u try to reset with prefs saved the game would reset to default, but would not delete the prefs, so when again hitting Play was in "Savegame" mode and loaded prefs again
                resetbool = true;               // so u had to press play once more. Basically the game thought u were still not playing for the first time, and loaded previous save.
				PlayerPrefs.SetInt("Reset", 0); // so now, if reset with prefs was clicked, the game knows u r playing for the first time, even if it has a PlayerPrefs bon voyage
            }
        }

        // With resetbool set, a leftover "Savegame" key is ignored and the button reads Play,
        // which matches the Game.Play(true) call that follows.
        if (resetbool == false && PlayerPrefs.HasKey("Savegame"))
        {
            PlayContButton.GetComponentInChildren<Text>().text = "Continue"; // Really care coz don't want newbie confusion. Check when checking PlayContButton script.
        }
        else
        {
            PlayContButton.GetComponentInChildren<Text>().text = "Play";
        }
    }

    public void ShowEndgameScreen()
    {
        StartCoroutine(ShowEndgameCoro());
    }

    /// <summary>
    /// Waits 3 seconds with Acb paused, then shows BlackES and starts one parallel fade for every
    /// Image under it. The player moves on through BExitBlackES.
    /// </summary>
    IEnumerator ShowEndgameCoro()
    {
        Acb.Pause = true;
        yield return new WaitForSeconds(3);

        BlackES.SetActive(true);
        Image[] targets = BlackES.GetComponentsInChildren<Image>();
        foreach (Image target in targets)
        {
            StartCoroutine(FadeIn(target));
        }

        Debug.Log("VisitedStoryblocks: " + Acb.VisitedStoryblocks.List.Count);
    }

    /// <summary>
    /// Fades an image from fully transparent back up to the alpha it had in the scene, over about 3
    /// seconds. There are targetalpha/0.01 steps, each waiting 3 divided by that count; alpha 0.5
    /// gives 50 steps of 0.06 s. An image whose alpha is already 0 skips the loop.
    /// </summary>
    IEnumerator FadeIn(Image target) // image1, image2, image3 ламбда дай
    {
        float alphaDecayTime = 3f;
        float alphaDropByAmount = 0.01f;
        float targetalpha = target.color.a;

        float alphaDecayRate = alphaDecayTime / (targetalpha / alphaDropByAmount);
        target.color -= new Color(0f, 0f, 0f, targetalpha);

        float alpha = 0;

        while (alpha < targetalpha)  
        {
            target.color += new Color(0f, 0f, 0f, alphaDropByAmount);
            alpha += alphaDropByAmount;
            yield return new WaitForSeconds(alphaDecayRate);
        }

        yield return new WaitForSeconds(alphaDecayRate);
    }

    /// <summary>
    /// Same fade as FadeIn, applied to a Text colour; used for the two thanks lines.
    /// </summary>
    IEnumerator FadeInT(Text target) // image1, image2, image3 ламбда дай
    {
        float alphaDecayTime = 3f;
        float alphaDropByAmount = 0.01f;
        float targetalpha = target.color.a;

        float alphaDecayRate = alphaDecayTime / (targetalpha / alphaDropByAmount);
        target.color -= new Color(0f, 0f, 0f, targetalpha);

        float alpha = 0;

        while (alpha < targetalpha)  
        {
            target.color += new Color(0f, 0f, 0f, alphaDropByAmount);
            alpha += alphaDropByAmount;
            yield return new WaitForSeconds(alphaDecayRate);
        }

        yield return new WaitForSeconds(alphaDecayRate);
    }

    /// <summary>
    /// Fills the summary panel. VstbsSlider shows this run's visited storyblocks over the total
    /// minus 12 entries that are not topics (11 plus one idle). For example, 30 visited out of 72
    /// storyblocks gives 30/60 = 0.5. LoadLifetimeStats runs first so LifetimeStoryblocksReached
    /// also holds entries from earlier playthroughs.
    /// </summary>
    void EndgameSummary()
    {
        Save.LoadLifetimeStats();
        SummaryES.SetActive(true);

        float currentstbcount = Acb.LifetimeStoryblocksReached.List.Count;
        float oldstbcount = Acb.VisitedStoryblocks.List.Count;
        float idlecount = 1f;
        float excl = 11f+idlecount;
        float Aallstbs = Save.storyblocks.List.Count; //topics Conversation contains
        // Stored by RenvezaSave.SaveStartStats. Unity returns 0 for a missing key, so without it
        // NewStbsText shows the whole lifetime count.
        float startlifecount = PlayerPrefs.GetInt("LifetimeVisitedStbsAtGameStart");

        float VSts = oldstbcount / (Aallstbs-excl);
        VstbsSlider.fillAmount = VSts;
        VstbsText.text = oldstbcount + "/" + (Aallstbs-excl) + " topics";
        // Lifetime entries gained since the session started, e.g. 47 now minus 40 at start shows
        // "7 of which you".
        NewStbsText.text = (currentstbcount - startlifecount) + " of which you";

        Debug.Log("lifeCount = "+ currentstbcount);
        Debug.Log("oldLifecount = "+ startlifecount);
    }

    /// <summary>
    /// End-screen order: Black, Thanks, Summary, Stats with Secrets, Credits, then the start menu
    /// and a reset reload.
    /// </summary>
    public void ExitBlackES()
    {
        BlackES.SetActive(false);
        ThanksES.SetActive(true);
        StartCoroutine(FadeInT(Thanks4P));
        StartCoroutine(FadeInT(Thanks4P2));
    }

    public void ExitThanksES()
    {
        ThanksES.SetActive(false);
        EndgameSummary();
    }

    /// <summary>
    /// Reuses Stats to fill the statistics panel, then hides its normal exit button so the player
    /// can only go on through SecretsES.
    /// </summary>
    public void ExitSummaryES()
    {
        SummaryES.SetActive(false);
        Stats();
        SecretsES.SetActive(true);
        ExitStatsButton.gameObject.SetActive(false);
    }

    public void ExitSecretsES()
    {
        StatisticsObj.SetActive(false);
        SecretsES.SetActive(false);
        CreditsObj.SetActive(true);
        CreditsES.SetActive(true);
        // Hides the normal credits exit so the only way forward is BExitCreditsES.
        ExitCreditsButton.gameObject.SetActive(false);
    }

    public void ExitCreditsES()
    {
        StartMenuObj.SetActive(true);
        CreditsObj.SetActive(false);
        CreditsES.SetActive(false);
        // Ends the run by reloading the scene in reset mode, so the next launch begins a new game
        // rather than offering Continue.
        ResetForReal();
    }


    public void Play()
    {
        //"Savegame" PlayerPref is made only with Continue method 
        StartMenuObj.SetActive(false);
        // Passing true makes the game start fresh even when a "Savegame" key exists.
        Game.Play(resetbool);
        Acb.Pause = false;
    }

    /// <summary>
    /// Capped at 5 (500%): from 4.75 one press gives 5, and later presses do nothing. Each change
    /// is stored at once so Start can restore it.
    /// </summary>
    public void GameSpeedPlus()
    {
        if (GameSpeedModifier < 5f)
        {
            GameSpeedModifier += 0.25f;
            Acb.GameSpeed(GameSpeedModifier);
            GameSpeedText.text = "Game speed: " + (GameSpeedModifier * 100f) + "%";
            PlayerPrefs.SetFloat("GameSpeed", GameSpeedModifier);
        }
    }

    /// <summary>
    /// The floor is 0.25: from 0.5 one press gives 0.25, and then the check fails. Steps of 0.25
    /// are exact in binary floating point, so both bounds are hit exactly.
    /// </summary>
    public void GameSpeedMinus()
    {
        if (GameSpeedModifier > 0.25f)
        {
            GameSpeedModifier -= 0.25f;
            Acb.GameSpeed(GameSpeedModifier);
            GameSpeedText.text = "Game speed: " + (GameSpeedModifier * 100f) + "%";
            PlayerPrefs.SetFloat("GameSpeed", GameSpeedModifier);
        }
    }

    public void PauseM()
    {
        PauseMenuObj.SetActive(true);
        // ExitPauseM clears this flag again. Opening settings or credits from the pause menu
        // leaves it unchanged.
        Acb.Pause = true;
        if(IsDebugLogEnabled == true)
        {
            Debug.Log("Pause Menu active");
        }
    }

    public void ExitPauseM()
    {
        PauseMenuObj.SetActive(false);
        Acb.Pause = false;
    }

    public void Credits()   
    {
        CreditsObj.SetActive(true);
        if (IsDebugLogEnabled == true)
        {
            Debug.Log("Credits Menu active");
        }
    }

    public void ExitCredits()   
    {
        CreditsObj.SetActive(false);
    }

    public void Settings()
    {
        SettingsObj.SetActive(true);
        if (IsDebugLogEnabled == true)
        {
            Debug.Log("Settings Menu active");
        }
    }

    public void ExitSettings()
    {
        SettingsObj.SetActive(false);
    }

    public void Reset()
    {
        ResetMenuObj.SetActive(true);
    }

    public void ExitResetMenu()
    {
        ResetMenuObj.SetActive(false);
    }

    public void ResetForReal()
    {
        // One-shot flag consumed by Start after the reload. All other PlayerPrefs keys remain, and
        // "ChatScene" is loaded again from scratch.
        PlayerPrefs.SetInt("Reset", 1);
        SceneManager.LoadScene("ChatScene");
    }

    /// <summary>
    /// Fills the statistics panel. Topics slider = (lifetime reached − secrets reached) / (all
    /// storyblocks − 12 − allOidles). Secrets slider = oidlesReached / (allOidles − 1). For
    /// example, 80 storyblocks with 10 secrets, and 40 reached of which 4 are secrets, give 36/58
    /// and 4/9.
    /// </summary>
    public void Stats()
    {
        StatisticsObj.SetActive(true);
        // Must run before the counts below are read, because it merges saved lifetime entries and
        // recomputes oidlesReached and allOidles.
        Save.LoadLifetimeStats();

        float idlecount = 1f;
        float excl = 11f + idlecount; // exclude stuff that's not topics
        float Aallstbs = Save.storyblocks.List.Count; //topics Conversation contains
        float oidlereached = Save.oidlesReached;
        float Astbs = Acb.LifetimeStoryblocksReached.List.Count;
        float Aoidles = Save.allOidles;

        float Sts = (Astbs - oidlereached) / (Aallstbs-excl-Aoidles);
        float Ois = oidlereached / (Aoidles-idlecount); // had to remove 1, coz got 12/11 oidles for some reason
        Debug.Log("Sts = "+ Sts);
        StatsTopicsSlider.fillAmount = Sts;
        Debug.Log("Topics reached: "+(Astbs-oidlereached)+"/"+(Save.storyblocks.List.Count-excl));
        StatsOidlesSlider.fillAmount = Ois;
        Debug.Log("Ois = "+ Ois);
        Debug.Log("StatsOidlesSlider: "+(oidlereached/(Aoidles-idlecount)));
        Debug.Log("Oidles reached: "+oidlereached+"/"+(Aoidles-idlecount));
        StatsTextTopics.text = (Astbs - oidlereached) + "/" + (Save.storyblocks.List.Count - excl - Aoidles) + " conversation topics";
        StatsTextOidles.text = (oidlereached) + "/" + (Aoidles-idlecount) + " secret topics";
    }

    public void ExitStats()
    {
        StatisticsObj.SetActive(false);
    }
}
