// Stands in for Prism.Core 7.2's Prism.Events (Prism is not served on NuGet): an aggregator that
// keeps one event instance per type, and publish/subscribe events whose handlers run on the
// publisher's thread.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public class SubscriptionToken { }

    public abstract class EventBase { }

    public class PubSubEvent<TPayload> : EventBase
    {
        readonly List<KeyValuePair<SubscriptionToken, Action<TPayload>>> subscriptions =
            new List<KeyValuePair<SubscriptionToken, Action<TPayload>>>();

        // The handler is held by a strong reference, which is what keepSubscriberReferenceAlive: true
        // (the only value the callers pass) asks for.
        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            var token = new SubscriptionToken();
            lock (subscriptions)
            {
                subscriptions.Add(new KeyValuePair<SubscriptionToken, Action<TPayload>>(token, action));
            }
            return token;
        }

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s => s.Key == token);
            }
        }

        public void Publish(TPayload payload)
        {
            KeyValuePair<SubscriptionToken, Action<TPayload>>[] current;
            lock (subscriptions)
            {
                current = subscriptions.ToArray();
            }
            foreach (var s in current) s.Value(payload);
        }
    }

    public class EventAggregator
    {
        readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                EventBase existing;
                if (!events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType();
                    events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }
}
