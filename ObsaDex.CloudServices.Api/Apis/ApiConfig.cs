/*
 * Holds the base URL given at construction, which the API classes receive and pass on to BaseApi.
 */
namespace ObsaDex.CloudServices.Api.Apis
{
    public class ApiConfig
    {
        readonly string _baseUrl;

        public string BaseUrl
        {
            get
            {
                return _baseUrl;
            }
        }

        public ApiConfig(string baseUrl)
        {
            _baseUrl = baseUrl;
        }
    }
}
