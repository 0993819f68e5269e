/*
 * A ScriptableObject that holds a shared value. Every assignment through Value raises OnChanged,
 * even when the value is unchanged.
 */
using UnityEngine;

namespace DnEvents
{
    public class Ref<T, TEvent> : ScriptableObject where TEvent : DnEvent<T>
    {
        [SerializeField]
        protected T _value;
        public virtual T Value { 
            get => _value; 
            set
            {
                _value = value;
                // The null check lets a Ref with no assigned event still store values.
                OnChanged?.Raise(_value);
            }
        }
        
        [SerializeField]
        public TEvent OnChanged;

        /// <summary>
        /// Drops all registrations when the asset is disabled.
        /// </summary>
        private void OnDisable() { if(null != OnChanged) { OnChanged.ClearAllListeners(); } }
    }
}
