// The host's part of the game: the assets that the engine would load once a run, and the scene
// "ChatScene", built in code as the engine would load it, under an inactive root then activated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Holds one instance of each shared asset. Build passes these same objects to several components,
/// so a change made through one holder, such as a new CurrentStoryblockRef value, is seen by all
/// the others.
/// </summary>
public class ChatAssets
{
    public Storyblocks Storyblocks;
    public TopicNamesAsset TopicNames;
    public PassageRef CurrentPassageRef;
    public StoryblockRef CurrentStoryblockRef;
    public PassageDataRef PassageDataRef;
    public StoryblockRef IdleTimerStoryblockRef;
    public StoryblockRef TemporaryStoryblockRef;
    public TopicList PlayerTopics;
    public StoryblockList VisitedStoryblocks;
    public StoryblockList LifetimeStoryblocksReached;
    public StoryblockList Idles;
    public StoryblockList StbsRemaining;
    public StoryblockList Oidles;
    public PlayerReference Player;
    public PassageInterpreterAsset Interpreter;
}

public static class ChatScene
{
    /// <summary>
    /// LoadAssets reads this when it runs, so a host can point it elsewhere before Register. The
    /// folder must hold TopicNames.json, and every other .json file in it is taken as a storyblock.
    /// </summary>
    public static string StoryFolder = Path.Combine(AppContext.BaseDirectory, "Story");

    /// <summary>
    /// Register sets this and every Build reads it, so the assets outlive a rebuilt scene: a scene
    /// loaded again gets the same lists and refs, holding whatever they hold by then. Build hits a
    /// null reference if Register has not run.
    /// </summary>
    public static ChatAssets Assets;

    /// <summary>
    /// Each Build replaces this. Pressable, ScrollUp and the host's frame loop find the scene
    /// through it.
    /// </summary>
    public static GameObject Root;

    /// <summary>
    /// Every storyblock of Story, the intro first, and the assets that the scene uses.
    /// </summary>
    public static ChatAssets LoadAssets()
    {
        var a = new ChatAssets();
        // Sorting by a bool puts false first, so intro.json, the only name that gives false,
        // leads. The rest follow by ordinal path: b.json, intro.json and C.json come out as
        // intro.json, C.json, b.json, because upper case sorts before lower case. The match with
        // intro.json is exact and case sensitive. The query is lazy, so the folder is read when
        // the next line's ToList runs.
        var files = Directory.GetFiles(StoryFolder, "*.json").Where(f => Path.GetFileName(f) != "TopicNames.json")
            .OrderBy(f => Path.GetFileName(f) != "intro.json").ThenBy(f => f, StringComparer.Ordinal);
        // Engine.Load runs the callback before it sends OnEnable, so Storyblocks already holds its
        // list when its OnEnable runs.
        a.Storyblocks = Engine.Load<Storyblocks>(s => s.List = files.Select(LoadStoryblock).ToList());
        // A missing TopicNames.json makes File.ReadAllText throw. Fields absent from the JSON keep
        // their defaults.
        a.TopicNames = Engine.Load<TopicNamesAsset>(t => JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(StoryFolder, "TopicNames.json")), t));
        // A null callback leaves the asset with only the defaults that Engine.Load fills in.
        a.CurrentPassageRef = Engine.Load<PassageRef>(null);
        a.CurrentStoryblockRef = Engine.Load<StoryblockRef>(null);
        a.PassageDataRef = Engine.Load<PassageDataRef>(null);
        a.IdleTimerStoryblockRef = Engine.Load<StoryblockRef>(null);
        a.TemporaryStoryblockRef = Engine.Load<StoryblockRef>(null);
        // Three, as many as the topic slots that Build creates.
        a.PlayerTopics = Engine.Load<TopicList>(l => l.CountLimit = 3);
        a.VisitedStoryblocks = Engine.Load<StoryblockList>(null);
        a.LifetimeStoryblocksReached = Engine.Load<StoryblockList>(null);
        a.Idles = Engine.Load<StoryblockList>(null);
        a.StbsRemaining = Engine.Load<StoryblockList>(null);
        a.Oidles = Engine.Load<StoryblockList>(null);
        // The callback runs inside Load and reads the four assets already created above. They must
        // exist before this call, or Player would get nulls.
        a.Player = Engine.Load<PlayerReference>(p =>
        {
            p.Storyblocks = a.Storyblocks;
            p.CurrentPassageRef = a.CurrentPassageRef;
            p.CurrentStoryblockRef = a.CurrentStoryblockRef;
            p.TopicNames = a.TopicNames;
        });
        // The interpreter reads the same ref that Player and AddChatBubbleFromPassage are given.
        a.Interpreter = Engine.Load<PassageInterpreterAsset>(i => i.ValueRef = a.CurrentPassageRef);
        // The data of each interpreted passage goes into PassageDataRef, which Build gives to
        // AddChatBubbleFromPassage as its ValueRef. This listener is added after Load returns, so
        // nothing raised during the interpreter's OnEnable reaches it.
        a.Interpreter.OnPassageInterpreted.AddListener(data => a.PassageDataRef.Value = data);
        // Each value that ActionOnChanged passes is added to VisitedStoryblocks and removed from
        // PlayerTopics and Idles.
        a.CurrentStoryblockRef.ActionOnChanged.AddListener(a.VisitedStoryblocks.Add);
        a.CurrentStoryblockRef.ActionOnChanged.AddListener(a.PlayerTopics.Remove);
        a.CurrentStoryblockRef.ActionOnChanged.AddListener(a.Idles.Remove);
        return a;
    }

    /// <summary>
    /// Engine.Load sends only OnEnable, so OnValidate is called by hand here. It runs after the
    /// story text is set and before the storyblock joins the list.
    /// </summary>
    static Storyblock LoadStoryblock(string file)
    {
        var storyblock = Engine.Load<StoryblockFromFile>(s => s.StoryFile = new TextAsset(File.ReadAllText(file)));
        storyblock.OnValidate();
        return storyblock;
    }

    /// <summary>
    /// Makes the assets and registers the scene, so that SceneManager.LoadScene builds it.
    /// </summary>
    public static void Register()
    {
        // Must run before SceneManager.LoadScene("ChatScene"). The assets are made once here and
        // shared by every later Build.
        Assets = LoadAssets();
        // Build runs later, when Engine.Step handles a pending load, after the old root objects
        // are destroyed.
        Engine.RegisterScene("ChatScene", Build);
    }

    static GameObject Make(string name, GameObject parent)
    {
        var go = new GameObject(name);
        // SetParent makes the engine refresh the new object. A child of an inactive parent
        // therefore stays inactive in the hierarchy and gets no OnEnable until an ancestor is
        // activated.
        go.transform.SetParent(parent.transform);
        return go;
    }

    static Text Label(GameObject parent, string text)
    {
        // The text sits on a child named "Text", not on the parent; LabelOf and the host reach it
        // through the parent.
        var label = Make("Text", parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Fill(GameObject parent)
    {
        return Make("Image", parent).AddComponent<Image>();
    }

    static Button NewButton(GameObject parent, string label)
    {
        // The button's object takes the label as its name, and its text is a child, which LabelOf
        // reads back.
        var button = Make(label, parent).AddComponent<Button>();
        Label(button.gameObject, label);
        return button;
    }

    static GameObject Bubble(GameObject prefabs, string name)
    {
        var bubble = Make(name, prefabs);
        // The host prints a copy's name, less "(Clone)", before the text of a tagged bubble,
        // unless the copy is of the generic ChatBubble.
        bubble.tag = "bubble";
        bubble.AddComponent<Image>();
        Label(bubble, "");
        return bubble;
    }

    public static void Build()
    {
        var a = Assets;
        Root = new GameObject("ChatScene");
        // The root stays inactive while the scene is wired. Components added and objects parented
        // below it get no OnEnable yet, so every reference is set before the final SetActive(true)
        // sends OnEnable through the tree.
        Root.SetActive(false);
        var game = Make("Game", Root);
        var acb = game.AddComponent<AddChatBubbleFromPassage>();
        var menus = game.AddComponent<Menus>();
        var gameplay = game.AddComponent<Gameplay>();
        var save = game.AddComponent<RenvezaSave>();
        var story = game.AddComponent<StorylineEvents>();
        var events = Make("EventSystem", Root);
        // DragThreshold is given the EventSystem on its own object.
        events.AddComponent<DragThreshold>().EventSystem = events.AddComponent<EventSystem>();

        var chat = Make("Chat", Root);
        var scroll = chat.AddComponent<ScrollRect>();
        var viewport = Make("Viewport", chat);
        var content = Make("Content", viewport);
        scroll.viewport = (RectTransform)viewport.transform;
        scroll.content = (RectTransform)content.transform;
        // Only heights are set. The 1800 high content is three times the 600 high viewport, which
        // leaves 1200 to scroll.
        scroll.viewport.rect = new Rect { height = 600 };
        scroll.content.rect = new Rect { height = 1800 };
        // Each slot is an object Topic1 to Topic3 with a label child; the Select returns the slot,
        // the label's parent, not the label. The slots start hidden and go to
        // AddChatBubbleFromPassage as topic1 to topic3.
        var topics = new[] { 1, 2, 3 }.Select(i => Label(Make("Topic" + i, chat), "(topic " + i + " waiting)").transform.parent.gameObject).ToArray();
        Array.ForEach(topics, t => t.SetActive(false));

        var idle = Make("IdleTimer", Root);
        var timer = idle.AddComponent<IdleTimer>();
        timer.idletimer = Make("idletimer", idle);
        timer.idleSlider = timer.idletimer.AddComponent<RadialSlider>();
        Label(timer.idletimer, "The next topic comes soon.");
        NewButton(timer.idletimer, "Skip");
        timer.CurrentStoryblockRef = a.CurrentStoryblockRef;
        // IdleTimerStoryblockRef is a separate ref from the current storyblock, and only the timer
        // is given it here.
        timer.CurrentStoryblockRefValue = a.IdleTimerStoryblockRef;

        var prefabs = Make("Prefabs", Root);
        // Templates live under this inactive object, so they never show, never get OnEnable and
        // never appear in Pressable. CloneTree copies each object's own active flag, which is true
        // on each template root, so a copy placed under an active parent is live.
        prefabs.SetActive(false);
        var option = NewButton(prefabs, "ChatOption");
        var takePath = option.gameObject.AddComponent<TakePathAction>();
        // These listeners sit on the template. Engine.Instantiate rebinds each listener whose
        // target lies inside the copied hierarchy, so a copy's click calls its own TakePathAction,
        // while a.Player, outside it, stays the same for every copy.
        option.onClick.AddListener(takePath.TakePath);
        takePath.OnTakePath.AddListener(a.Player.TakePath);
        var topic = NewButton(prefabs, "ChatTopic");
        var startTopic = topic.gameObject.AddComponent<StartTopic>();
        // Each copy of the topic gets the same Player, because assets are not in the clone map.
        startTopic.Player = a.Player;
        topic.onClick.AddListener(startTopic.TakeTopic);

        acb.ValueRef = a.PassageDataRef;
        acb.ChatBubblePrefab = Bubble(prefabs, "ChatBubble");
        // Two named speakers, each with its own template under Prefabs beside the generic
        // ChatBubble.
        acb.NamedChatBubbles = new[] { "Jones", "Ben" }
            .Select(n => new AddChatBubbleFromPassage.NamedBubble { Name = n, ChatBubblePrefab = Bubble(prefabs, n) }).ToArray();
        acb.ChatOptionPrefab = option.gameObject;
        acb.ChatTopicPrefab = topic.gameObject;
        acb.ChatBubbleContentWindow = content;
        acb.CurrentPassageRef = a.CurrentPassageRef;
        acb.Storyblocks = a.Storyblocks;
        acb.PlayerTopics = a.PlayerTopics;
        acb.TopicNames = a.TopicNames;
        acb.VisitedStoryblocks = a.VisitedStoryblocks;
        acb.LifetimeStoryblocksReached = a.LifetimeStoryblocksReached;
        acb.Idles = a.Idles;
        acb.Player = a.Player;
        acb.AwaitingForIdleTime = 10f;
        acb.ScrollRect = scroll;
        acb.AutoScrollVelocity = 100f;
        // The scroll-down button is a child of Chat, so it is live and pressable, unlike the
        // templates.
        acb.ScrollDownButton = NewButton(chat, "Scroll down").gameObject;
        acb.topic1 = topics[0];
        acb.topic2 = topics[1];
        acb.topic3 = topics[2];
        // Looked up by storyblock name in the list loaded above; the same three names also go to
        // StorylineEvents below.
        acb.topicsToToss1 = a.Storyblocks.GetStoryblock("wrong");
        acb.topicsToToss2 = a.Storyblocks.GetStoryblock("real");
        acb.topicsToToss3 = a.Storyblocks.GetStoryblock("likeu");
        acb.Idletimer = timer;
        acb.Storylineevents = story;
        acb.TemporaryStoryblockRef = a.TemporaryStoryblockRef;
        acb.RenvezaSave = save;
        acb.Menus = menus;

        gameplay.Player = a.Player;
        gameplay.Save = save;

        save.menu = menus;
        save.StbRef = a.CurrentStoryblockRef;
        save.storyblocks = a.Storyblocks;
        save.addmemaybe = acb;
        save.stbsRemaining = a.StbsRemaining;
        save.oidles = a.Oidles;
        save.story = story;

        story.CurrentPassageRef = a.CurrentPassageRef;
        story.CurrentStoryblockRef = a.CurrentStoryblockRef;
        story.VisitedStoryblocks = a.VisitedStoryblocks;
        story.PlayerTopics = a.PlayerTopics;
        // A method group delegate keeps the long list below short; each call is a lookup by name
        // in Storyblocks.
        Func<string, Storyblock> block = a.Storyblocks.GetStoryblock;
        story.topicImSorry = block("sorry");
        story.topicUrWrong = block("wrong");
        story.topicFukU = block("fuku");
        story.topicPathetic = block("pathetic");
        story.topicSurpriseHim = block("surprise");
        story.topicImCoward = block("coward");
        story.topicBenSCYPO = block("scypo");
        story.topicNoSuit = block("nosuit");
        story.topicHelpSolveSuit = block("helpsuit");
        story.topicIDpassive = block("passive");
        story.topicJonesMUS = block("mus");
        story.topicIDdeathSentc = block("death");
        story.topicRUreal = block("real");
        story.topicMeLikeU = block("likeu");
        story.Acb = acb;
        story.drinking = block("OIDLE-drinking");
        story.Intro = block("Intro 00");
        story.Save = save;

        menus.Game = gameplay;
        menus.Acb = acb;
        menus.Save = save;
        menus.PMButton = NewButton(chat, "Pause");
        // Every screen is a direct child of Root, and Build sets none of them inactive.
        Func<string, GameObject> screen = name => Make(name, Root);
        menus.StartMenuObj = screen("StartMenu");
        Label(menus.StartMenuObj, "A chat story");
        menus.PlayContButton = NewButton(menus.StartMenuObj, "Play");
        menus.CreditsButton = NewButton(menus.StartMenuObj, "Credits");
        menus.StatsButton = NewButton(menus.StartMenuObj, "Statistics");
        menus.PauseMenuObj = screen("PauseMenu");
        menus.SettingsButtonPM = NewButton(menus.PauseMenuObj, "Settings");
        menus.CreditsButtonPM = NewButton(menus.PauseMenuObj, "Credits");
        menus.ResetButton = NewButton(menus.PauseMenuObj, "Reset");
        menus.ExitPMButton = NewButton(menus.PauseMenuObj, "Resume");
        menus.CreditsObj = screen("Credits");
        Label(menus.CreditsObj, "Written and made by the chat story team.");
        menus.ExitCreditsButton = NewButton(menus.CreditsObj, "Close credits");
        menus.SettingsObj = screen("Settings");
        menus.GameSpeedText = Label(menus.SettingsObj, "Game speed: 100%");
        menus.GameSpeedMinusButton = NewButton(menus.SettingsObj, "-");
        menus.GameSpeedPlusButton = NewButton(menus.SettingsObj, "+");
        menus.ExitSettingsButton = NewButton(menus.SettingsObj, "Close settings");
        menus.ResetMenuObj = screen("ResetMenu");
        Label(menus.ResetMenuObj, "Erase all progress?");
        menus.ResetForRealButton = NewButton(menus.ResetMenuObj, "Erase");
        menus.ExitResetMenuButton = NewButton(menus.ResetMenuObj, "Cancel");
        menus.StatisticsObj = screen("Statistics");
        menus.StatsTopicsSlider = Fill(menus.StatisticsObj);
        menus.StatsTextTopics = Label(menus.StatisticsObj, "");
        menus.StatsOidlesSlider = Fill(menus.StatisticsObj);
        menus.StatsTextOidles = Label(menus.StatisticsObj, "");
        menus.ExitStatsButton = NewButton(menus.StatisticsObj, "Close statistics");
        menus.BlackES = screen("Black");
        // An opaque black fill behind the Continue button.
        Fill(menus.BlackES).color = new Color(0, 0, 0, 1);
        menus.BExitBlackES = NewButton(menus.BlackES, "Continue");
        menus.ThanksES = screen("Thanks");
        menus.Thanks4P = Label(menus.ThanksES, "Thank you for playing.");
        menus.Thanks4P2 = Label(menus.ThanksES, "We hope you liked the talk.");
        menus.BExitThanksES = NewButton(menus.ThanksES, "Next");
        menus.SummaryES = screen("Summary");
        menus.VstbsSlider = Fill(menus.SummaryES);
        menus.VstbsText = Label(menus.SummaryES, "");
        menus.NewStbsText = Label(menus.SummaryES, "");
        Label(menus.SummaryES, "reached for the first time.");
        menus.BExitSummaryES = NewButton(menus.SummaryES, "Show secrets");
        menus.SecretsES = screen("Secrets");
        Label(menus.SecretsES, "Secret topics come up when you wait.");
        menus.BExitSecretsES = NewButton(menus.SecretsES, "Show credits");
        menus.CreditsES = screen("EndCredits");
        Label(menus.CreditsES, "The end. Written and made by the chat story team.");
        menus.NewGameButton = NewButton(menus.CreditsES, "New game");
        menus.BExitCreditsES = NewButton(menus.CreditsES, "Finish");

        // Activating the root refreshes the whole tree and sends OnEnable to each enabled
        // behaviour not under the inactive Prefabs. Start follows on the next Engine.Step.
        Root.SetActive(true);
    }

    /// <summary>
    /// The buttons that a player could press now, in the scene's order.
    /// </summary>
    public static List<Button> Pressable()
    {
        // The order is depth first from Root, each object before its children, and children in the
        // order they were parented. With everything shown, Scroll down and Pause under Chat come
        // first, then Skip under IdleTimer, then Play, Credits and Statistics. Templates and
        // buttons whose interactable is false are left out.
        return Root.GetComponentsInChildren<Button>().Where(b => b.gameObject.activeInHierarchy && b.interactable).ToList();
    }

    /// <summary>
    /// A touch that drags the chat to its top: the drag stops the chat's motion.
    /// </summary>
    public static void ScrollUp()
    {
        // Root holds one ScrollRect, the Chat one, so the first found is that one.
        var scroll = Root.GetComponentInChildren<ScrollRect>();
        scroll.velocity = new Vector2(0, 0);
        // A normalized position of (0, 1) is the left edge and the top.
        scroll.normalizedPosition = new Vector2(0, 1);
    }

    public static string LabelOf(Button button)
    {
        // Takes the first Text found depth first. For a button made by NewButton that is its label
        // child, since the button object holds none itself; a button with no Text below it would
        // throw here.
        return button.GetComponentInChildren<Text>().text;
    }
}
