/*
 * Stores one IAppContext per type argument in a private dictionary. Callers register with Add and
 * later fetch by the same type parameter, either throwing when it is absent (GetContext) or
 * getting false back (TryGetContext).
 */
using System;
using System.Collections.Generic;
using ObsaDex.ExtensibilityFramework;

namespace ObsaDex.ExtensibilityFramework.Composition
{
    public class AppContextProvider : IWritableAppContextProvider
    {
        #region Public Members

        public void Add<T>(T context) where T : IAppContext
        {
            // The key is the static type argument T, not the runtime type of context, so a context
            // added through Add<IFoo> is found only by asking for IFoo; a second Add with the same
            // T throws.
            if (_contexts.ContainsKey(typeof(T)))
            {
                throw new ArgumentException("AppContext type has already been registered: " + typeof(T));
            }

            _contexts[typeof(T)] = context;
        }

        public T GetContext<T>() where T : IAppContext
        {
            IAppContext ctx;
            if (!_contexts.TryGetValue(typeof(T), out ctx))
            {
                throw new AppContextNotFoundException("AppContext type was not found: " + typeof(T));
            }

            return (T)ctx;
        }

        public bool TryGetContext<T>(out T context) where T : IAppContext
        {
            if (_contexts.TryGetValue(typeof(T), out var ctx))
            {
                context = (T)ctx;
                return true;
            }

            context = default(T);
            return false;
        }

        #endregion Public Members

        #region Private

        private readonly Dictionary<Type, IAppContext> _contexts = new Dictionary<Type, IAppContext>();

        #endregion Private
    }
}
