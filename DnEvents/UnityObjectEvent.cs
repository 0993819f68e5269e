/*
 * A serializable UnityEvent with an object argument, used by the non-generic
 * DnEventListenerAction.
 */
using UnityEngine.Events;

namespace DnEvents
{
    [System.Serializable]
    public class UnityObjectEvent : UnityEvent<object> {}
}
