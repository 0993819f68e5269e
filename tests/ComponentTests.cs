/*
 * Checks single components on bare GameObjects. Each test calls Host.Fresh, builds the objects by
 * hand, advances one frame with Engine.Step(Host.Frame) or game time with Host.Run, and reads the
 * log string that Fresh returns.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests
{
    [Fact]
    public void DelayedActionWaitsAFrameOrTheSeconds()
    {
        Host.Fresh();
        var action = new GameObject("delayed").AddComponent<DelayedAction>();
        int calls = 0;
        action.ActionAfterDelay.AddListener(() => calls++);
        // A frame delay fires only on the next engine step; a 1 s delay has not fired at 0.9 s and
        // has fired at 1.1 s.
        action.TakeActionAfterFrame();
        Assert.Equal(0, calls);
        Engine.Step(Host.Frame);
        Assert.Equal(1, calls);
        action.TakeActionAfterTime(1);
        Host.Run(0.9f);
        Assert.Equal(1, calls);
        Host.Run(0.2f);
        Assert.Equal(2, calls);
    }

    [Fact]
    public void DebugLogActionWritesToTheLog()
    {
        var log = Host.Fresh();
        var action = new GameObject("log").AddComponent<DebugLogAction>();
        action.Log("one");
        action.LogWarning("two");
        action.LogError("three");
        // Carriage returns are stripped so the check holds on either line ending; warnings and
        // errors carry the prefixes that the Debug stub adds.
        Assert.Equal("one\nWarning: two\nError: three\n", log.ToString().Replace("\r", ""));
    }

    [Fact]
    public void AlphaDecayFadesTheBubbleThenDestroysIt()
    {
        Host.Fresh();
        var bubble = new GameObject("bubble");
        var image = bubble.AddComponent<Image>();
        var text = new GameObject("text").AddComponent<Text>();
        text.transform.SetParent(bubble.transform);
        bubble.AddComponent<AlphaDecayScript>().GetBub(bubble);
        // The ranges fit a fade of about 0.1 alpha a second: 5 s gives about 0.5, the text follows
        // the image to three decimals, and the bubble is gone by 10.5 s.
        Host.Run(5);
        Assert.InRange(image.color.a, 0.45f, 0.55f);
        Assert.Equal(image.color.a, text.color.a, 3);
        Assert.True(bubble.activeInHierarchy);
        Host.Run(5.5f);
        Assert.False(bubble.activeInHierarchy);
    }

    [Fact]
    public void AlphaDecayFadesTwoBubblesEachOnItsOwn()
    {
        Host.Fresh();
        var decay = new GameObject("decay").AddComponent<AlphaDecayScript>();
        var first = new GameObject("first");
        var firstImage = first.AddComponent<Image>();
        new GameObject("text").AddComponent<Text>().transform.SetParent(first.transform);
        // One script fades two bubbles, each on its own clock. After 8 s and 3 s they are near 0.2
        // and 0.7, and at 10.5 s only the first is gone.
        decay.GetBub(first);
        Host.Run(5);
        var second = new GameObject("second");
        var secondImage = second.AddComponent<Image>();
        new GameObject("text").AddComponent<Text>().transform.SetParent(second.transform);
        decay.GetBub(second);
        Host.Run(3);
        Assert.InRange(firstImage.color.a, 0.15f, 0.25f);
        Assert.InRange(secondImage.color.a, 0.65f, 0.75f);
        Assert.True(first.activeInHierarchy);
        Host.Run(2.5f);
        Assert.False(first.activeInHierarchy);
        Assert.True(second.activeInHierarchy);
    }

    [Fact]
    public void PlayerDebugInterfaceLogsPassagesAndTakesTheSelectedLink()
    {
        var log = Host.Fresh();
        var passageRef = ScriptableObject.CreateInstance<PassageRef>();
        var block = Engine.Load<StoryblockFromString>(s => s.startnode = 1);
        block.passages = new[]
        {
            new Passage { pid = 1, text = "first", links = new[] { new Passage.Link { name = "to two", pid = 2 }, new Passage.Link { name = "to three", pid = 3 } } },
            new Passage { pid = 3, text = "third" },
        };
        var player = Engine.Load<PlayerReference>(p =>
        {
            p.CurrentPassageRef = passageRef;
            p.CurrentStoryblockRef = ScriptableObject.CreateInstance<StoryblockRef>();
        });
        var go = new GameObject("debug");
        // The object stays inactive while its fields are set, so the component is enabled only
        // once they are in place.
        go.SetActive(false);
        var debug = go.AddComponent<PlayerDebugInterface>();
        debug.ValueRef = passageRef;
        debug.PlayerRef = player;
        // Index 1 selects the second link, "to three"; the link to pid 2 has no passage in the
        // block.
        debug.LinkSelection = 1;
        go.SetActive(true);

        player.StartStoryblock(block);
        Assert.Contains("first\nto two\nto three\n", log.ToString().Replace("\r", ""));
        // TakePath is private, so it is called by reflection. It moves the shared ref to passage
        // 3, and that passage's text is logged.
        typeof(PlayerDebugInterface).GetMethod("TakePath", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(debug, null);
        Assert.Equal(3, passageRef.Value.pid);
        Assert.EndsWith("third\n", log.ToString().Replace("\r", ""));
    }
}
