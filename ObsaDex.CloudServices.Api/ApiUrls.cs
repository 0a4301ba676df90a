/*
 * Holds the default base addresses of the storage, presentation and asset services as shared,
 * read-only strings.
 */
namespace ObsaDex.CloudServices.Api
{
	public static class ApiUrls
	{
		public static readonly string StorageBaseUrl = "https://storage.cloud.example";

		public static readonly string PresentationBaseUrl = "https://presentation.cloud.example";

		public static readonly string AssetBaseUrl = "https://assets.cloud.example";

	}
}
