namespace ObsaDex.CloudServices.Api.OAuth
{
    using System.Threading.Tasks;

    /// <summary>
    /// Gives the OAuth2 access token that authenticated API calls send.
    /// </summary>
    public interface IOauth2AccessTokenProvider
    {
        string ClientId { get; }

        Task<ObsaDexAccessToken> GetAccessTokenAsync();
    }
}
