/*
 * Declares concrete, non-generic subclasses of the DnEvents and UnityEvent generics, because Unity
 * can serialize and show such subclasses in the inspector and offer the CreateAssetMenu ones as
 * assets.
 */
using DnEvents;
using System;
using UnityEngine;
using UnityEngine.Events;

public abstract class PassageRefListener : RefListener<Passage, PassageRef, PassageEvent> { }

[Serializable]
public class PassageEvent : DnEvent<Passage> { }

public class PassageRefListenerAction : RefListenerAction<Passage, PassageRef, PassageEvent, PassageUnityEvent> { }

[CreateAssetMenu]
public class PassageRefListenerScriptableAction : RefListenerScriptableAction<Passage, PassageRef, PassageEvent, PassageUnityEvent> { }

[Serializable]
public class PassageUnityEvent : UnityEvent<Passage> { }

/// <summary>
/// The PassageData types mirror the Passage ones but leave out the listener action variants.
/// </summary>
public abstract class PassageDataListener : RefListener<PassageData, PassageDataRef, PassageDataEvent> { }

[Serializable]
public class PassageDataEvent : DnEvent<PassageData> { }

[Serializable]
public class PassageDataUnityEvent : UnityEvent<PassageData> { }

[CreateAssetMenu]
public class PassageDataRef : Ref<PassageData, PassageDataEvent> { }
