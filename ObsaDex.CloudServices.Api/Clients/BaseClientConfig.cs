/*
 * Holds the client id, secret and token service URL shared by client configurations; they are set
 * once in the constructor and are read-only outside it.
 */
namespace ObsaDex.CloudServices.Api.Clients
{
	public class BaseClientConfig
	{

		public string ClientId { get; private set; }

		public string ClientSecret { get; private set; }

		public string StsUrl { get; private set; }

		public BaseClientConfig(string clientId, string clientSecret, string stsUrl)
		{
			this.ClientId = clientId;
			this.ClientSecret = clientSecret;
			this.StsUrl = stsUrl;
		}

	}
}
