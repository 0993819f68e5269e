/*
 * Abstract asset for one block of story: passages, start passage id, metadata and the code names
 * used for lookup.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Storyblock : ScriptableObject
{
    public new string name;

    public Passage[] passages;

    public int startnode;

    public string creator;

    public string ifid;

    [Space]
    public List<string> codeNames;

    public abstract void OnValidate();
}
