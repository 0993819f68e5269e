/*
 * Storyblock whose fields are overwritten from its TextAsset's JSON each time Unity validates it.
 */
using UnityEngine;

[CreateAssetMenu]
public class StoryblockFromFile : Storyblock
{
    [Space]
    public TextAsset StoryFile;

    public override void OnValidate()
    {
        JsonUtility.FromJsonOverwrite(StoryFile.text, this);
    }
}
