/*
 * A MonoBehaviour that listens to a Ref's OnChanged while enabled. ValueRef must be assigned
 * before the component is enabled.
 */
using UnityEngine;

namespace DnEvents
{
    public abstract class RefListener<T, TRef, TEvent> : MonoBehaviour, IListener<T>
    where TRef : Ref<T, TEvent>
    where TEvent : DnEvent<T>
    {
        public TRef ValueRef;
        private void OnEnable() { ValueRef.OnChanged.RegisterListener(this); }
        private void OnDisable() { ValueRef.OnChanged.UnregisterListener(this); }

        public abstract void OnEventRaised(T t);
    }
}
