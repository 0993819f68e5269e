/*
 * Nests concrete subclasses for one payload type T, so a single generic argument picks the
 * matching event, UnityEvent, Ref and listener types. The whole class is marked obsolete.
 */
using System;

namespace DnEvents
{
    [Obsolete("Not supported by Unity Editor")]
    public static class DnEventSystem<T>
    {
        [Serializable] public class UnityEvent : UnityEngine.Events.UnityEvent<T> {}
        [Serializable] public class Event : DnEvent<T> {}
        
        public class Ref : DnEvents.Ref<T, Event> {}
        public class RefListenerAction : DnEvents.RefListenerAction<T, Ref, Event, UnityEvent> {}
        
        public abstract class RefListener : DnEvents.RefListener<T, Ref, Event> {}
    }
}
