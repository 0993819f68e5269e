/*
 * Plays the chat scene end to end through the Host helpers. Each test first calls Fresh, then
 * launches the scene, presses buttons by their labels, and moves game time on with Run or waits
 * with Until. It then checks what is shown, the current passage name, the shared assets' lists,
 * component fields and PlayerPrefs. Launch can be called again within one test, and what
 * PlayerPrefs holds before it decides what the next launch offers; the save, reset, speed and
 * statistics tests build on that.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Host;

public class ChatSceneTests
{
    /// <summary>
    /// Brings a new game to the first topic choice: it starts, answers the intro and waits until
    /// "Say sorry" is offered. It does not call Fresh, so callers clear state first.
    /// </summary>
    static void PlayToTopics()
    {
        Launch();
        Press("Play");
        Press("Who are you?");
        Until(() => Buttons().Contains("Say sorry"));
    }

    [Fact]
    public void StartMenuOffersPlayOrContinueAndOpensEachScreen()
    {
        Fresh();
        var a = Launch();
        // Before Play is pressed, the menu offers exactly these four buttons, in this order.
        Assert.Equal(new[] { "Pause", "Play", "Credits", "Statistics" }, Buttons());
        Press("Credits");
        Assert.True(Shows("Written and made by the chat story team."));
        Press("Close credits");
        Assert.False(Shows("Written and made by the chat story team."));
        Press("Statistics");
        Assert.True(Get<Menus>().StatisticsObj.activeSelf);
        Press("Close statistics");
        Press("Pause");
        Assert.True(Get<AddChatBubbleFromPassage>().Pause);
        Press("Settings");
        Assert.True(Shows("Game speed: 100%"));
        Press("Close settings");
        Press("Reset");
        Assert.True(Shows("Erase all progress?"));
        Press("Cancel");
        Press("Resume");
        Assert.False(Get<Menus>().PauseMenuObj.activeSelf);

        // With Savegame stored, the next launch offers Continue; storing Reset as well brings Play
        // back, so Reset outweighs a saved game.
        PlayerPrefs.SetInt("Savegame", 1);
        Launch();
        Assert.Contains("Continue", Buttons());
        PlayerPrefs.SetInt("Reset", 1);
        Launch();
        Assert.Contains("Play", Buttons());
    }

    [Fact]
    public void NewGamePlaysTheIntroBubbleByBubble()
    {
        Fresh();
        var a = Launch();
        Press("Play");
        Assert.Equal("Intro 00", Current);
        // Pressing Play makes the intro current at once and keeps the screen from sleeping.
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Until(() => Shows("Hello. Can you hear me?"), 1);
        var bubble = Get<AddChatBubbleFromPassage>().ChatBubbleContentWindow.GetComponentsInChildren<Text>().Single();
        // Unity names instantiated copies with a (Clone) suffix, so the bubble sits inside a copy
        // of an object named Jones.
        Assert.Equal("Jones(Clone)", bubble.transform.parent.gameObject.name);
        // The first bubble's 23 characters hold the next one for the 3 s maximum.
        Run(2.8f);
        Assert.False(Shows("Yes. Who is this?"));
        // 2.8 s, and then 3.1 s in all, bracket that 3 s hold.
        Run(0.3f);
        Assert.True(Shows("Yes. Who is this?"));

        Press("Who are you?");
        // After "Who are you?" the bubbles end with the first two topics waiting, never the third.
        Until(() => Shows("(topic 2 waiting)"));
        Assert.True(Shows("(topic 1 waiting)"));
        Assert.False(Shows("(topic 3 waiting)"));
    }

    [Fact]
    public void ReplyPlaysTheLinkedPassageAndDisablesTheOptions()
    {
        Fresh();
        var a = Launch();
        Press("Play");
        Press("Go on.");
        // The reply makes its linked passage current at once. 0.2 s later the other reply is gone
        // from the buttons, and two path buttons remain but are not interactable.
        Assert.Equal("intro-go", a.CurrentPassageRef.Value.name);
        Run(0.2f);
        Assert.DoesNotContain("Who are you?", Buttons());
        Assert.Equal(2, ChatScene.Root.GetComponentsInChildren<TakePathAction>().Count(t => !t.GetComponent<Button>().interactable));
    }

    [Fact]
    public void TopicStartsItsStoryblockWhichLeavesTheList()
    {
        Fresh();
        PlayToTopics();
        var a = ChatScene.Assets;
        // PlayToTopics leaves the two intro topics listed; starting one makes its storyblock
        // current, marks it visited and removes it from the list.
        Assert.Equal(new[] { "sorry", "wrong" }, a.PlayerTopics.List);
        Press("Say sorry");
        Assert.Equal("sorry", Current);
        Assert.Contains(a.Storyblocks.GetStoryblock("sorry"), a.VisitedStoryblocks.List);
        Assert.DoesNotContain("sorry", a.PlayerTopics.List);
    }

    [Fact]
    public void TopicsSkipVisitedListedAndMissingOnesAndKeepTheNewestThree()
    {
        var log = Fresh();
        PlayToTopics();
        var a = ChatScene.Assets;
        // fuku is marked visited, sorry is still listed and nosuch names no storyblock, so of the
        // five only likeu and mus are added. That gives sorry, wrong, likeu, mus, and keeping the
        // newest three drops sorry.
        a.VisitedStoryblocks.Add(a.Storyblocks.GetStoryblock("fuku"));
        a.CurrentPassageRef.Value = new Passage
        {
            name = "filters",
            text = "{\"bubbles\":[{\"who\":\"Jones\",\"text\":\"x\",\"topics\":[\"fuku\",\"sorry\",\"nosuch\",\"likeu\",\"mus\"]}]}",
        };
        Until(() => Buttons().Contains("likeu"));
        Assert.Equal(new[] { "wrong", "likeu", "mus" }, a.PlayerTopics.List);
        // "His employer" is the button for mus, as the save test shows, and a warning starting
        // with likeu is logged.
        Assert.Contains("His employer", Buttons());
        Assert.Contains("Warning: likeu", log.ToString());
    }

    [Fact]
    public void IdleWaitRunsIntoOverridleIdleAndNull()
    {
        Fresh();
        PlayToTopics();
        var acb = Get<AddChatBubbleFromPassage>();
        // Topics wait and nothing idles: the wait is endless.
        Run(30);
        Assert.Equal("Intro 00", Current);

        // Starting sorry sets the idle wait to 10 s and also takes wrong off the topic list.
        Press("Say sorry");
        Until(() => Buttons().Contains("Tell him off"));
        Assert.Equal(10f, acb.AwaitingForIdleTime);
        Assert.DoesNotContain("wrong", ChatScene.Assets.PlayerTopics.List);
        var timer = Get<IdleTimer>();
        // Within the 10 s wait the idle timer is still hidden after 4 s and shown after 7 s, with
        // its slider part way along.
        Run(4);
        Assert.False(timer.idletimer.activeSelf);
        Run(3);
        Assert.True(timer.idletimer.activeSelf);
        Assert.InRange(timer.idleSlider.currentValue, 1, 99);
        // Each Skip ends the wait early, and the idles follow in this order: the IDLE one, then
        // the two OIDLE ones.
        foreach (var next in new[] { "IDLE-weather", "OIDLE-secret", "OIDLE-drinking" })
        {
            Press("Skip");
            Until(() => Current == next, 30);
        }
        // Topics wait again with nothing to idle: only a skip ends the endless wait.
        Run(30);
        // Setting skipit ends the endless wait within a second and leads to the passage named
        // null.
        timer.skipit = true;
        Until(() => Current == "null", 1);
    }

    [Fact]
    public void WaitAndBubblesHoldWhileScrolledUpOrPaused()
    {
        Fresh();
        Launch();
        Press("Play");
        Press("Pause");
        // Five seconds paused, longer than the 3 s bubble hold, bring no new bubble; after Resume
        // it comes within 4 s.
        Run(5);
        Assert.False(Shows("Yes. Who is this?"));
        Press("Resume");
        Until(() => Shows("Yes. Who is this?"), 4);

        Press("Who are you?");
        Press("Say sorry");
        Until(() => Buttons().Contains("Tell him off"));
        // Neither the 15 s scrolled up nor the 15 s paused count toward the 10 s idle wait; only
        // the 11 s after Resume pass it and start IDLE-weather.
        ChatScene.ScrollUp();
        Run(15);
        Press("Scroll down");
        Press("Pause");
        Run(15);
        Assert.Equal("sorry", Current);
        Press("Resume");
        Run(11);
        Assert.Equal("IDLE-weather", Current);
    }

    [Fact]
    public void StorylineEventsSetTheFlagsThatNameTheEnding()
    {
        Fresh();
        PlayToTopics();
        Assert.Equal(1, PlayerPrefs.GetInt("LifetimeVisitedStbsAtGameStart"));
        Press("Say he is wrong");
        var story = Get<StorylineEvents>();
        // Saying he is wrong sets the enemy flag, raises the idle wait to 20 s, empties the topic
        // list and leads to the enemy ending within 40 s.
        Assert.True(story.IsJonesEnemy);
        Assert.Equal(20f, Get<AddChatBubbleFromPassage>().AwaitingForIdleTime);
        Assert.Empty(ChatScene.Assets.PlayerTopics.List);
        Until(() => Current == "ENDGAME-enemy-B", 40);
    }

    [Theory]
    [InlineData("nosuit", "Then you are my enemy.", "ENDGAME-enemy-B")]
    [InlineData("nosuit", "Fine.", "ENDGAME-enemy-B")]
    [InlineData("real", "No.", "ENDGAME-enemy-B")]
    [InlineData("real", "Yes.", "ENDGAME-neually")]
    [InlineData("mus", "Tell him yours.", "ENDGAME-neually-Bs")]
    [InlineData("mus", "Keep quiet.", "ENDGAME-neually")]
    [InlineData("death", "Accept it.", "ENDGAME-neually-Bs")]
    [InlineData("death", "Refuse it.", "null")]
    [InlineData("scypo", null, "null")]
    [InlineData("passive", null, "ENDGAME-neually")]
    public void PassageNamesSetTheFlags(string topic, string reply, string ending)
    {
        Fresh();
        var a = Launch();
        Press("Play");
        // Each row starts its topic directly on the player, answers it when a reply is given, and
        // after a tenth of a second checks which ending the flags set by those passages now name.
        a.Player.StartTopic(topic);
        if (reply != null)
        {
            Press(reply);
        }
        Run(0.1f);
        Assert.Equal(ending, Get<StorylineEvents>().DetermineEndgame());
    }

    [Fact]
    public void DetermineEndgameNamesTheEndingFromTheFlags()
    {
        Fresh();
        Launch();
        var story = Get<StorylineEvents>();
        string Ending(bool enemy, bool jonesKnows, bool benKnows, bool none = false)
        {
            (story.IsJonesEnemy, story.DoesJonesKnowBenWorksForSCYPO_AKA_s, story.DoesBenKnowJonesWorksForMUS_AKA_B, story.noendgame) = (enemy, jonesKnows, benKnows, none);
            return story.DetermineEndgame();
        }
        // Without the enemy flag the ending is neually, with -As when only Jones knows and -Bs
        // when both know. With it, the ending is enemy-B when only Ben knows and enemy-Bs when
        // only Jones knows.
        Assert.Equal("ENDGAME-neually", Ending(false, false, true));
        Assert.Equal("ENDGAME-neually-As", Ending(false, true, false));
        Assert.Equal("ENDGAME-neually-Bs", Ending(false, true, true));
        Assert.Equal("ENDGAME-enemy-B", Ending(true, false, true));
        Assert.Equal("ENDGAME-enemy-Bs", Ending(true, true, false));
        // Only this row sets noendgame, and it gives null although every other flag is set.
        Assert.Equal("null", Ending(true, true, true, true));
    }

    [Fact]
    public void SaveIsLoadedBackIntoTheNextLaunch()
    {
        Fresh();
        PlayToTopics();
        Press("Say sorry");
        // The current storyblock's name is stored as soon as a topic starts, before its bubbles
        // end.
        Assert.Equal("sorry", PlayerPrefs.GetString("CurrentStoryblockReferenceValue"));
        Until(() => Buttons().Contains("Tell him off"));
        Get<StorylineEvents>().IsJonesEnemy = true;
        Press("His employer");

        // The relaunch with Continue restores the storyblock, the topic, idle and visited lists,
        // the idle wait and the enemy flag set just before the last topic.
        var a = Launch();
        Press("Continue");
        Assert.Equal("mus", Current);
        Assert.Equal(new[] { "pathetic", "fuku" }, a.PlayerTopics.List);
        Assert.Equal(new[] { "IDLE-weather" }, a.Idles.List.Select(s => s.codeNames[0]));
        Assert.Equal(new[] { "mus", "Intro 00", "sorry" }, a.VisitedStoryblocks.List.Select(s => s.codeNames[0]));
        Assert.Equal(10f, Get<AddChatBubbleFromPassage>().AwaitingForIdleTime);
        Assert.True(Get<StorylineEvents>().IsJonesEnemy);

        var save = Get<RenvezaSave>();
        // ShowLifetimeStats is handled and cleared within one frame, leaving three lifetime
        // storyblocks. After another topic is started, PleaseLoadMyPrefs brings the saved mus back
        // within one frame.
        save.ShowLifetimeStats = true;
        Engine.Step(Frame);
        Assert.False(save.ShowLifetimeStats);
        Assert.Equal(3, a.LifetimeStoryblocksReached.List.Count);
        a.Player.StartTopic("null");
        save.PleaseLoadMyPrefs = true;
        Engine.Step(Frame);
        Assert.Equal("mus", Current);
    }

    [Fact]
    public void ResetReloadsTheSceneAndPlayStartsAfresh()
    {
        Fresh();
        PlayToTopics();
        Press("Say sorry");
        var first = ChatScene.Root;
        Press("Pause");
        Press("Reset");
        Press("Erase");
        // Erase reloads the scene at the end of the frame, so one step gives a new root. The next
        // Play starts with no topics and one visited storyblock.
        Engine.Step(Frame);
        Assert.NotSame(first, ChatScene.Root);
        Press("Play");
        Assert.Equal("Intro 00", Current);
        Assert.Empty(ChatScene.Assets.PlayerTopics.List);
        Assert.Single(ChatScene.Assets.VisitedStoryblocks.List);
    }

    [Fact]
    public void GameSpeedStepsWithinItsRangeAndLasts()
    {
        Fresh();
        Launch();
        Press("Pause");
        Press("Settings");
        // Each + adds 25%. At 125% the 3 s bubble maximum becomes 3 / 1.25 = 2.4 s, and the speed
        // is kept for the next launch.
        Press("+");
        Assert.True(Shows("Game speed: 125%"));
        Assert.Equal(2.4f, Get<AddChatBubbleFromPassage>().BubbleWaitTimeMax);
        Launch();
        Assert.Equal(0.4f, Get<AddChatBubbleFromPassage>().BubbleWaitTimeMin);
        Press("Pause");
        Press("Settings");
        Assert.True(Shows("Game speed: 125%"));
        // From 125%, fifteen steps of 25% reach 500%, and nineteen back reach 25%, so the extra
        // presses are clamped. The speed is stored as a fraction, 0.25.
        for (int i = 0; i < 20; i++)
        {
            Press("+");
        }
        Assert.True(Shows("Game speed: 500%"));
        for (int i = 0; i < 20; i++)
        {
            Press("-");
        }
        Assert.True(Shows("Game speed: 25%"));
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("GameSpeed"));
    }

    [Fact]
    public void StatisticsCountTopicsAndSecretsOfAllPlaythroughs()
    {
        Fresh();
        PlayerPrefs.SetInt("LifetimeStbsCount", 3);
        PlayerPrefs.SetString("LTstb0", "Intro 00");
        PlayerPrefs.SetString("LTstb1", "sorry");
        PlayerPrefs.SetString("LTstb2", "OIDLE-secret");
        Launch();
        // Of the three seeded lifetime storyblocks, the OIDLE- one is the only secret, giving 1/1;
        // the other two give 2/10, and the fill amounts are those fractions, 0.2 and 1.
        Press("Statistics");
        var menus = Get<Menus>();
        Assert.Equal("2/10 conversation topics", menus.StatsTextTopics.text);
        Assert.Equal("1/1 secret topics", menus.StatsTextOidles.text);
        Assert.Equal((0.2f, 1f), (menus.StatsTopicsSlider.fillAmount, menus.StatsOidlesSlider.fillAmount));
    }

    [Fact]
    public void EndgameLeadsThroughItsScreensToAReset()
    {
        Fresh();
        PlayToTopics();
        Press("Say he is wrong");
        var menus = Get<Menus>();
        Until(() => Current == "ENDGAME-enemy-B", 40);
        // The black end screen is not up 2.5 s after the ending starts, and it comes within 2 s
        // more.
        Run(2.5f);
        Assert.False(menus.BlackES.activeSelf);
        Until(() => menus.BlackES.activeSelf, 2);
        Press("Continue");
        Assert.True(Shows("Thank you for playing."));
        Press("Next");
        Assert.Equal("3/12 topics", menus.VstbsText.text);
        Assert.Equal("2 of which you", menus.NewStbsText.text);
        Press("Show secrets");
        Assert.True(menus.SecretsES.activeSelf && menus.StatisticsObj.activeSelf);
        Press("Show credits");
        var first = ChatScene.Root;
        // Finish reloads the scene, which offers Play again.
        Press("Finish");
        Assert.NotSame(first, ChatScene.Root);
        Assert.Contains("Play", Buttons());
    }

    [Fact]
    public void NewBubblesScrollDownUntilThePlayerScrollsUp()
    {
        Fresh();
        Launch();
        var scroll = Get<ScrollRect>();
        Press("Play");
        Until(() => Shows("Hello. Can you hear me?"), 1);
        // A new bubble scrolls the view down at 100 pixels a second; the negative velocity moves
        // normalizedPosition.y toward 0, the bottom.
        Assert.Equal(-100f, scroll.velocity.y);
        // Once the player has scrolled up, a Scroll down button appears, and the next bubble
        // leaves the velocity at 0.
        ChatScene.ScrollUp();
        Assert.Contains("Scroll down", Buttons());
        Until(() => Shows("Yes. Who is this?"), 4);
        Assert.Equal(0f, scroll.velocity.y);
        // Scroll down reaches the bottom within a second and hides its own button.
        Press("Scroll down");
        Run(1);
        Assert.Equal(0f, scroll.normalizedPosition.y);
        Assert.DoesNotContain("Scroll down", Buttons());
    }

    [Fact]
    public void DragThresholdScalesWithTheScreenDensity()
    {
        Fresh();
        // At 100 dpi the threshold keeps the stub's default of 10; at 320 dpi it becomes 20.
        Screen.dpi = 320;
        Launch();
        Assert.Equal(20, EventSystem.current.pixelDragThreshold);
        Screen.dpi = 100;
        Launch();
        Assert.Equal(10, EventSystem.current.pixelDragThreshold);
    }
}
