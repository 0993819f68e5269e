/*
 * Subscribes like RefListener, but as a ScriptableObject using the asset's enable and disable
 * callbacks. A null ValueRef is skipped.
 */
using UnityEngine;

namespace DnEvents
{
    public abstract class RefListenerScriptable<T, TRef, TEvent> : ScriptableObject, IListener<T>
    where TRef : Ref<T, TEvent>
    where TEvent : DnEvent<T>
    {
        public TRef ValueRef;
        private void OnEnable() { if(null != ValueRef) ValueRef.OnChanged.RegisterListener(this); }
        private void OnDisable() { if(null != ValueRef) ValueRef.OnChanged.UnregisterListener(this); }

        public abstract void OnEventRaised(T t);
    }
}
