/*
 * Asset that moves the player through the story: it sets the current storyblock, then picks the
 * current passage by pid. That passage is either the storyblock's startnode or the target of a
 * chosen link. It can also find a storyblock by code name before switching to it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[CreateAssetMenu]
public class PlayerReference : ScriptableObject
{
    public Storyblocks Storyblocks;

    public PassageRef CurrentPassageRef;

    public StoryblockRef CurrentStoryblockRef;

    public TopicNamesAsset TopicNames;

    public bool CheckForSpecialTopics; 



    public void Start()
    {
        if (CurrentPassageRef == null)
        {
            Debug.LogWarning("CurrentPassageRef is null", this);
            return;
        }

        // Always begins from the first entry of Storyblocks.List, so that list must not be empty.
        SetStoryblock(Storyblocks.List[0]);
    }

    public void SetStoryblock(Storyblock storyBlock)
    {
        CurrentStoryblockRef.Value = storyBlock;

        int startnode = CurrentStoryblockRef.Value.startnode;



        // Set on every storyblock change; StorylineEvents reads this flag in Update and clears it
        // after checking for special topics.
        CheckForSpecialTopics = true;
        TakePath(startnode);
    }

    void TakePath(int passageId)
    {
        // Searches only the current storyblock's passages; with no matching pid the current
        // passage becomes null.
        CurrentPassageRef.Value = CurrentStoryblockRef.Value.passages
                .FirstOrDefault(passage => passage.pid == passageId);
    }

    public void TakePath(Passage.Link link)
    {
        TakePath(link.pid);
    }

    public void StartTopic(string codeName)
    {
        var sb = Storyblocks.GetStoryblock(codeName);
        if (sb == null)
        {
            Debug.LogError("No storyblock with codeName \"" + codeName + "\" found.", this);
            return;
        }
        SetStoryblock(sb);
    }

    public void StartStoryblock(Storyblock storyblock)
    {
        SetStoryblock(storyblock);
    }

}
