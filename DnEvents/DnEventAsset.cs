/*
 * A ScriptableObject asset that wraps a DnEvent so that scenes and prefabs can share one event by
 * reference.
 */
using UnityEngine;

namespace DnEvents
{
    [CreateAssetMenu()]
    public class DnEventAsset : DnEventAsset<object, DnEvent> {}
    
    public class DnEventAsset<T, TEvent> : ScriptableObject
        where TEvent : DnEvent<T>
    {
        public TEvent Event;

        /// <summary>
        /// The optional argument lets callers raise with no payload.
        /// </summary>
        public void Raise(T t = default) { Event.Raise(t); }
    }
}
