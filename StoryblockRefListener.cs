/*
 * Non-generic listener base and event class for Storyblock, so Unity can serialize them.
 */
using DnEvents;
using System;
using UnityEngine;
using UnityEngine.Events;

public abstract class StoryblockRefListener : RefListener<Storyblock, StoryblockRef, StoryblockEvent>
{
}

[Serializable]
public class StoryblockEvent : DnEvent<Storyblock> { }
