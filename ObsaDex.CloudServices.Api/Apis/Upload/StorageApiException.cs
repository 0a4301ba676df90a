/*
 * Base exception for storage API failures; all three constructors pass the message and inner
 * exception straight to Exception.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Upload
{
	public class StorageApiException : Exception
	{
		public StorageApiException() { }
		public StorageApiException(string message) : base(message) { }
		public StorageApiException(string message, System.Exception inner) : base(message, inner) { }
	}
}
