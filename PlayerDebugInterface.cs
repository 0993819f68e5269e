/*
 * Debug listener that logs each raised passage's text and link names, and whose TakePath
 * context-menu command follows link number LinkSelection of the passage held by ValueRef.
 */
using UnityEngine;

public class PlayerDebugInterface : PassageRefListener
{
    public PlayerReference PlayerRef;

    public int LinkSelection;

    public Object obj;

    public void LogPassage(Passage passage)
    {
        Debug.Log(passage.text);

        if (passage.links == null) { return; }

        foreach (Passage.Link link in passage.links)
        {
            Debug.Log(link.name);
        }
    }

    [ContextMenu("TakePath")]
    void TakePath()
    {
        // LinkSelection must be a valid index into that passage's links.
        PlayerRef.TakePath(ValueRef.Value.links[LinkSelection]);
    }

    public override void OnEventRaised(Passage t)
    {
        LogPassage(t);
    }
}
