using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's side for the tests: a fresh engine, frames stepped in game time, the ChatScene as
/// the example builds it, and a player's presses.
/// </summary>
static class Host
{
    public const float Frame = 0.05f;

    public static StringWriter Fresh()
    {
        Engine.Reset();
        Engine.PrefsFile = Path.Combine(Path.GetTempPath(), "chatstory-tests", "PlayerPrefs.json");
        PlayerPrefs.DeleteAll();
        Screen.dpi = 160;
        var log = new StringWriter();
        Console.SetError(log);
        return log;
    }

    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += Frame)
        {
            Engine.Step(Frame);
        }
    }

    public static void Until(Func<bool> condition, float seconds = 60)
    {
        for (float t = 0; t < seconds && !condition(); t += Frame)
        {
            Engine.Step(Frame);
        }
        Assert.True(condition());
    }

    /// <summary>
    /// A launch of the game: new assets, the ChatScene loaded and started. The save stays.
    /// </summary>
    public static ChatAssets Launch()
    {
        Engine.Reset();
        ChatScene.Register();
        SceneManager.LoadScene("ChatScene");
        Engine.Step(Frame);
        Engine.Step(Frame);
        return ChatScene.Assets;
    }

    public static T Get<T>()
    {
        return ChatScene.Root.GetComponentInChildren<T>();
    }

    public static string[] Buttons()
    {
        return ChatScene.Pressable().Select(ChatScene.LabelOf).ToArray();
    }

    /// <summary>
    /// Waits until the button shows, then presses it as a player would.
    /// </summary>
    public static void Press(string label)
    {
        Until(() => Buttons().Contains(label));
        ChatScene.Pressable().First(b => ChatScene.LabelOf(b) == label).onClick.Invoke();
        Engine.Step(Frame);
    }

    public static bool Shows(string text)
    {
        return ChatScene.Root.GetComponentsInChildren<Text>().Any(t => t.gameObject.activeInHierarchy && t.text == text);
    }

    public static string Current => ChatScene.Assets.CurrentStoryblockRef.Value.codeNames[0];
}
