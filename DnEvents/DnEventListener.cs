/*
 * A MonoBehaviour that subscribes to its asset's event while enabled and unsubscribes when
 * disabled. Subclasses supply the reaction in OnEventRaised.
 */
using UnityEngine;

namespace DnEvents
{
    public abstract class DnEventListener<T, TEvent, TEventAsset> : MonoBehaviour, IListener<T>
    where TEvent : DnEvent<T>
    where TEventAsset : DnEventAsset<T, TEvent>
    {
        public TEventAsset EventAsset;

        private void OnEnable()
        {
            // A missing asset is skipped, so the component can be enabled before one is assigned.
            if (null != EventAsset) { EventAsset.Event.RegisterListener(this); }
        }

        private void OnDisable()
        {
            if (null != EventAsset) { EventAsset.Event.UnregisterListener(this); }
        }

        public abstract void OnEventRaised(T t);
    }
}
