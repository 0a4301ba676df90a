/*
 * Raised by AssetClient when a call that needs authentication is made while no access token
 * provider exists.
 */
using System;

namespace ObsaDex.CloudServices.Api.Clients.AssetService
{
	public class AssetClientException : Exception
	{
		public AssetClientException() { }
		public AssetClientException(string message) : base(message) { }
		public AssetClientException(string message, Exception inner) : base(message, inner) { }
	}
}
