/*
 * Exception for a missing user profile; deriving from StorageApiException lets any handler that
 * catches storage API failures catch it as well.
 */
using System;

using ObsaDex.CloudServices.Api.Apis.Upload;

namespace ObsaDex.CloudServices.Api.Apis.Profile
{
	public class ProfileNotFoundException : StorageApiException
	{
		public ProfileNotFoundException() { }
		public ProfileNotFoundException(string message) : base(message) { }
		public ProfileNotFoundException(string message, System.Exception inner) : base(message, inner) { }
	}
}
