/*
 * Serializable story passage with a name, text, tags and pid, plus links whose pid is looked up
 * among the current storyblock's passages.
 */
using System;
using UnityEngine;

[Serializable]
public class Passage
{
    public string name;

    [TextArea]
    public string text;

    public Link[] links;

    [Serializable]
    public class Link
    {
        public string name;
        public string link;
        public int pid;
    }   

    public int pid;

    public string[] tags;
}
