/*
 * Generic list asset: _serializedList holds the authored contents, OnEnable copies them into
 * _list, and Add, Remove and the read-only List property all work on _list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class ListAsset<T> : ScriptableObject
{
    [SerializeField]
    public List<T> _serializedList;

    [SerializeField]
    public List<T> _list;

    public ReadOnlyCollection<T> List
    {
        get => _list.AsReadOnly();
    }

    public virtual void Add(T topic)
    {
        _list.Add(topic);
    }

    public virtual void Remove(T topic)
    {
        _list.Remove(topic);
    }

    public virtual void Add(IEnumerable<T> enumerable)
    {
        _list.AddRange(enumerable);
    }

    void OnEnable()
    {
        if (_serializedList == null) { return; }
        // A new list is built so runtime edits to _list leave _serializedList as authored; when
        // _serializedList is null, _list keeps whatever it held.
        _list = new List<T>(_serializedList);
    }
}
