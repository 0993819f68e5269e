// The host's part of the game as a console program: it loads the assets and the scene, runs the
// frames in real time, prints what a player would see appear, and presses the button whose number
// is typed. The log goes to standard error.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Engine.PrefsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ChatScene", "PlayerPrefs.json");
Screen.dpi = 160;
ChatScene.Register();
SceneManager.LoadScene("ChatScene");

var input = new BlockingCollection<string>();
new Thread(() =>
{
    string line;
    while ((line = Console.ReadLine()) != null)
    {
        input.Add(line);
    }
    input.CompleteAdding();
}) { IsBackground = true }.Start();

Console.WriteLine("Type a button's number and Enter to press it; u and Enter scrolls the chat up.");
var shown = new Dictionary<Text, string>();
var buttons = new List<Button>();
var listed = "";
var clock = Stopwatch.StartNew();
var last = 0.0;
GameObject root = null;
while (!input.IsCompleted)
{
    Thread.Sleep(50);
    var now = clock.Elapsed.TotalSeconds;
    Engine.Step((float)(now - last));
    last = now;
    if (root != ChatScene.Root)
    {
        // A scene that has just loaded shows from the frame after, once its Start has run.
        root = ChatScene.Root;
        continue;
    }

    var texts = ChatScene.Root.GetComponentsInChildren<Text>()
        .Where(t => t.gameObject.activeInHierarchy && t.transform.parent.gameObject.GetComponent<Button>() == null).ToList();
    foreach (var text in texts.Where(t => !shown.TryGetValue(t, out var before) || before != t.text))
    {
        var owner = text.transform.parent.gameObject;
        var speaker = owner.tag == "bubble" && owner.name != "ChatBubble(Clone)" ? owner.name.Replace("(Clone)", "") + ": " : "";
        Console.WriteLine(speaker + text.text);
    }
    shown = texts.ToDictionary(t => t, t => t.text);

    buttons = ChatScene.Pressable();
    var list = string.Join("  ", buttons.Select((b, i) => "[" + (i + 1) + "] " + ChatScene.LabelOf(b)));
    if (list != listed)
    {
        Console.WriteLine(list);
        listed = list;
    }

    while (input.TryTake(out var line))
    {
        line = line.Trim();
        if (line == "u")
        {
            ChatScene.ScrollUp();
        }
        else if (int.TryParse(line, out var number) && number >= 1 && number <= buttons.Count)
        {
            buttons[number - 1].onClick.Invoke();
        }
        else if (line != "")
        {
            Console.WriteLine("No button " + line + ".");
        }
    }
}
