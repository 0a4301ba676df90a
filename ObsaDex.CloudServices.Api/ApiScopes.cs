namespace ObsaDex.CloudServices.Api
{
	/// <summary>
	/// Constants for identifying scopes that should be used with the TSC APIs.
	/// </summary>
	public static class ApiScopes
	{
		/// <summary>
		/// The default scope.
		/// </summary>
		public static readonly string StsDefaultScope = "tsc.default";
		
		/// <summary>
		/// A STSv1 scope that should be used when performing requests to the Profile API.
		/// </summary>
		public static readonly string TscProfileTrustedScope = "tsc.profile.trusted";

		/// <summary>
		/// A STSv1 scope that should be used when performing requests to the Storage API.
		/// </summary>
		public static readonly string TscStorageTrustedScope = "tsc.storage.trusted";
		
		public static readonly string AssetsModify = "tsc.asset.modify";
		public static readonly string CollectionsModify = "tsc.asset.collection.modify";

		/// <summary>
		/// Grants the ability to access the authenticated user's TSC Storage content.
		/// </summary>
		public static readonly string GetStorageUserScope = "tsc.storage.user.get";

		public static readonly string GetSharedStorageScope = "tsc.storage.sharedstorage.get";
	}
}
