/*
 * A listener that forwards each raised payload to a UnityEvent set up in the Inspector. The
 * non-generic form uses object payloads and UnityObjectEvent.
 */
using UnityEngine.Events;

namespace DnEvents
{
    public class DnEventListenerAction : DnEventListenerAction<object, DnEvent, DnEventAsset, UnityObjectEvent> {}
    
    public class DnEventListenerAction<T, TEvent, TEventAsset, TUnityEvent> : DnEventListener<T, TEvent, TEventAsset>
        where TEvent : DnEvent<T>
        where TEventAsset : DnEventAsset<T, TEvent>
        where TUnityEvent : UnityEvent<T>
    {
        public TUnityEvent OnEvent;
        
        public override void OnEventRaised(T t) { OnEvent.Invoke(t); }
    }
}
