/*
 * Tests the DnEvents plumbing. One part raises an event asset to listener components built under
 * one inactive root. The other checks that Ref value changes reach component, asset and added
 * listeners, for a storyblock and for a plain int as well.
 */
using System.Collections.Generic;
using DnEvents;
using UnityEngine;
using Xunit;

public class EventsTests
{
    [Fact]
    public void RaiseReachesEachEnabledListener()
    {
        var log = Host.Fresh();
        var asset = ScriptableObject.CreateInstance<DnEventAsset>();
        var root = new GameObject("root");
        // The root stays inactive until every listener has its asset and callback, so they all
        // come into play only when it is switched on.
        root.SetActive(false);
        var got = new List<string>();
        DnEventListenerAction Listener(string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(root.transform);
            var listener = go.AddComponent<DnEventListenerAction>();
            listener.EventAsset = asset;
            listener.OnEvent.AddListener(v => got.Add(name + v));
            return listener;
        }
        var a = Listener("a");
        var b = Listener("b");
        var c = Listener("c");
        // b unregisters itself in its callback; a, still to come, is not skipped.
        b.OnEvent.AddListener(_ => b.enabled = false);
        root.SetActive(true);

        asset.Raise(1);
        c.enabled = false;
        asset.Raise(2);
        // Raise calls the listeners from the last registered to the first: c, b, a. Once c and b
        // are disabled, only a hears 2.
        Assert.Equal(new[] { "c1", "b1", "a1", "a2" }, got);

        // A foreign object pushed into the private listener list is skipped with a logged message,
        // and a still hears 3.
        var entries = (List<Object>)typeof(DnEvent<object>).GetField("_listeners", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(asset.Event);
        entries.Add(new TextAsset("not a listener"));
        asset.Raise(3);
        Assert.Equal("a3", got[^1]);
        Assert.Contains("does not implement IListener", log.ToString());
    }

    [Fact]
    public void RefValueReachesComponentAssetAndInspectorListeners()
    {
        Host.Fresh();
        var got = new List<string>();
        var passageRef = ScriptableObject.CreateInstance<PassageRef>();
        var go = new GameObject("listener");
        go.SetActive(false);
        var component = go.AddComponent<PassageRefListenerAction>();
        component.ValueRef = passageRef;
        component.OnValueChanged.AddListener(p => got.Add("component " + p.name));
        var asset = Engine.Load<PassageRefListenerScriptableAction>(l => l.ValueRef = passageRef);
        asset.OnValueChanged.AddListener(p => got.Add("asset " + p.name));
        go.SetActive(true);
        passageRef.Value = new Passage { name = "p" };
        // The component listener is called before the asset listener.
        Assert.Equal(new[] { "component p", "asset p" }, got);

        // A disabled Ref drops its listeners.
        Object.Destroy(passageRef);
        passageRef.Value = new Passage { name = "q" };
        Assert.Equal(2, got.Count);

        var storyblockRef = ScriptableObject.CreateInstance<StoryblockRef>();
        storyblockRef.ActionOnChanged.AddListener(s => got.Add("action " + s.name));
        storyblockRef.Value = ScriptableObject.CreateInstance<StoryblockFromString>();
        Assert.Equal("action ", got[^1]);

        var intRef = ScriptableObject.CreateInstance<DnEventSystem<int>.Ref>();
        var intGo = new GameObject("int");
        intGo.SetActive(false);
        var intListener = intGo.AddComponent<DnEventSystem<int>.RefListenerAction>();
        intListener.ValueRef = intRef;
        intListener.OnValueChanged.AddListener(v => got.Add("int " + v));
        intGo.SetActive(true);
        // The generic Ref and its listener work for a value type too.
        intRef.Value = 7;
        Assert.Equal("int 7", got[^1]);
    }
}
