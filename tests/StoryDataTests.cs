/*
 * Tests for the story data assets, covering the following: filling a storyblock from JSON in
 * OnValidate, looking storyblocks up by codeName directly and through PlayerReference.StartTopic,
 * turning passage text into bubbles (including the error fallback), and the list assets' runtime
 * copies and limit. Each test starts with Host.Fresh, and the tests that check errors read the log
 * it returns.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoryDataTests
{
    /// <summary>
    /// Builds a storyblock through Engine.Load with only its codeNames set, so tests can name
    /// blocks inline.
    /// </summary>
    static StoryblockFromString Block(params string[] codeNames)
    {
        return Engine.Load<StoryblockFromString>(s => s.codeNames = codeNames.ToList());
    }

    [Fact]
    public void OnValidateFillsTheStoryblockFromItsJson()
    {
        Host.Fresh();
        var fromFile = Engine.Load<StoryblockFromFile>(s => s.StoryFile = new TextAsset(
            "{\"name\":\"N\",\"passages\":[{\"name\":\"p\",\"text\":\"t\",\"pid\":2,\"links\":[{\"name\":\"l\",\"pid\":3}]}],\"startnode\":2,\"creator\":\"c\",\"ifid\":\"i\",\"codeNames\":[\"x\",\"y\"]}"));
        fromFile.OnValidate();
        Assert.Equal(("N", 2, "c", "i"), (fromFile.name, fromFile.startnode, fromFile.creator, fromFile.ifid));
        Assert.Equal(new[] { "x", "y" }, fromFile.codeNames);
        Assert.Equal(("p", 2, 3), (fromFile.passages[0].name, fromFile.passages[0].pid, fromFile.passages[0].links[0].pid));

        var fromString = Block("old");
        fromString.creator = "kept";
        // This JSON has no creator, so the assert below shows that OnValidate overwrites only the
        // fields the JSON holds; "kept" stays and codeNames becomes ["z"].
        fromString.Json = "{\"name\":\"S\",\"codeNames\":[\"z\"]}";
        fromString.OnValidate();
        Assert.Equal(("S", "kept"), (fromString.name, fromString.creator));
        Assert.Equal(new[] { "z" }, fromString.codeNames);
    }

    [Fact]
    public void GetStoryblockFindsTheFirstHolderAndStartTopicKeepsAnUnknownOut()
    {
        var log = Host.Fresh();
        var first = Block("x");
        var second = Block("x", "y");
        // The leading null must be passed over without failing, and both blocks hold "x", so "x"
        // resolves to the first one in list order.
        var storyblocks = Engine.Load<Storyblocks>(s => s.List = new List<Storyblock> { null, first, second });
        Assert.Same(first, storyblocks.GetStoryblock("x"));
        Assert.Same(second, storyblocks.GetStoryblock("y"));
        Assert.Null(storyblocks.GetStoryblock("none"));

        var player = Engine.Load<PlayerReference>(p =>
        {
            p.Storyblocks = storyblocks;
            p.CurrentPassageRef = ScriptableObject.CreateInstance<PassageRef>();
            p.CurrentStoryblockRef = ScriptableObject.CreateInstance<StoryblockRef>();
        });
        player.StartTopic("y");
        // An unknown codeName leaves CurrentStoryblockRef at the block from "y" and writes an
        // error instead.
        player.StartTopic("none");
        Assert.Same(second, player.CurrentStoryblockRef.Value);
        Assert.Contains("No storyblock with codeName \"none\"", log.ToString());
    }

    [Fact]
    public void PassageInterpreterHandsOnTheParsedBubbles()
    {
        var log = Host.Fresh();
        var passageRef = ScriptableObject.CreateInstance<PassageRef>();
        var interpreter = Engine.Load<PassageInterpreterAsset>(i => i.ValueRef = passageRef);
        var got = new List<PassageData>();
        interpreter.OnPassageInterpreted.AddListener(got.Add);

        // Setting Value interprets the passage at once, so got[0] can be read on the next line.
        passageRef.Value = new Passage
        {
            name = "p",
            text = "{\"bubbles\":[{\"who\":\"A\",\"text\":\"hi\",\"topics\":[\"t\"],\"overridle\":\"o\",\"idletimescale\":2},{\"who\":\"B\",\"text\":\"yo\"}]}",
        };
        var first = got[0].bubbles[0];
        Assert.Equal(("A", "hi", "t", "o", 2f), (first.who, first.text, first.topics[0], first.overridle, first.idletimescale));
        // A bubble with no topics in its JSON keeps topics null rather than empty.
        Assert.Null(got[0].bubbles[1].topics);

        // Truncated JSON still raises the event, with one placeholder bubble whose who is
        // "[Exception]".
        passageRef.Value = new Passage { name = "bad", text = "{\"bubbles\":[" };
        Assert.Equal("[Exception]", got[1].bubbles.Single().who);
        Assert.Contains("Error: Failed to interpret bad passage.", log.ToString());
    }

    [Fact]
    public void ListAssetsKeepARuntimeCopyAndTopicListItsLimit()
    {
        Host.Fresh();
        var authored = new List<string> { "a" };
        var strings = Engine.Load<StringList>(l => l._serializedList = authored);
        strings.Add("b");
        Assert.Equal(new[] { "a", "b" }, strings.List);
        Assert.Equal(new[] { "a" }, authored);

        var storyblocks = Engine.Load<StoryblockList>(null);
        var block = Block("c", "d");
        storyblocks.Add(block);
        Assert.Same(block, storyblocks.List.Single());

        var topics = Engine.Load<TopicList>(l => l.CountLimit = 3);
        // With CountLimit 3, adding four names keeps the last three; adding "c" next drops "b" and
        // allows the duplicate.
        topics.Add(new[] { "a", "b", "c", "d" });
        Assert.Equal(new[] { "b", "c", "d" }, topics.List);
        topics.Add("c");
        Assert.Equal(new[] { "c", "d", "c" }, topics.List);
        // Removing the block takes out every entry matching its codeNames c and d, both copies of
        // "c" included.
        topics.Remove(block);
        Assert.Empty(topics.List);
    }
}
