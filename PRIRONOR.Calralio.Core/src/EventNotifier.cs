/*
 * Delivers published events synchronously, in subscription order, to actions registered for the
 * event's compile-time type.
 */
using System;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Core
{
    public class EventNotifier : IEventNotifier
    {
        private readonly Dictionary<Type, IList<Action<IEvent>>> _subscribers = new Dictionary<Type, IList<Action<IEvent>>>();

        public void Publish<TEvent>(TEvent eventObject) where TEvent : IEvent
        {
            // Lookup uses typeof(TEvent), so a subtype reaches only subscribers of that exact
            // type; an event with no subscribers is dropped.
            if (_subscribers.ContainsKey(typeof(TEvent)))
            {
                foreach (var subscriber in _subscribers[typeof(TEvent)])
                {
                    subscriber(eventObject);
                }
            }
        }

        public void Subscribe<TEvent>(Action<IEvent> action) where TEvent : IEvent
        {
            if (!_subscribers.ContainsKey(typeof(TEvent)))
            {
                _subscribers.Add(typeof(TEvent), new List<Action<IEvent>>());
            }
            // The same action registered twice runs twice, and this class offers no removal.
            _subscribers[typeof(TEvent)].Add(action);
        }
    }
}
