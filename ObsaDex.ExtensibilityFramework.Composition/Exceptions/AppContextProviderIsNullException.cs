/*
 * Thrown by FeatureProvider when a feature is added before its AppContextProvider property is set;
 * the protected constructor lets the exception be rebuilt from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace ObsaDex.ExtensibilityFramework.Composition.Exceptions
{
    [Serializable]
    public class AppContextProviderIsNullException : Exception
    {
        public AppContextProviderIsNullException() { }
        public AppContextProviderIsNullException(string message) : base(message) { }
        public AppContextProviderIsNullException(string message, Exception inner) : base(message, inner) { }
        protected AppContextProviderIsNullException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }
}
