/*
 * Exception signalling that a requested app context is unavailable; GetContext throws it when no
 * context of the asked type exists.
 */
using System;

namespace ObsaDex.ExtensibilityFramework
{
	[Serializable]
	public class AppContextNotFoundException : Exception
	{
		public AppContextNotFoundException()
		{ }

		public AppContextNotFoundException(string message)
			: base(message)
		{ }

		public AppContextNotFoundException(string message, Exception inner)
			: base(message, inner)
		{ }

		/// <summary>
		/// Deserialization constructor, which lets the Serializable attribute rebuild instances
		/// from serialized data.
		/// </summary>
		protected AppContextNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{}
	}
}
