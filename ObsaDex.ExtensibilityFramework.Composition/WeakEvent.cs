using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ObsaDex.ExtensibilityFramework.Composition
{
    internal sealed class WeakEventHandler
    {
        private readonly WeakReference _weakTarget;
        private readonly MethodInfo _method;

        public WeakEventHandler(EventHandler handler)
        {
            // The delegate itself is only held by the caller, so its target and method are kept instead.
            _weakTarget = new WeakReference(handler.Target);
            _method = handler.Method;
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
            // Rebuild the delegate on its target. This will return null if the target has been garbage collected.
            var target = _weakTarget.Target;
            return target == null && !_method.IsStatic ? null : (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), target, _method);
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
            foreach (WeakEventHandler weh in _weakEventHandlers.ToArray().Where(weh => !weh.Invoke(sender, e)).ToArray())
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
        private readonly WeakReference _weakTarget;
        private readonly MethodInfo _method;

        public WeakEventHandler(EventHandler<T> handler)
        {
            // The delegate itself is only held by the caller, so its target and method are kept instead.
            _weakTarget = new WeakReference(handler.Target);
            _method = handler.Method;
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
            // Rebuild the delegate on its target. This will return null if the target has been garbage collected.
            var target = _weakTarget.Target;
            return target == null && !_method.IsStatic ? null : (EventHandler<T>)Delegate.CreateDelegate(typeof(EventHandler<T>), target, _method);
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
            foreach (WeakEventHandler<T> weh in _weakEventHandlers.ToArray().Where(weh => !weh.Invoke(sender, e)).ToArray())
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
