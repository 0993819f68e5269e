/*
 * A Ref variant that, after the base setter stores the value and raises OnChanged, also invokes a
 * UnityEvent with the new value.
 */
using UnityEngine.Events;

namespace DnEvents
{
    public class Ref<T, TEvent, TUnityEvent> : Ref<T, TEvent>
    where TEvent : DnEvent<T>
    where TUnityEvent : UnityEvent<T>
    {
        public TUnityEvent ActionOnChanged;
        
        public override T Value
        {
            get => base.Value;
            set
            {
                base.Value = value;
                // This runs after base.Value, so DnEvent listeners are notified before the
                // UnityEvent.
                ActionOnChanged.Invoke(_value);
            }
        }
    }
}
