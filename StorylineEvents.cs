/*
 * Tracks story state as the player moves through storyblocks and decides which ending comes last.
 * Each frame, Update first handles a pending special-topic check, which removes opposing topics
 * and sets flags. It then looks at the current storyblock and the current passage name to save
 * start stats once and to record which side knows what. Two story points also call
 * InstantEndingTrigger, which cuts idle storyblocks down to drinking ones. DetermineEndgame later
 * maps the collected flags to an ending storyblock name.
 */
using System;
using DnEvents;
using UnityEngine;

public class StorylineEvents : MonoBehaviour
{
    public PassageRef CurrentPassageRef; //ScriptableObject that has the current passage
    public StoryblockRef CurrentStoryblockRef; //ScriptableObject that has the current storyblock

    public StoryblockList VisitedStoryblocks; //List with all the storyblocks the player has visited 
    public TopicList PlayerTopics; //List with the topics the player has currently


    // Special topics   
    public Storyblock topicImSorry;
    public Storyblock topicUrWrong;

    public Storyblock topicFukU;
    public Storyblock topicPathetic;

    public Storyblock topicSurpriseHim;
    public Storyblock topicImCoward;

    public Storyblock topicBenSCYPO;

    public Storyblock topicNoSuit;
    public Storyblock topicHelpSolveSuit;

    public Storyblock topicIDpassive;

    public Storyblock topicJonesMUS;

    public Storyblock topicIDdeathSentc;

    public Storyblock topicRUreal;

    public Storyblock topicMeLikeU;


    // Determining storyline

    public bool IsJonesEnemy;
    /// <summary>
    /// When true, it overrides every other flag in DetermineEndgame.
    /// </summary>
    public bool noendgame;
    /// <summary>
    /// Only gates the extra log line written when special topics are checked.
    /// </summary>
    public bool RenvezaDebugActive = true;

    public bool DoesJonesKnowBenWorksForSCYPO_AKA_s;
    public bool DoesBenKnowJonesWorksForMUS_AKA_B;

    public bool noSuitBool = true;
    public bool deathStcBool = true;

    /// <summary>
    /// Limits SaveStartStats to the first frame in which Intro is the current storyblock during
    /// this component's lifetime.
    /// </summary>
    bool playthroughStart = true;


    // Idle handling
    public AddChatBubbleFromPassage Acb;
    public Storyblock drinking;
    public Storyblock Intro;


    // Manual pref/save handling
    public RenvezaSave Save;

    void Start()
    {
    }

    // Determine storyline based on passages

    void Update()
    {
        if (Acb.Player.CheckForSpecialTopics)
        {

            CheckForSpecialTopics();
            // Clearing the flag makes each storyblock change run the check once instead of every
            // frame.
            Acb.Player.CheckForSpecialTopics = false;
            if (RenvezaDebugActive == true)
            {
                Debug.Log("Checking for special topics NOW");
            }
        }

        // The blocks below run on every frame while their storyblock is current, so one-shot
        // actions rely on noSuitBool and deathStcBool to stop repeating.
        Storyblock SB = CurrentStoryblockRef.Value;

        if (SB == Intro && playthroughStart)
        {
            Save.SaveStartStats();
            playthroughStart = false;
        }

        // Passage names are matched by substring; once either match clears noSuitBool, this branch
        // stops running.
        if (SB == topicNoSuit && noSuitBool)
        {
            if (CurrentPassageRef.Value.name.Contains("enemy")) //use this to remove empathy topic
            {
                PlayerTopics.Remove(topicHelpSolveSuit);
                IsJonesEnemy = true;
                InstantEndingTrigger();
                Acb.AwaitingForIdleTime = 20f;
                Debug.Log("Rrrargh! Enemy! InstantEndingTrigger!");
                noSuitBool = false;
            }

            if (CurrentPassageRef.Value.name.Contains("bs3aa-")) //use this to remove empathy topic
            {
                IsJonesEnemy = true;
                PlayerTopics.Remove(topicHelpSolveSuit);
                Debug.Log("Enemy ending, keep playing.");
                noSuitBool = false;
            }
        }

        // No guard flag is needed here, because repeating this every frame only sets the flag to
        // true again.
        if (SB == topicRUreal)
        {
            if (CurrentPassageRef.Value.name.Contains("r1c"))
            {
                IsJonesEnemy = true;
            }
        }

        // Being in topicJonesMUS sets one knowledge flag; the b3aab passage also sets the other.
        if (SB == topicJonesMUS)
        {
            DoesBenKnowJonesWorksForMUS_AKA_B = true;

            if (CurrentPassageRef.Value.name.Contains("b3aab"))
            {
                DoesJonesKnowBenWorksForSCYPO_AKA_s = true;
            }

        }

       
        // Each of the two passages clears deathStcBool and fires the instant ending; t3bbc also
        // blocks the endgame and drops the drinking idle.
        if (SB == topicIDdeathSentc && deathStcBool)
        {
            DoesJonesKnowBenWorksForSCYPO_AKA_s = true;

            if (CurrentPassageRef.Value.name.Contains("t3bba"))
            {
                DoesBenKnowJonesWorksForMUS_AKA_B = true;
                deathStcBool = false;
                InstantEndingTrigger();
            }

            if (CurrentPassageRef.Value.name.Contains("t3bbc"))
            {
                noendgame = true;
                deathStcBool = false;
                InstantEndingTrigger();
                // InstantEndingTrigger keeps drinking idles, so the drinking storyblock must be
                // removed here explicitly.
                Acb.Idles.Remove(drinking); //remove old drinking topic so it doesn't appear here
            }
        }
    }


    /// <summary>
    /// Runs once per storyblock change from Update. Each opposing pair removes the other topic's
    /// code names from PlayerTopics, so choosing one topic closes off its opposite; some entries
    /// also set ending flags.
    /// </summary>
    public void CheckForSpecialTopics()
    {
        Storyblock SB = CurrentStoryblockRef.Value;
        if (SB == topicImSorry)
        {
            PlayerTopics.Remove(topicUrWrong);
            Debug.Log("Removed opposite topic: You're wrong");
            IsJonesEnemy = false; //just in case they went back for it. message that you're wrong is irreversible. go.
        }

        if (SB == topicUrWrong)
        {
            PlayerTopics.Remove(topicImSorry);
            Debug.Log("Removed opposite topic: topicImSorry");
            IsJonesEnemy = true;
            Acb.AwaitingForIdleTime = 20f;
            InstantEndingTrigger();
        }


        if (SB == topicFukU)
        {
            PlayerTopics.Remove(topicPathetic);
            Debug.Log("Removed opposite topic: topicPathetic");
        }

        if (SB == topicPathetic)
        {
            PlayerTopics.Remove(topicFukU);
            Debug.Log("Removed opposite topic: topicFukU");
        }


        if (SB == topicImCoward)
        {
            PlayerTopics.Remove(topicSurpriseHim);
            Debug.Log("Removed opposite topic: topicSurpriseHim");
        }

        if (SB == topicSurpriseHim)
        {
            PlayerTopics.Remove(topicImCoward);
            Debug.Log("Removed opposite topic: topicImCoward");
        }


        if (SB == topicBenSCYPO) //thief failure
        {
            DoesJonesKnowBenWorksForSCYPO_AKA_s = true;
            noendgame = true;
            InstantEndingTrigger();
        }

        if (SB == topicHelpSolveSuit) //no suit for you
        {
            PlayerTopics.Remove(topicNoSuit);
            Debug.Log("Removed topic: no suit for you");
        }

        if (SB == topicIDpassive) //know passive
        {
            DoesBenKnowJonesWorksForMUS_AKA_B = true;
        }
    }


    void InstantEndingTrigger() //this causes bots to stop non-ending-confirmed topics from showing up
    {
        Debug.Log("InstantEndingTrigger");
        Acb.PlayerTopics.Add("temp1");
        Acb.PlayerTopics.Add("temp2");
        Acb.PlayerTopics.Add("temp3");
        Acb.PlayerTopics.Remove("temp1");
        Acb.PlayerTopics.Remove("temp2");
        Acb.PlayerTopics.Remove("temp3");

        int idleCount = Acb.Idles.List.Count;
        // Walks backwards so that removing an entry doesn't shift the indices still to be visited.
        for (int i = idleCount - 1; i >= 0; i--)
        {
            Storyblock sb = Acb.Idles.List[i];
            // Only the first code name is tested: an idle storyblock is kept only if that name
            // contains drinking.
            if (Acb.Idles.List[i].codeNames[0] != null)
            {
                if (sb.codeNames[0].Contains("drinking") == false)
                {
                    Acb.Idles.Remove(sb);
                }

            }
        }
    }


    /// <summary>
    /// Nested checks on the flags pick the ending. If noendgame is set, the literal string null
    /// comes back, not a null reference. An enemy with DoesJonesKnowBenWorksForSCYPO_AKA_s set
    /// gives ENDGAME-enemy-Bs, otherwise ENDGAME-enemy-B, and DoesBenKnowJonesWorksForMUS_AKA_B is
    /// ignored. A non-enemy with both flags gives ENDGAME-neually-Bs, and with only the first flag
    /// gives ENDGAME-neually-As.
    /// </summary>
    public string DetermineEndgame()
    {
        string endingStoryblockName = "ENDGAME-neually";

        if (noendgame == false)
        {
            if (IsJonesEnemy == false)
            {
                if (DoesJonesKnowBenWorksForSCYPO_AKA_s == true)
                {
                    if (DoesBenKnowJonesWorksForMUS_AKA_B == true)
                    {
                        endingStoryblockName = "ENDGAME-neually-Bs";
                    }
                    else
                    {
                        endingStoryblockName = "ENDGAME-neually-As";
                    }
                }
                else
                {
                    endingStoryblockName = "ENDGAME-neually";
                }
            }
            else
            {

                if (DoesJonesKnowBenWorksForSCYPO_AKA_s == true)
                {
                    endingStoryblockName = "ENDGAME-enemy-Bs";
                }
                else
                {
                    endingStoryblockName = "ENDGAME-enemy-B";
                }
            }
        }
        else
        {
            endingStoryblockName = "null";
        }


        return endingStoryblockName;
    }

}
