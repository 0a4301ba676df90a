namespace ObsaDex.CloudServices.Api.Apis.Upload
{
    using OAuth;

    public static class ApiFactory
    {
        static IObsaDexStorageApi _apiForTesting;

        /// <summary>
        ///     Set a off network IObsaDexStorageApi object.
        /// </summary>
        public static void SetObsaDexStorageApi(IObsaDexStorageApi api)
        {
            _apiForTesting = api;
        }

        /// <summary>
        ///     Get an api object using obsadex's utility.
        /// </summary>
        /// <param name="oAuth2ClientInformation">A oauth 2 data object.</param>
        /// <param name="baseUrl"></param>
        /// <returns>A obsadex api object.</returns>
        public static IObsaDexStorageApi GetObsaDexStorageApiWithThreading(IOauth2AccessTokenProvider oAuth2ClientInformation, string baseUrl)
        {
            return GetObsaDexStorageApi(oAuth2ClientInformation, baseUrl);
        }

        /// <summary>
        ///     Get an api object using obsadex's utility, without any threading or thread safety
        /// </summary>
        /// <param name="oAuth2ClientInformation">A oauth 2 data object</param>
        /// <param name="baseUrl"></param>
        /// <returns>A obsadex api object</returns>
        public static IObsaDexStorageApi GetObsaDexStorageApiWithoutThreading(IOauth2AccessTokenProvider oAuth2ClientInformation, string baseUrl)
        {
            return GetObsaDexStorageApi(oAuth2ClientInformation, baseUrl);
        }

        static IObsaDexStorageApi GetObsaDexStorageApi(IOauth2AccessTokenProvider oauthClient, string baseUrl)
        {
            if (_apiForTesting != null)
            {
                return _apiForTesting;
            }

            return new ObsaDexStorageApi(oauthClient, baseUrl);
        }
    }
}
