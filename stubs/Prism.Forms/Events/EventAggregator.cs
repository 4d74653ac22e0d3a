// Stands in for Prism.Events (Prism.Core): the event aggregator, its events and subscription tokens.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>
    /// Keeps one event instance per event type.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        /// <summary>
        /// Prism's aggregator also gives each new event the synchronization context it captured;
        /// this stub sets none.
        /// </summary>
        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out EventBase existing))
                {
                    existing = new TEventType();
                    _events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }

    /// <summary>
    /// Unlike Prism's token, this one is not declared IDisposable, so a using statement cannot take
    /// it, though Dispose still unsubscribes.
    /// </summary>
    public sealed class SubscriptionToken : IEquatable<SubscriptionToken>
    {
        private readonly Guid _token = Guid.NewGuid();
        private readonly Action<SubscriptionToken> _unsubscribe;

        public SubscriptionToken(Action<SubscriptionToken> unsubscribe)
        {
            _unsubscribe = unsubscribe;
        }

        public bool Equals(SubscriptionToken other)
        {
            return other != null && _token == other._token;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SubscriptionToken);
        }

        public override int GetHashCode()
        {
            return _token.GetHashCode();
        }

        public void Dispose()
        {
            _unsubscribe?.Invoke(this);
        }
    }

    public abstract class EventBase
    {
        /// <summary>
        /// A subscriber held by a weak reference to its target, so a subscribed view model can still be collected.
        /// </summary>
        protected sealed class Subscription
        {
            private readonly WeakReference _target;
            private readonly MethodInfo _method;
            private readonly Delegate _staticAction;

            public Subscription(Delegate action, SubscriptionToken token)
            {
                Token = token;
                if (action.Target == null)
                {
                    _staticAction = action;
                }
                else
                {
                    _target = new WeakReference(action.Target);
                    _method = action.GetMethodInfo();
                }
            }

            public SubscriptionToken Token { get; }

            /// <summary>Returns the live delegate, or null once the target was collected.</summary>
            public Delegate GetAction(Type delegateType)
            {
                if (_staticAction != null)
                {
                    return _staticAction;
                }
                object target = _target.Target;
                if (target == null)
                {
                    return null;
                }
                return _method.CreateDelegate(delegateType, target);
            }
        }

        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        protected SubscriptionToken InternalSubscribe(Delegate action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            var token = new SubscriptionToken(Unsubscribe);
            lock (_subscriptions)
            {
                _subscriptions.Add(new Subscription(action, token));
            }
            return token;
        }

        /// <summary>Live delegates in subscription order; drops the ones whose targets are gone.</summary>
        protected List<Delegate> GetLiveActions(Type delegateType)
        {
            var live = new List<Delegate>();
            lock (_subscriptions)
            {
                for (int i = _subscriptions.Count - 1; i >= 0; i--)
                {
                    Delegate action = _subscriptions[i].GetAction(delegateType);
                    if (action == null)
                    {
                        _subscriptions.RemoveAt(i);
                    }
                    else
                    {
                        live.Insert(0, action);
                    }
                }
            }
            return live;
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Token.Equals(token));
            }
        }
    }

    /// <summary>
    /// An event with a payload. Subscribers run synchronously on the publisher's thread.
    /// </summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        /// <summary>
        /// Prism also offers Subscribe overloads with a thread option, a keep-alive flag and a
        /// filter; here every subscriber runs on the publisher's thread and an instance subscriber
        /// is always held weakly.
        /// </summary>
        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return InternalSubscribe(action);
        }

        public virtual void Publish(TPayload payload)
        {
            foreach (Delegate action in GetLiveActions(typeof(Action<TPayload>)))
            {
                ((Action<TPayload>)action)(payload);
            }
        }
    }
}
