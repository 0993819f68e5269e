/*
 * String list capped at CountLimit: each Add drops the oldest entries from the front once the
 * count goes over the limit, and Remove by storyblock drops every topic found in its codeNames.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[CreateAssetMenu]
public class TopicList : ListAsset<string>
{
    public int CountLimit = 3;

    public override void Add(string topic)
    {
        base.Add(topic);

        HandleOverflow();
    }

    public override void Add(IEnumerable<string> enumerable)
    {
        base.Add(enumerable);

        HandleOverflow();
    }

    void HandleOverflow()
    {
        var overflow = _list.Count - CountLimit;

        if (overflow > 0)
        {
            // Example: with a limit of 3 and four entries, overflow is 1, so index 0 is removed
            // and the three newest remain.
            _list.RemoveRange(0, overflow);
        }
    }

    public void Remove(Storyblock storyblock)
    {
        _list.RemoveAll(topic => storyblock.codeNames.Contains(topic));
    }
}
