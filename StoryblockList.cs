/*
 * Concrete list asset of Storyblock references that can be created from the menu.
 */
using UnityEngine;

[CreateAssetMenu]
public class StoryblockList : ListAsset<Storyblock> { }
