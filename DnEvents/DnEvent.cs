/*
 * A generic event that keeps Unity objects as listeners and, when raised, calls each one that
 * implements IListener<T>. The non-generic form fixes the payload to object and is marked
 * serializable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DnEvents
{
    [System.Serializable]
    public class DnEvent : DnEvent<object> {}
    
    public class DnEvent<T>
    {    
        [SerializeField]
        private List<Object> _listeners = new List<Object>();

        public void Raise(T t)
        {
            // Walks backwards so a listener that unregisters itself during its callback removes
            // only an entry already visited, and no one is skipped.
            for (int i = _listeners.Count - 1; i >= 0; i--)
            {
                var listener = _listeners[i] as IListener<T>;
                if (null != listener)
                {
                    listener.OnEventRaised(t);
                }
                else
                {
                    Debug.LogWarning($"Listener {i} does not implement IListener.", _listeners[i]);
                }
            }
        }

        public void RegisterListener(IListener<T> listener) { _listeners.Add(listener as Object); }
        public void UnregisterListener(IListener<T> listener) { _listeners.Remove(listener as Object); }
        internal void ClearAllListeners() { _listeners.Clear(); }
    }
}
