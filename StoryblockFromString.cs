/*
 * Storyblock whose fields are overwritten from the inline Json string each time Unity validates
 * it.
 */
using UnityEngine;

[CreateAssetMenu]
public class StoryblockFromString : Storyblock
{
    [Space]
    [TextArea]
    public string Json;

    public override void OnValidate()
    {
        JsonUtility.FromJsonOverwrite(Json, this);
    }
}
