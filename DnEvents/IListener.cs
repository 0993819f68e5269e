/*
 * The contract that DnEvent calls on each registered listener when the event is raised.
 */
namespace DnEvents
{
    public interface IListener<T>
    {
        void OnEventRaised(T t);
    }
}
