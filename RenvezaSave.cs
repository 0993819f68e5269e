/*
 * Saves and restores game progress through PlayerPrefs, using each storyblock's first codeName as
 * its key and rebuilding objects with storyblocks.GetStoryblock. SavePrefs writes the current
 * storyblock, the idle timer, up to three topics, the Idles and VisitedStoryblocks lists as
 * indexed keys plus a count, and four story flags; it also appends to the lifetime list. LoadPrefs
 * reads all of these back into addmemaybe and story, and Update runs it when PleaseLoadMyPrefs is
 * set. LoadLifetimeStats merges lifetime keys into LifetimeStoryblocksReached and recomputes the
 * remaining, secret and reached counts that Menus shows.
 */
using System.Collections.Generic;
using System.Linq;
using DnEvents;
using UnityEngine;

public class RenvezaSave : MonoBehaviour
{

    public Menus menu;
    /// <summary>
    /// Request flag: Update calls LoadPrefs on the next frame, and LoadPrefs clears the flag.
    /// </summary>
    public bool PleaseLoadMyPrefs;
    public bool ShowLifetimeStats;
    public StoryblockRef StbRef;
    public PassageRef PssgRef;
    /// <summary>
    /// Scratch field shared by all methods; each method assigns it before reading it.
    /// </summary>
    private Storyblock tempStb;
    public Storyblocks storyblocks;
    public AddChatBubbleFromPassage addmemaybe;
    public PassageInterpreterAsset interpret;
    public StoryblockList stbsRemaining;
    public StoryblockList oidles;
    public StorylineEvents story;
    /// <summary>
    /// Scratch counts reused by SavePrefs and LoadPrefs; each section assigns them before use.
    /// </summary>
    int topicsCount;
    int stbsCount;
    public int lifeCount;
    public int oidlesReached;
    public int allOidles;
    string tempString;
    public bool SaveDebugEnabled;

    /// <summary>
    /// On the very first launch, seeds the persistent lifetime list with "Intro 00" as LTstb0 and
    /// sets the count to 1, so SaveLifetimeStats appends from index 1. The count is set even when
    /// the codeName is missing.
    /// </summary>
    void Start()
    {
        if (PlayerPrefs.HasKey("LifetimeStbsCount") == false)
        {
            PlayerPrefs.SetInt("LifetimeStbsCount", 1);
            tempStb = storyblocks.GetStoryblock("Intro 00");
            tempString = "LTstb" + 0;
            
            if (tempStb.codeNames[0] != null)
            {
                PlayerPrefs.SetString(tempString, tempStb.codeNames[0]);
            }

            else
            {
                Debug.Log("Bro, check Intro 00 codename coz it didn't add to the LT persistent list");
                // sorry for this cry-shame code
            }
        }
    }

    /// <summary>
    /// Both flags work as requests that can be set from elsewhere. Each method clears its own flag,
    /// so it runs once per request rather than every frame.
    /// </summary>
    void Update()
    {
        if (PleaseLoadMyPrefs == true)
        {
            LoadPrefs();
        }

        if (ShowLifetimeStats == true)
        {
            LoadLifetimeStats();
        }
    }

    public void SaveStartStats() // Saves player's stats at the beginning of session to compare with stats at end of game. Used in activating endgame summary screen.
    {
        LoadLifetimeStats();
        lifeCount = addmemaybe.LifetimeStoryblocksReached.List.Count;
        // EndgameSummary subtracts this stored value from the lifetime count at the end of the
        // game.
        PlayerPrefs.SetInt("LifetimeVisitedStbsAtGameStart", lifeCount);
    }
 

    public void SavePrefs()
    {
        if (menu.resetbool == true) // If Play was clicked with "Reset" checkmark on, turns it off in case player closed the game unsaved.
        {    
            menu.resetbool = false;
        }

        // Marks that a save exists. Menus.Start reads it to label the button Continue.
        PlayerPrefs.SetInt("Savegame", 1);
        
        tempStb = StbRef.Value;
        
        // The first codeName is the only key used for storyblocks. If it is null, the earlier
        // saved value is kept.
        if (tempStb.codeNames[0] != null)
        {
            PlayerPrefs.SetString("CurrentStoryblockReferenceValue", tempStb.codeNames[0]);

            if (SaveDebugEnabled == true)
            {
                Debug.Log("PlayerPrefs saved: CurrentStoryblockReferenceValue == " + tempStb.codeNames[0]);
            }
        }

        else
        {
            Debug.Log("PP: CurrentStoryblockRef save unsuccessful: no codename for stb found");
            // sorry for this cry-shame code
        }

        PlayerPrefs.SetFloat("AwaitingForIdleTime", addmemaybe.AwaitingForIdleTime);

        // TOPICS
        topicsCount = addmemaybe.PlayerTopics.List.Count;
        // Topics are plain strings stored by position as Topic1 to Topic3; only the first three
        // are written.
        PlayerPrefs.SetInt("topicsCount", topicsCount);
        if (topicsCount > 0)
        {
            PlayerPrefs.SetString("Topic1", addmemaybe.PlayerTopics.List[0]);
            if (SaveDebugEnabled == true)
            {
                Debug.Log("PP save: saved some topics");
            }

            if (topicsCount > 1)
            {
                PlayerPrefs.SetString("Topic2", addmemaybe.PlayerTopics.List[1]);

                if (topicsCount > 2) // нет у нас больше тем, ха
                {
                    PlayerPrefs.SetString("Topic3", addmemaybe.PlayerTopics.List[2]);
                }
            }
        }

        // IDLES
        stbsCount = addmemaybe.Idles.List.Count;
        // Stored as idle0 to idleN−1 plus a count. Loading reads only up to idlesCount, so stale
        // keys from a longer earlier save are ignored.
        PlayerPrefs.SetInt("idlesCount", stbsCount);
        for (int i = 0; i < stbsCount; i++)
        {
            tempString = "idle" + i;
            tempStb = addmemaybe.Idles.List[i];
            if (tempStb.codeNames[0] != null) 
            {
                PlayerPrefs.SetString(tempString, tempStb.codeNames[0]);
            }

            else
            {
                    Debug.Log("PP save: Idle codename missing");
                // sorry for this cry-shame code
            }
        }

        if (SaveDebugEnabled == true)
        {
            Debug.Log("PP: saved Idles: " + stbsCount);
        }
        
        // VISITED storyblocks
        stbsCount = addmemaybe.VisitedStoryblocks.List.Count;
        // Same indexed scheme as the idles, with the prefix "Vstb".
        PlayerPrefs.SetInt("VisitedStbsCount", stbsCount);
        for (int i = 0; i < stbsCount; i++)
        {
            tempString = "Vstb" + i;
            tempStb = addmemaybe.VisitedStoryblocks.List[i];
            if (tempStb.codeNames[0] != null) 
            {
                PlayerPrefs.SetString(tempString, tempStb.codeNames[0]);
            }

            else
            {
                    Debug.Log("PP save: Visited storyblock codename missing");
                // sorry for this cry-shame code
            }
        }

        if (SaveDebugEnabled == true)
        {
            Debug.Log("PP: saved Visited Storyblocks: " + stbsCount);
        }

        // LIFETIME visited storyblocks
        SaveLifetimeStats();

        // BOOLS
        if (story.IsJonesEnemy == true)
        {
            // PlayerPrefs has no bool type, so each flag is stored as 1 or 0.
            PlayerPrefs.SetInt("IsJonesEnemy", 1);
        }
        else
        {
            PlayerPrefs.SetInt("IsJonesEnemy", 0);
        }

        if (story.noendgame == true)
        {
            PlayerPrefs.SetInt("noendgame", 1);
        }
        else
        {
            PlayerPrefs.SetInt("noendgame", 0);
        }

        if (story.DoesJonesKnowBenWorksForSCYPO_AKA_s == true)
        {
            PlayerPrefs.SetInt("DoesJonesKnowBenWorksForSCYPO_AKA_s", 1);
        }
        else
        {
            PlayerPrefs.SetInt("DoesJonesKnowBenWorksForSCYPO_AKA_s", 0);
        }

        if (story.DoesBenKnowJonesWorksForMUS_AKA_B == true)
        {
            PlayerPrefs.SetInt("DoesBenKnowJonesWorksForMUS_AKA_B", 1);
        }
        else
        {
            PlayerPrefs.SetInt("DoesBenKnowJonesWorksForMUS_AKA_B", 0);
        }
    }

    /// <summary>
    /// Appends the current storyblock to the persistent list at index LifetimeStbsCount, then
    /// raises the count; for example, count 5 stores LTstb5 and the count becomes 6. It is skipped
    /// if any entry in LifetimeStoryblocksReached already has that codeName. That check uses the
    /// in-memory list, so it relies on LoadLifetimeStats having merged saved entries first. Only
    /// PlayerPrefs changes here.
    /// </summary>
    public void SaveLifetimeStats()
    {
        lifeCount = PlayerPrefs.GetInt("LifetimeStbsCount");

        tempStb = StbRef.Value;

        if (!addmemaybe.LifetimeStoryblocksReached.List.Any(sb => sb.codeNames.Contains(tempStb.codeNames[0])))
        // If there's no such passage on the list, add it
        {                
            tempString = "LTstb" + lifeCount;
            PlayerPrefs.SetString(tempString, tempStb.codeNames[0]);
            PlayerPrefs.SetInt("LifetimeStbsCount", lifeCount + 1);
            if (SaveDebugEnabled == true)
            {
                Debug.Log("Added topic to LifetimeStoryblocksReached: " + tempStb.codeNames[0]);
            }
        }
    }

    public void LoadLifetimeStats()
    {
        lifeCount = PlayerPrefs.GetInt("LifetimeStbsCount");

        if (SaveDebugEnabled == true)
        {
            Debug.Log("You've visited " + lifeCount + " storyblocks during all your playthroughs");
        }
        
        // Reads LTstb0 up to count−1 and adds only storyblocks whose first codeName is not yet
        // present, so repeated calls leave no duplicates.
        for (int i = 0; i < lifeCount; i++) // Not removing lists coz save must be saved and continued
        {
            tempString = "LTstb" + i;
            tempStb = storyblocks.GetStoryblock(PlayerPrefs.GetString(tempString));
            if (!addmemaybe.LifetimeStoryblocksReached.List.Any(sb => sb.codeNames.Contains(tempStb.codeNames[0])))
            {
                addmemaybe.LifetimeStoryblocksReached.Add(tempStb);
            }
        }


        // Clears the request flag that Update checks.
        ShowLifetimeStats = false;

        // PASSAGES VS STORYBLOCKS VS LISTS
        // stbsRemaining : conversation topics that are yet to be seen by player
        for (int i = stbsRemaining.List.Count - 1; i >= 0; i--) 
        {
            stbsRemaining.Remove(stbsRemaining.List[i]);
        }
        // Remaining topics are the conversation storyblocks whose first codeName matches no
        // lifetime entry from any playthrough.
        stbsRemaining.Add(addmemaybe.Storyblocks.List.Where(topic => !addmemaybe.LifetimeStoryblocksReached.List.Any(sb => sb.codeNames.Contains(topic.codeNames[0])))); // 18/10/22  Added right part with LifetimeStoryblocksReached.List to count stbs from previous playthroughs too :)

        // oidles : secrets that are yet to be seen by player		
        for (int i = oidles.List.Count - 1; i >= 0; i--) 
        {
            oidles.Remove(oidles.List[i]);
        }      
        // Moves entries whose first codeName contains "OIDLE" from stbsRemaining into oidles.
        // Walking backwards keeps removals from shifting entries that are still to be checked.
        for (int i = stbsRemaining.List.Count - 1; i >= 0; i--) // this is for UI stats thing, so you could count the left over percentage and whatever
        {
            if (stbsRemaining.List[i].codeNames[0].Contains("OIDLE"))
            {
                oidles.Add(stbsRemaining.List[i]);
                stbsRemaining.Remove(stbsRemaining.List[i]);
            }
        }

        // allOidles : total number of secret topics in Conversation
        allOidles = 0;
        // Counted over the full storyblocks asset, so this is the total and not what remains;
        // Stats subtracts 1 from it.
        for (int i = storyblocks.List.Count - 1; i >= 0; i--) 
        {
            if (storyblocks.List[i].codeNames[0].Contains("OIDLE"))
            {
                allOidles++;
            }
        }

        // oidlesReached
        oidlesReached = 0;
        // Counts entries reached in any playthrough that carry the "OIDLE" marker.
        for (int i = addmemaybe.LifetimeStoryblocksReached.List.Count - 1; i >= 0; i--)
        {
            if (addmemaybe.LifetimeStoryblocksReached.List[i].codeNames[0].Contains("OIDLE"))
            {
                oidlesReached++;
            }
        }
    }

    public void LoadPrefs()
    {
        // Restores the current storyblock first, through Player.SetStoryblock.
        tempStb = storyblocks.GetStoryblock(PlayerPrefs.GetString("CurrentStoryblockReferenceValue"));
        addmemaybe.Player.SetStoryblock(tempStb);

        if (SaveDebugEnabled == true)
        {
            Debug.Log("PlayerPrefs LOAD: CurrentStoryblockReferenceValue == " + tempStb.codeNames[0]);
        }
        
        PleaseLoadMyPrefs = false;
        
        addmemaybe.AwaitingForIdleTime = PlayerPrefs.GetFloat("AwaitingForIdleTime");


        // TOPICS
        addmemaybe.PlayerTopics.Add("temp1"); // needed coz a bug that prevents removed topics from adding once again, dammit unity!!!
        addmemaybe.PlayerTopics.Add("temp2");
        addmemaybe.PlayerTopics.Add("temp3");
        addmemaybe.PlayerTopics.Remove("temp1");
        addmemaybe.PlayerTopics.Remove("temp2");
        addmemaybe.PlayerTopics.Remove("temp3");

        // Topics are added back in reverse order: Topic3, then Topic2, then Topic1.
        topicsCount = PlayerPrefs.GetInt("topicsCount");
        if (topicsCount > 0)
        {
            if (topicsCount == 1)
            {
                addmemaybe.PlayerTopics.Add(PlayerPrefs.GetString("Topic1"));
                if (SaveDebugEnabled == true)
                {
                    Debug.Log("PP load: 1 topic added");
                }
            }

            if (topicsCount == 2)
            {
                addmemaybe.PlayerTopics.Add(PlayerPrefs.GetString("Topic2"));
                addmemaybe.PlayerTopics.Add(PlayerPrefs.GetString("Topic1"));
                if (SaveDebugEnabled == true)
                {
                    Debug.Log("PP load: 2 topics added");
                }
            }

            if (topicsCount == 3) // нет у нас больше тем, ха
            {
                addmemaybe.PlayerTopics.Add(PlayerPrefs.GetString("Topic3"));
                addmemaybe.PlayerTopics.Add(PlayerPrefs.GetString("Topic2"));
                addmemaybe.PlayerTopics.Add(PlayerPrefs.GetString("Topic1"));
                if (SaveDebugEnabled == true)
                {
                    Debug.Log("PP load: 3 topics added");
                }
            }
        }
        else
        {
            if (SaveDebugEnabled == true)
            {
                Debug.Log("PP load: 0 topics added");
            }
        }

        
        // IDLES
        stbsCount = addmemaybe.Idles.List.Count;
        if (SaveDebugEnabled == true)
        {
            Debug.Log("Current idles count: " + stbsCount);
        }
        // Clears the current Idles backwards before loading the saved ones; an entry whose first
        // codeName is null stays in the list.
        for (int i = stbsCount - 1; i >= 0; i--)
        {
            tempStb = addmemaybe.Idles.List[i];

            if (addmemaybe.Idles.List[i].codeNames[0] != null)
            {
                addmemaybe.Idles.Remove(tempStb);
            }
            else
            {
                Debug.Log("PP load: Could not CLEAR idle because: Idle codename missing");
                // sorry for this cry-shame code
            }
            
        }

        // Idles are added back in saved index order.
        stbsCount = PlayerPrefs.GetInt("idlesCount");
        for (int i = 0; i < stbsCount; i++)
        {
            tempString = "idle" + i;
            tempStb = storyblocks.GetStoryblock(PlayerPrefs.GetString(tempString));
            addmemaybe.Idles.Add(tempStb);
        }

        if (SaveDebugEnabled == true)
        {
            Debug.Log("PP: loaded Idles: " + stbsCount);
        }


        // VISITED STORYBLOCKS
        stbsCount = PlayerPrefs.GetInt("VisitedStbsCount");
        // Visited entries are merged: any storyblock already present by codeName is skipped, so
        // loading twice adds no duplicates.
        for (int i = 0; i < stbsCount; i++)
        {
            tempString = "Vstb" + i;
            tempStb = storyblocks.GetStoryblock(PlayerPrefs.GetString(tempString));
            if (!addmemaybe.VisitedStoryblocks.List.Any(sb => sb.codeNames.Contains(tempStb.codeNames[0])))
			{
				addmemaybe.VisitedStoryblocks.Add(tempStb);
            }
        }


        // BOOLS
        if (PlayerPrefs.GetInt("IsJonesEnemy") == 0)
        {
            story.IsJonesEnemy = false;
        }
        else
        {
            story.IsJonesEnemy = true;
        }

        if (PlayerPrefs.GetInt("noendgame") == 0)
        {
            story.noendgame = false;
        }
        else
        {
            story.noendgame = true;
        }

        if (PlayerPrefs.GetInt("DoesJonesKnowBenWorksForSCYPO_AKA_s") == 0)
        {
            story.DoesJonesKnowBenWorksForSCYPO_AKA_s = false;
        }
        else
        {
            story.DoesJonesKnowBenWorksForSCYPO_AKA_s = true;
        }

        if (PlayerPrefs.GetInt("DoesBenKnowJonesWorksForMUS_AKA_B") == 0)
        {
            story.DoesBenKnowJonesWorksForMUS_AKA_B = false;
        }
        else
        {
            story.DoesBenKnowJonesWorksForMUS_AKA_B = true;
        }


        // After every load these two story flags and menu.endgame are set to true, whatever the
        // saved state.
        story.noSuitBool = true;
        story.deathStcBool = true;
        menu.endgame = true;
    }

    /// <summary>
    /// Runs the same add-then-remove of temporary topics as LoadPrefs, then gives Idles and
    /// VisitedStoryblocks new runtime lists copied from their serialized lists. Later edits to the
    /// runtime lists therefore leave the serialized ones unchanged.
    /// </summary>
    public void FixReset()
    {
        addmemaybe.PlayerTopics.Add("temp1"); // needed coz a bug that prevents removed topics from adding once again, dammit unity!!!
        addmemaybe.PlayerTopics.Add("temp2");
        addmemaybe.PlayerTopics.Add("temp3");
        addmemaybe.PlayerTopics.Remove("temp1");
        addmemaybe.PlayerTopics.Remove("temp2");
        addmemaybe.PlayerTopics.Remove("temp3");

        addmemaybe.Idles._list = new List<Storyblock>(addmemaybe.Idles._serializedList);
        addmemaybe.VisitedStoryblocks._list = new List<Storyblock>(addmemaybe.VisitedStoryblocks._serializedList);
    }
}
