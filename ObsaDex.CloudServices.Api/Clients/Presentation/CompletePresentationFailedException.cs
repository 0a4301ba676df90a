/*
 * A plain exception type with the standard three constructors, each passing its message and inner
 * exception to System.Exception unchanged.
 */
using System;

namespace ObsaDex.CloudServices.Api.Clients.Presentation
{
	public class CompletePresentationFailedException : Exception
	{
		public CompletePresentationFailedException() { }
		public CompletePresentationFailedException(string message) : base(message) { }
		public CompletePresentationFailedException(string message, System.Exception inner) : base(message, inner) { }
	}
}
