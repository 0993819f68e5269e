/*
 * Shape that JsonUtility parses a passage's text into: an array of bubbles with per-bubble fields,
 * plus link strings.
 */
using System;


[Serializable]
public class PassageData
{
    public Bubble[] bubbles;

    public string[] links;

    [Serializable]
    public class Bubble
    {
        public string who;
        public string text;
        public string[] topics;
        public string overridle;
        public float idletimescale;
    }
}
