/*
 * A scriptable listener that forwards each new Ref value to its UnityEvent.
 */
using UnityEngine.Events;

namespace DnEvents
{
    public class RefListenerScriptableAction<T, TRef, TEvent, TUnityEvent> : RefListenerScriptable<T, TRef, TEvent>
    where TRef : Ref<T, TEvent>
    where TEvent : DnEvent<T>
    where TUnityEvent : UnityEvent<T>
    {
        public TUnityEvent OnValueChanged;
        public override void OnEventRaised(T t) { OnValueChanged.Invoke(t); }
    }
}
