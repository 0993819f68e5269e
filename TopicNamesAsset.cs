/*
 * Asset listing topics, each pairing a codeName with a showName.
 */
using System;
using UnityEngine;

[CreateAssetMenu]
public class TopicNamesAsset : ScriptableObject
{
    public Topic[] List;
}

[Serializable]
public class Topic
{
    public string codeName;
    public string showName;
}
