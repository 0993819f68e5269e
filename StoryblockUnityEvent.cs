/*
 * Serializable UnityEvent carrying a Storyblock, so callbacks can be wired in the inspector.
 */
using DnEvents;
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class StoryblockUnityEvent : UnityEvent<Storyblock> { }
