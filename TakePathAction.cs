/*
 * Component whose TakePath invokes OnTakePath with its inspector-set passage link;
 * PassageLinkEvent makes that event serializable.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

[Serializable]
public class PassageLinkEvent : UnityEvent<Passage.Link> { }

public class TakePathAction : MonoBehaviour
{
    public Passage.Link Link;

    public PassageLinkEvent OnTakePath;

    public void TakePath()
    {
        OnTakePath.Invoke(Link);
    }
}
