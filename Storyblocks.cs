/*
 * Asset listing storyblocks; GetStoryblock returns the first non-null entry whose codeNames
 * contain the given name, or null.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

[CreateAssetMenu]
public class Storyblocks : ScriptableObject
{
    public List<Storyblock> List;

    public Storyblock GetStoryblock(string codeName)
    {
        return List.FirstOrDefault(sb => sb != null && sb.codeNames.Contains(codeName));
    }

}
