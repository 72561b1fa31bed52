/*
 * Publishes and subscribes cancelable events; Subscribe selects events by type argument, but its
 * handler receives the base IEvent.
 */
using System;

namespace PRIRONOR.Calralio
{
    public interface IEvent
    {
        bool IsCanceled { get; set; }
    }

    public interface IEventNotifier
    {
        void Publish<TEvent>(TEvent eventObject) where TEvent : IEvent;

        void Subscribe<TEvent>(Action<IEvent> action) where TEvent : IEvent;
    }
}
