/*
 * Shows a radial countdown before an idle action and lets the player skip it. StartCountdown
 * records the current storyblock and arms the timer. Update counts down, reveals the widget once
 * the remaining time is within showTimerTime and fills the slider, then hides and resets
 * everything when the storyblock changes or StopCountdown was called. The skip button only sets
 * skipit, which the caller must poll and clear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IdleTimer : MonoBehaviour
{
    public bool RenvezaDebugEnabled;

    public GameObject idletimer;
    public RadialSlider idleSlider;
    bool idleTimerIsActive;
    bool idleTimerInbound;

    float TimeUntilIdle;
    public float showTimerTime = 5f;
    public StoryblockRef CurrentStoryblockRef;
    /// <summary>
    /// Snapshot of CurrentStoryblockRef taken by StartCountdown; Update compares the two and
    /// cancels the countdown after a storyblock change.
    /// </summary>
    public StoryblockRef CurrentStoryblockRefValue;
    bool JustStop;
    Coroutine coroutine;
    float FullCountdownTime;
    Image[] targets;
    private Button Skip;
    public bool skipit = false;

    // Start is called before the first frame update
    void Start()
    {
        idletimer.SetActive(false);
        Skip = idletimer.GetComponentInChildren<Button>();
        Skip.onClick.AddListener(SkipWait);
    }

    void SkipWait()
    {
        Debug.Log("U clicked idletimer");
        skipit = true;
    }
    // Update is called once per frame
    void Update()
    {
        if (idleTimerInbound == true)
        {
            TimeUntilIdle -= Time.deltaTime;
            if (TimeUntilIdle <= showTimerTime)
            {
                idletimer.SetActive(true);
                idleTimerIsActive = true;
            }

            if (idleTimerIsActive == true)
            {
                // Fills from 0 to 100 over the last showTimerTime seconds; with showTimerTime 5
                // and 2 s left the slider reads 60.
                idleSlider.currentValue = ((showTimerTime - TimeUntilIdle) / showTimerTime) * 100;

            }

            // A stop requested while no countdown runs stays pending and cancels the next
            // countdown on its first Update.
            if (CurrentStoryblockRefValue.Value != CurrentStoryblockRef.Value || JustStop == true)
            {
                idleTimerInbound = false;
                idletimer.SetActive(false);
                idleTimerIsActive = false;
                if (RenvezaDebugEnabled)
                {
                    Debug.Log("Idletimer is hidden & reset");
                }
                idleSlider.currentValue = 0;
                JustStop = false;
            }
        }
    }

    /// <summary>
    /// Calling again while running restarts from the new time; the passage player calls it every
    /// frame with its remaining wait.
    /// </summary>
    public void StartCountdown(float countdownTime)
    {
        CurrentStoryblockRefValue.Value = CurrentStoryblockRef.Value;


        TimeUntilIdle = countdownTime;
        FullCountdownTime = countdownTime;
        idleTimerInbound = true;
    }

    public void StopCountdown()
    {
        JustStop = true;
    }

    private IEnumerator AlphaGain()
    {
        idletimer.SetActive(true);
        float alphaDecayTime = TimeUntilIdle;
        float alphaDropByAmount = 0.01f;

        foreach (Image target in targets)
        {
            float targetalpha = target.color.a;
            Debug.Log("Targetalpha: "+targetalpha);
            float alphaDecayRate = alphaDecayTime / (targetalpha / alphaDropByAmount);
            target.color -= new Color(0, 0, 0, targetalpha);

            float alpha = 0;
            while (alpha < targetalpha)
            {
            
            target.color += new Color(0, 0, 0, alphaDropByAmount);
            alpha += alphaDropByAmount;

            yield return new WaitForSeconds(alphaDecayRate);
            }
            yield return new WaitForSeconds(alphaDecayRate);
        }
    }
}
