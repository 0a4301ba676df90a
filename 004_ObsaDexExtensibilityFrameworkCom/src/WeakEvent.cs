using System;
using System.Collections.Generic;
using System.Linq;

namespace ObsaDex.ExtensibilityFramework.Composition
{
    internal sealed class WeakEventHandler
    {
        private readonly WeakReference<EventHandler> _weakHandler;

        public WeakEventHandler(EventHandler handler)
        {
            _weakHandler = new WeakReference<EventHandler>(handler);
        }

        public bool Invoke(object sender, EventArgs e)
        {
            // Call the event with the given information.
            EventHandler handler = GetTarget();
            if (handler != null)
            {
                handler.Invoke(sender, e);
                return true;
            }
            return false;
        }

        public EventHandler GetTarget()
        {
            // Get the delegate target. This will return null if the target has been garbage collected.
            _weakHandler.TryGetTarget(out var result);
            return result;
        }
    }

    public sealed class WeakEvent
    {
        private readonly List<WeakEventHandler> _weakEventHandlers = new List<WeakEventHandler>();

        public void Add(EventHandler eventHandler)
        {
            // Wrap add the given handler as a weak handler.
            var weakHandler = new WeakEventHandler(eventHandler);
            _weakEventHandlers.Add(weakHandler);
        }

        public void Remove(EventHandler eventHandler)
        {
            // Remove the first weak event handler that is equal to the given event handler.
            WeakEventHandler h = _weakEventHandlers.FirstOrDefault(weh => weh.GetTarget() == eventHandler);

            if (h != null)
            {
                _weakEventHandlers.Remove(h);
            }
        }

        public void Raise(object sender, EventArgs e)
        {
            // Call each handler. If the related object has been GCed, just remove it from the handlers list.
            foreach (WeakEventHandler weh in _weakEventHandlers.Where(weh => !weh.Invoke(sender, e)).ToArray())
            {
                _weakEventHandlers.Remove(weh);
            }
        }

        internal IEnumerable<WeakEventHandler> GetInvocationList()
        {
            return _weakEventHandlers;
        }
    }

    internal sealed class WeakEventHandler<T> where T : EventArgs
    {
        private readonly WeakReference<EventHandler<T>> _weakHandler;

        public WeakEventHandler(EventHandler<T> handler)
        {
            _weakHandler = new WeakReference<EventHandler<T>>(handler);
        }

        public bool Invoke(object sender, T e)
        {
            // Call the event with the given information.
            EventHandler<T> handler = GetTarget();
            if (handler != null)
            {
                handler.Invoke(sender, e);
                return true;
            }
            return false;
        }

        public EventHandler<T> GetTarget()
        {
            // Get the delegate target. This will return null if the target has been garbage collected.
            _weakHandler.TryGetTarget(out var result);
            return result;
        }
    }

    public sealed class WeakEvent<T> where T : EventArgs
    {
        private readonly List<WeakEventHandler<T>> _weakEventHandlers = new List<WeakEventHandler<T>>();

        public void Add(EventHandler<T> eventHandler)
        {
            // Wrap add the given handler as a weak handler.
            var weakHandler = new WeakEventHandler<T>(eventHandler);
            _weakEventHandlers.Add(weakHandler);
        }

        public void Remove(EventHandler<T> eventHandler)
        {
            // Remove the first weak event handler that is equal to the given event handler.
            WeakEventHandler<T> h = _weakEventHandlers.FirstOrDefault(weh => weh.GetTarget() == eventHandler);

            if (h != null)
            {
                _weakEventHandlers.Remove(h);
            }
        }

        public void Raise(object sender, T e)
        {
            // Call each handler. If the related object has been GCed, just remove it from the handlers list.
            foreach (WeakEventHandler<T> weh in _weakEventHandlers.Where(weh => !weh.Invoke(sender, e)).ToArray())
            {
                _weakEventHandlers.Remove(weh);
            }
        }

        internal IEnumerable<WeakEventHandler<T>> GetInvocationList()
        {
            return _weakEventHandlers;
        }
    }
}
