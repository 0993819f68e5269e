/*
 * Plays a passage as a timed sequence of chat bubbles, then offers either the passage's links as
 * option bubbles or the player's collected topics as topic bubbles. OnEventRaised starts
 * PlayPassageCoroutine, which steps through InstantiateChatBubbles. As bubbles appear, their topic
 * codes are filtered into PlayerTopics or Idles and an optional overridle is remembered. When
 * there are no links, an idle countdown runs through Idletimer and, when it ends, starts the
 * overridle, the first idle storyblock, the endgame or the "null" topic. Scroll position, Pause
 * and GameSpeed all change the timing, and KillBubbleButtonsNow is shared by every button
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using UnityEngine.Events;
using UnityEngine.UI;
using DnEvents;

public class AddChatBubbleFromPassage : PassageDataListener
{
    /// <summary>
    /// Pairs a speaker name with its own bubble prefab; InstantiateChatBubbles matches Name against
    /// each bubble's who field ignoring case and falls back to ChatBubblePrefab when nothing
    /// matches.
    /// </summary>
    [System.Serializable]
    public class NamedBubble
    {
        public string Name;
        public GameObject ChatBubblePrefab;
    }

    public GameObject ChatBubblePrefab;
    public GameObject ChatOptionPrefab;
    public GameObject ChatTopicPrefab;
    public GameObject ChatBubbleContentWindow;
    /// <summary>
    /// Receives the topic from Storylineevents.DetermineEndgame, which is started when an idle wait
    /// ends with no overridle, no idles and no topics left.
    /// </summary>
    public string Endgame;
    /// <summary>
    /// Set once the endgame topic has been started, so later idle expiries start the "null" topic
    /// instead of determining the endgame again.
    /// </summary>
    private bool IsItTheEndYet=false;
    public NamedBubble[] NamedChatBubbles;
    public PassageRef CurrentPassageRef;
    public Storyblocks Storyblocks;
    public TopicList PlayerTopics;
    public TopicNamesAsset TopicNames;

    // make sure this is a different StoryblockList asset than LifetimeStoryblocksReached! (ruins idlelist otherwise)
    public StoryblockList VisitedStoryblocks;
    
    // make sure this is a different StoryblockList asset than VisitedStoryblocks! (ruins idlelist otherwise)
    public StoryblockList LifetimeStoryblocksReached;
    /// <summary>
    /// Storyblocks queued by IDLE- codes; when the idle wait expires the first entry is started,
    /// and a non-empty list keeps the wait finite.
    /// </summary>
    public StoryblockList Idles;
    public PlayerReference Player;
    public float BubblesPopInterval=0.5f;
    /// <summary>
    /// The Base values are captured in Start from the inspector values, so GameSpeed always scales
    /// from the originals rather than compounding on already scaled values.
    /// </summary>
    float BaseBubblesPopInterval=0.5f;
    public float BubbleWaitTimeMin=0.5f;
    public float BubbleWaitTimeMax=3f;
    float BaseBubbleWaitTimeMin=0.5f;
    float BaseBubbleWaitTimeMax=3f;
    public float AwaitingForIdleTime = 4f;
    /// <summary>
    /// Receives the inspector AwaitingForIdleTime in Start while AwaitingForIdleTime itself is
    /// parked at 9999999; the real value comes back only when a passage whose name contains
    /// "triggersrtopicsclear" plays.
    /// </summary>
    float ActualAwaitingForIdleTime = 10f;
    public UnityEvent OnBubbleAdded;
    public DnEventAsset EventBlockOptions;
    public ScrollRect ScrollRect;
    public float AutoScrollVelocity = 1f;
    /// <summary>
    /// True while the view follows new bubbles; IListenBro turns it off when the user scrolls up,
    /// and MoveScrollRect only moves content while it is true.
    /// </summary>
    bool AutoScrollActive = true;
    public float AutoScrollLimitTEMP = 600f;
    float HeReallyListensBro=1f;
    /// <summary>
    /// Guards the one-time removal of topicsToToss1-3, which also restores the idle wait time;
    /// after that it stays false for the component's lifetime.
    /// </summary>
    bool IaintCleanedDisShitUpYet = true;
    public bool ClearHistoryEnabled = true;
    public bool isDebugInformEnabled;
    /// <summary>
    /// Topic to start when the idle wait ends, taking priority over Idles; cleared at the start of
    /// each passage and set by the last bubble that carries an overridle.
    /// </summary>
    string _overridle;
    /// <summary>
    /// Handle of the passage now playing, kept so that a newer passage can stop it.
    /// </summary>
    private Coroutine _passageCoroutine;
    public GameObject ScrollDownButton;
    private Button SDButt;
    bool BetweenStbs=false;

    public GameObject TopicsOverlay;
    public GameObject topic1;
    public GameObject topic2;
    public GameObject topic3;
    
    public Storyblock topicsToToss1;
    public Storyblock topicsToToss2;
    public Storyblock topicsToToss3;
    public IdleTimer Idletimer;
    public StorylineEvents Storylineevents;
    public StoryblockRef TemporaryStoryblockRef;
    public RenvezaSave RenvezaSave;
    /// <summary>
    /// Armed by ShowAvailableTopics; Update saves once the player's storyblock differs from
    /// TemporaryStoryblockRef, then disarms.
    /// </summary>
    bool IsItSaveTimeYet;
    public bool Pause=false;
    public bool RenvezaDebugEnabled = false;
    /// <summary>
    /// Shared by all KillBubbleButtons coroutines: setting it true, by a click or by the idle wait
    /// ending, disables every pending option and topic button at once; InstantiateLinks and
    /// ShowAvailableTopics reset it to false before adding new buttons.
    /// </summary>
    bool KillBubbleButtonsNow=false;
    public GameObject ShinyTopicPrefab;
    public GameObject ShinyIdlePrefab;
    public GameObject Vader;
    public Menus Menus;
    bool hubbabubba;

    public override void OnEventRaised(PassageData t)
    {
        // Stopping the previous coroutine means a new passage interrupts one still revealing
        // bubbles, and the remaining bubbles, links or topics of the old one are never shown.
        if (_passageCoroutine != null)
        {
            StopCoroutine(_passageCoroutine);
        }
        _passageCoroutine = StartCoroutine(PlayPassageCoroutine(t));
    }

    private void Start()
    {
        ScrollRect.onValueChanged.AddListener(IListenBro);
        ScrollDownButton.SetActive(false);
        SDButt = ScrollDownButton.GetComponent<Button>();
        SDButt.onClick.AddListener(ButtonMeBaby);
        // Parking the wait at 9999999 makes the idle countdowns practically endless until the
        // topics-clear passage copies the saved value back.
        ActualAwaitingForIdleTime = AwaitingForIdleTime;
        AwaitingForIdleTime = 9999999f;
        // Gives TemporaryStoryblockRef a baseline equal to the current storyblock;
        // ShowAvailableTopics reassigns it each time it clears history.
        TemporaryStoryblockRef.Value = Player.CurrentStoryblockRef.Value;
        BaseBubbleWaitTimeMin = BubbleWaitTimeMin;
        BaseBubbleWaitTimeMax = BubbleWaitTimeMax;
        BaseBubblesPopInterval = BubblesPopInterval;
    }

    void Update()
    {
        // Saves once per storyblock change: the flag is armed when topics are shown and flipped
        // back to false here right after the save.
        if(IsItSaveTimeYet && TemporaryStoryblockRef.Value!=Player.CurrentStoryblockRef.Value)
        {
            RenvezaSave.SavePrefs();
            IsItSaveTimeYet = !IsItSaveTimeYet;
        }
    }

    /// <summary>
    /// Turns auto-scroll off and shows the scroll-down button when the normalized vertical position
    /// rises above viewport height divided by content height, and back on with the button hidden
    /// when it falls below. A 600 high viewport over 1200 of content gives a limit of 0.5. A value
    /// exactly at the limit leaves the state as it was, and nothing changes while the content fits
    /// inside the viewport.
    /// </summary>
    public void IListenBro(Vector2 value)
    {
        float scrollLimitRisingEdge = ScrollRect.viewport.rect.height / ScrollRect.content.rect.height;
        if(ScrollRect.content.rect.height - ScrollRect.viewport.rect.height  > 0) //Check if Scroll is needed at all by checking whether content height is greater than viewport height (this can happen during free roaming)
        {
            if(value.y > scrollLimitRisingEdge)
            {
                AutoScrollActive = false;
            }
            if(!AutoScrollActive)
                {
                    ScrollDownButton.SetActive(true);
                }
            if(value.y < scrollLimitRisingEdge)
            {
                AutoScrollActive = true;
            }
            if(AutoScrollActive)
                {
                    ScrollDownButton.SetActive(false);
                }
            
        }

    }
    /// <summary>
    /// Gives the content 25 times the velocity MoveScrollRect uses and re-enables auto-scroll, so
    /// later bubbles keep moving the view again.
    /// </summary>
    private void ButtonMeBaby()
    {
        ScrollRect.velocity = Vector2.down * AutoScrollVelocity * 25f;
        AutoScrollActive = true;
    }
    private IEnumerator PlayPassageCoroutine(PassageData p)
    {
        // Clearing here means an overridle from an earlier passage never carries over; only
        // bubbles of this passage can set it.
        _overridle = null;
        yield return null;
        foreach (var step in InstantiateChatBubbles(p))
        {
            yield return step;
        }

        yield return new WaitForSeconds(BubbleWaitTimeMin);

        // Links are read from CurrentPassageRef, not from the PassageData argument.
        var links = CurrentPassageRef.Value.links;

        if (links != null && links.Length > 0)
        {
            InstantiateLinks(links);
        }
        else
        {
            ShowAvailableTopics();
            float waitTime = AwaitingForIdleTime;
            float fullWaitTime = AwaitingForIdleTime;
            // With topics on offer, no idles queued and no overridle, the wait becomes practically
            // endless, so the player has to pick a topic to move on.
            if(PlayerTopics.List.Any() && !Idles.List.Any() && _overridle == null)
            {
                fullWaitTime = 9999999f;
                waitTime = 9999999f;
            }
            // Each frame counts down; being scrolled up from the bottom or Pause resets the
            // remaining time to the full wait and hides the timer, otherwise the timer is re-armed
            // with the remaining time every frame. The timer's skip button zeroes the wait at
            // once.
            while (waitTime > 0)
            {
                waitTime -= Time.deltaTime;

                if (ScrollRect.normalizedPosition.y > ((ScrollRect.viewport.rect.height / ScrollRect.content.rect.height))
                 || Pause == true)
                {
                    waitTime += Time.deltaTime;
                    Idletimer.StopCountdown();
                    waitTime = fullWaitTime;
                }
                else
                {
                Idletimer.StartCountdown(waitTime);
                }

                if(Idletimer.skipit)
                {
                    Idletimer.skipit = false;
                    waitTime = 0;
                    Idletimer.StopCountdown();
                    Debug.Log("SKIPPED IDLE WAIT");
                }
                yield return null;
            }
            // Expiry disables every button still waiting in KillBubbleButtons, so old topics or
            // options cannot be clicked while the next content starts.
            KillBubbleButtonsNow = true;

            if (_overridle != null)
            {
                Player.StartTopic(_overridle);
            }
            else
            {
               // Fallback order: the overridle, then the first queued idle, then the endgame once
               // when no topics are left, otherwise the topic code "null".
               Storyblock firstIdle = Idles.List.FirstOrDefault();
                if (firstIdle != null)
                {
                    Player.StartStoryblock(firstIdle);
                }
                else
                {
                if(IsItTheEndYet==false && PlayerTopics.List.Count==0)
                {
                    IsItTheEndYet = true;
                    Endgame = Storylineevents.DetermineEndgame();
                    Player.StartTopic(Endgame);
                    // Parks the wait at 9999999 again, so after the endgame the idle countdown
                    // practically stops.
                    AwaitingForIdleTime = 9999999f;
                }
                else
                {
                    Player.StartTopic("null");
                }
                }
            }
        }
    }

    /// <summary>
    /// Must be run inside a coroutine, since it yields the waits between bubbles. The gap before
    /// each bubble comes from the previous bubble's text: length times BubblesPopInterval times
    /// idletimescale, where 0 counts as 1, clamped to BubbleWaitTimeMin..BubbleWaitTimeMax. With
    /// the defaults a 4-character text gives 2 s and a 20-character text gives 10 s, clamped to 3
    /// s; the first bubble appears without a gap.
    /// </summary>
    private IEnumerable InstantiateChatBubbles(PassageData p)
    {
        float bubbleWaitTime = 0f;
        foreach (var bubbleData in p.bubbles)
        {
            float intervalScale = bubbleData.idletimescale == 0 ? 1f : bubbleData.idletimescale;

            // An ENDGAME bubble opens the endgame screen but is still created and shown like any
            // other bubble.
            if (bubbleData.who == "ENDGAME")
            {
                Debug.Log("It's endgame time, baby.");
                Menus.ShowEndgameScreen();
            }
            
            var namedBubble = NamedChatBubbles.FirstOrDefault(b => b.Name.Equals(bubbleData.who, StringComparison.OrdinalIgnoreCase));

            // Pause is checked both before and after the gap, so a pause that starts during the
            // wait only takes effect once the wait is over.
            while (Pause)
            {
                yield return null;
            }
            yield return new WaitForSeconds(bubbleWaitTime);
            while (Pause)
            {
                yield return null;
            }
            bubbleWaitTime = bubbleData.text.Length * BubblesPopInterval * intervalScale;
            if (bubbleWaitTime < BubbleWaitTimeMin)
            {
                bubbleWaitTime = BubbleWaitTimeMin;
            }
            else if (bubbleWaitTime > BubbleWaitTimeMax)
            {
                bubbleWaitTime = BubbleWaitTimeMax;
            }

            var bubble = Instantiate(namedBubble != null ? namedBubble.ChatBubblePrefab : ChatBubblePrefab, ChatBubbleContentWindow.transform);

            bubble.GetComponentInChildren<Text>().text = bubbleData.text;

            if (bubbleData.topics != null)
            foreach (var topic in bubbleData.topics)
            {
                // IDLE- codes queue storyblocks and other codes become topic strings; either one
                // is added only if it was not visited, is not listed already, and some storyblock
                // has that code name.
                if (topic.Contains("IDLE-"))
                {

                    bool shouldItBeAdded = true;
                    if(VisitedStoryblocks.List.Any(sb => sb.codeNames.Contains(topic)))
                    {
                        if (RenvezaDebugEnabled)
                        {
                            Debug.Log("Idle '" + topic + "' not added because it has already been visited");
                        }
                        shouldItBeAdded = false;
                    }
                    if(Idles.List.Any(sb => sb.codeNames.Contains(topic)))
                    {
                        if (RenvezaDebugEnabled)
                        {
                            Debug.Log("Idle '" + topic + "' not added because it's on the idlelist already");
                        }
                        shouldItBeAdded = false;
                    }
                    if(!Storyblocks.List.Any(sb => sb.codeNames.Contains(topic)))
                    {
                        if (RenvezaDebugEnabled)
                        {
                            Debug.Log("Idle w codename '" + topic + "' DOES NOT EXIST");
                        }
                        shouldItBeAdded = false;
                    }

                    if(shouldItBeAdded==true)
                    {
                        // Idles stores the Storyblock looked up by code name, whereas PlayerTopics
                        // below stores the code string itself.
                        Idles.Add(Storyblocks.GetStoryblock(topic));
                        if (RenvezaDebugEnabled)
                        {
                            Debug.Log("ADDED TO IDLE LIST: "+topic);
                        }
                    }
                }
                else
                {
                    bool shouldItBeAdded = true;
                    if (VisitedStoryblocks.List.Any(sb => sb.codeNames.Contains(topic)))
                    {
                        if (RenvezaDebugEnabled)
                        {
                            Debug.Log("Topic '" + topic + "' not added because it has already been visited");
                        }
                        shouldItBeAdded = false;
                    }
                    if(PlayerTopics.List.Any(sb => sb == topic))
                    {
                        if (RenvezaDebugEnabled)
                        {
                            Debug.Log("Topic '" + topic + "' not added because it's on the topiclist already");
                        }
                        shouldItBeAdded = false;
                    }
                    if(!Storyblocks.List.Any(sb => sb.codeNames.Contains(topic)))
                    {
                        if (RenvezaDebugEnabled)
                        {
                            Debug.Log("Topic w codename '" + topic + "' DOES NOT EXIST");
                        }
                        shouldItBeAdded = false;
                    }
                    if(shouldItBeAdded==true)
                    {
                        PlayerTopics.Add(topic);
                        if (RenvezaDebugEnabled)
                        {
                            Debug.Log("Added topic: " +topic);
                        }
                    }
                }
            }

            // add optional overridle
            if (bubbleData.overridle != null)
            {
                // When several bubbles carry an overridle, the last one wins and a warning names
                // both values.
                if (_overridle != null)
                {
                    Debug.LogWarning("Overriding overridle \"" + bubbleData.overridle + "\" over \"" + _overridle + ".");
                }

                _overridle = bubbleData.overridle;

                if (RenvezaDebugEnabled)
                {
                    Debug.Log("Overridle: " + bubbleData.overridle);
                }
            }

            MoveScrollRect();

            OnBubbleAdded.Invoke();

            // Shows one topic marker per topic held, up to three; with more than three the markers
            // keep the state left by the previous bubble.
            if(PlayerTopics.List.Count == 0)
            {
                topic1.SetActive(false);
                topic2.SetActive(false);
                topic3.SetActive(false);   
            }
            else if(PlayerTopics.List.Count == 1)
            {
                topic1.SetActive(true);
                topic2.SetActive(false);
                topic3.SetActive(false);
            }
            else if(PlayerTopics.List.Count == 2)
            {
                topic1.SetActive(true);
                topic2.SetActive(true);
                topic3.SetActive(false);
            }
            else if(PlayerTopics.List.Count == 3)
            {
                topic1.SetActive(true);
                topic2.SetActive(true);
                topic3.SetActive(true);
            }

            // Checked after every bubble but runs at most once: the topics-clear passage removes
            // the three configured topics and restores the idle wait time saved in Start.
            if(CurrentPassageRef.Value.name.Contains("triggersrtopicsclear") & IaintCleanedDisShitUpYet == true)
            {
            PlayerTopics.Remove(topicsToToss1);
            PlayerTopics.Remove(topicsToToss2);
            PlayerTopics.Remove(topicsToToss3);
            if (RenvezaDebugEnabled)
                {
                    Debug.Log("Removed dem looping topics, bro.");
                }
                AwaitingForIdleTime = ActualAwaitingForIdleTime;
                IaintCleanedDisShitUpYet = false;
            }
            
        }
    }


    /// <summary>
    /// Adds one option bubble per link, wiring its TakePathAction to the link; clearing the shared
    /// flag first keeps the new buttons usable.
    /// </summary>
    private void InstantiateLinks(Passage.Link[] links)
    {
        KillBubbleButtonsNow = false;
        foreach (var l in links)
        {
            var linkBubble = Instantiate(ChatOptionPrefab, ChatBubbleContentWindow.transform);
            linkBubble.GetComponentInChildren<Text>().text = l.name;
            linkBubble.GetComponentInChildren<TakePathAction>().Link = l;
            
            MoveScrollRect();

            OnBubbleAdded.Invoke();
            // Each option stays clickable until any button is clicked or the idle wait ends.
            StartCoroutine(KillBubbleButtons(linkBubble));
        }
    }

    /// <summary>
    /// When ClearHistoryEnabled, records the current storyblock, arms the save in Update and starts
    /// fading every tagged bubble whose image and text alpha add up to at least 0.9, so bubbles
    /// that have already faded are not started again; the logged count includes every tagged
    /// bubble. Then adds one topic bubble per held topic code.
    /// </summary>
    private void ShowAvailableTopics()
    {
        if(ClearHistoryEnabled==true)
        {
           TemporaryStoryblockRef.Value = Player.CurrentStoryblockRef.Value;
           IsItSaveTimeYet = true;
        int bubblecounter = 0;
        foreach (GameObject bubble in GameObject.FindGameObjectsWithTag("bubble"))
            {
                float imageAlpha = bubble.GetComponentInChildren<Image>().color.a;
                float textAlpha = bubble.GetComponentInChildren<Text>().color.a;
                if(imageAlpha+textAlpha>= 0.9)
                {
                StartCoroutine(KillThemSlowly(bubble));

                }
                bubblecounter++;
            }
            if (RenvezaDebugEnabled)
            {
            Debug.Log(bubblecounter + " bubbles ANNIHILATED");
            }
        }

        KillBubbleButtonsNow = false;

        foreach (var codeName in PlayerTopics.List)
        {
            // An unknown code name is shown as the raw code with a warning, and an empty showName
            // is replaced by a warning text, so a topic bubble is created for every held code.
            var topic = TopicNames.List.FirstOrDefault(t => t.codeName == codeName);
            if (topic == null)
            {
                topic = new Topic()
                {
                    codeName = codeName,
                    showName = codeName,
                };
                Debug.LogWarning(topic.showName, TopicNames);
            }
            var showName = topic.showName;
            if (showName == string.Empty)
            {
                showName = "[Warning] No topic showName. Topic codeName: " + topic.codeName;
                Debug.LogWarning(showName, TopicNames);
            }
            var chatBubble = Instantiate(ChatTopicPrefab, ChatBubbleContentWindow.transform);
            chatBubble.GetComponentInChildren<Text>().text = showName;
            chatBubble.GetComponentInChildren<StartTopic>().Topic = codeName;
            
            MoveScrollRect();

            OnBubbleAdded.Invoke();
            StartCoroutine(KillBubbleButtons(chatBubble));
        }
    }



    /// <summary>
    /// Registers WasButtonClicked on the bubble's button, then polls until the shared flag turns
    /// true and disables the button; one click therefore disables the whole batch.
    /// </summary>
    private IEnumerator KillBubbleButtons(GameObject bubble)
    {
        Button bubbleButt = bubble.GetComponentInChildren<Button>();
        bubbleButt.onClick.AddListener(WasButtonClicked);
        while(KillBubbleButtonsNow == false)
        {
            yield return new WaitForSeconds(Time.deltaTime);
        }
        bubbleButt.interactable = false;
    }

    void WasButtonClicked()
    {
        KillBubbleButtonsNow = true;
    }

    void KillAllDemBubbles(GameObject bubble)
    {
        Destroy(bubble);
    }

    /// <summary>
    /// Fades a bubble after a 4 s hold, taking 100 steps of 0.01 spread over AwaitingForIdleTime
    /// minus 4 seconds; with a wait of 10 s that is 6 s, or 0.06 s per step. The fade starts from
    /// the larger of the image and text alpha.
    /// </summary>
    private IEnumerator KillThemSlowly(GameObject bubble)
    {
        Storyblock startStoryblock = Player.CurrentStoryblockRef.Value;
        float alphaDecayTime = AwaitingForIdleTime - 4f;
        yield return new WaitForSeconds(4f);
        float alphaDropByAmount = 0.01f;
        float alphaDecayRate = alphaDecayTime/(1f/alphaDropByAmount);
        float alpha = bubble.GetComponentInChildren<Image>().color.a;
        if(bubble.GetComponentInChildren<Text>().color.a > alpha)
        {
            alpha = bubble.GetComponentInChildren<Text>().color.a;
        }
        // While the player stays in the same storyblock, the bubble fades when the view is at the
        // bottom and regains alpha when scrolled up; it is destroyed only after the storyblock
        // changes, so one that reaches alpha 0 first stays in place, invisible.
        while (alpha > 0 && Player.CurrentStoryblockRef.Value == startStoryblock)
        {
            if(ScrollRect.normalizedPosition.y <= ((ScrollRect.viewport.rect.height / ScrollRect.content.rect.height)))
            {
        Image image = bubble.GetComponentInChildren<Image>();
        image.color -= new Color(0, 0, 0, alphaDropByAmount);
        Text text = bubble.GetComponentInChildren<Text>();
        text.color -= new Color(0, 0, 0, alphaDropByAmount);
        
            alpha -= alphaDropByAmount;
            }
            else
            {
        Image image = bubble.GetComponentInChildren<Image>();
        image.color += new Color(0, 0, 0, alphaDropByAmount);
        Text text = bubble.GetComponentInChildren<Text>();
        text.color += new Color(0, 0, 0, alphaDropByAmount);
            alpha += alphaDropByAmount;
            }
            yield return new WaitForSeconds(alphaDecayRate);
        }
        if(Player.CurrentStoryblockRef.Value != startStoryblock)
            {
        Destroy(bubble);
            } 
    }

    private IEnumerator KillThemEventually(GameObject bubble, Coroutine killthebabies)
    {
        if(TemporaryStoryblockRef.Value == Player.CurrentStoryblockRef.Value)
        {
            yield return new WaitForSeconds(Time.deltaTime);
        }
        else
        {
            StopCoroutine(killthebabies);
            yield return new WaitForSeconds(Time.deltaTime);
            Destroy(bubble);
        }
    }

    private IEnumerator TopicFeedback (GameObject bubble)
    {
        RectTransform origin = bubble.GetComponent<RectTransform>();
        GameObject shiny = Instantiate(ShinyTopicPrefab, origin);
        shiny.transform.SetParent(Vader.transform, false);
        if(RenvezaDebugEnabled)
        {
            Debug.Log("shiny topic deployed");
        }
        yield return new WaitForSeconds(3f);
    }

    /// <summary>
    /// Divides the base timings by the modifier: 2 turns the defaults into 0.25 s min, 1.5 s max
    /// and a 0.25 s interval, and 0 makes them infinite.
    /// </summary>
    public void GameSpeed(float modifier)
    {
       BubbleWaitTimeMin = BaseBubbleWaitTimeMin * (1f / modifier);
       BubbleWaitTimeMax = BaseBubbleWaitTimeMax * (1f / modifier);
       
       BubblesPopInterval = BaseBubblesPopInterval * (1f / modifier);
    }

    /// <summary>
    /// Only nudges the content while auto-scroll is on and the content is taller than the viewport,
    /// so content that fits or a user scrolled up is left alone.
    /// </summary>
    private void MoveScrollRect()
    {
        if (AutoScrollActive)
        {
            if (ScrollRect.content.rect.height > ScrollRect.viewport.rect.height)
            {
                ScrollRect.velocity = Vector2.down * AutoScrollVelocity;
            }
        }
    }
}
