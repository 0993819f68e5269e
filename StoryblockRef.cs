/*
 * Asset holding a Storyblock, typed with its DnEvents and UnityEvent event classes.
 */
using DnEvents;
using UnityEngine;

[CreateAssetMenu]
public class StoryblockRef : Ref<Storyblock, StoryblockEvent, StoryblockUnityEvent>
{
}
