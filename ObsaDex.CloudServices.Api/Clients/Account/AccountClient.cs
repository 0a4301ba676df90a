/*
 * Fetches a user's default profile through the profile API and turns its key/value data into an
 * ObsaDexUser. Failures where the profile is not found or access is unauthorized are rewrapped as
 * ProfileApiException. The profile API is built lazily from the token provider and account URL
 * unless one is injected first.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using ObsaDex.CloudServices.Api.Models;
using ObsaDex.CloudServices.Api.Apis.Profile;
using ObsaDex.CloudServices.Api.OAuth;
using ObsaDex.CloudServices.Sdk.Common;
using IProfileApi = ObsaDex.CloudServices.Api.Apis.Profile.IProfileApi;


namespace ObsaDex.CloudServices.Api.Clients.Account
{
	public class AccountClient : IAccountClient
	{
		private readonly IOauth2AccessTokenProvider _accessTokenProvider;
		private readonly string _accountUrl;
		private IProfileApi _profileApi;

		public IProfileApi ProfileApi 
		{ 
			get {
				return _profileApi ?? ( _profileApi = new ProfileApi(_accessTokenProvider, _accountUrl) );
			}
			set {
				if(value == null) {
					throw new ArgumentNullException( "value" );
				}
				// An instance can only be injected before the first get, because the getter caches
				// the default ProfileApi it builds and the setter then throws.
				if( _profileApi != null ) {
					throw new InvalidOperationException( "Cannot set the ProfileApi for this instance after it has already been set" );
				}

				_profileApi = value;
			}
		}

		public AccountClient( IOauth2AccessTokenProvider tokenProvider, string accountUrl )
		{
			_accessTokenProvider = tokenProvider;
			_accountUrl = accountUrl;
		}

		public Task<ObsaDexUser> GetUserForObsaDexIdAsync( string obsaDexId )
		{
			Task<UserProfile> defaultProfileTask = ProfileApi.GetProfileAsync( obsaDexId, UserProfile.DefaultProfileName );

			Action<Task<UserProfile>, TaskCompletionSource<ObsaDexUser>> profileApiExceptionAction = ( failedTask, taskCompletionSource ) => {
				// InnerException is the first inner error of the AggregateException; both casts
				// yield null for any other type.
				var taskException = failedTask.Exception.InnerException as ObsaDex.CloudServices.Api.Apis.Errors.UnauthorizedException;
				var profileException = failedTask.Exception.InnerException as ProfileNotFoundException;

				// Only these two failures are rewrapped with the user id in the message; for any
				// other error this handler leaves the completion source untouched.
				if( taskException is ObsaDex.CloudServices.Api.Apis.Errors.UnauthorizedException || profileException is ProfileNotFoundException ) {
					taskCompletionSource.SetException(
						new ProfileApiException(
							errorMsg : String.Format( "Failed to get default profile for user {0}", obsaDexId ), 
							inner : failedTask.Exception.InnerException
						)
					);

					// Marking every inner exception as handled keeps Handle from rethrowing them
					// as a new AggregateException.
					failedTask.Exception.Handle( ex => {
						return true;
					});
				}
			};

			Func<UserProfile, ObsaDexUser> getUserClosure = ( defaultProfile ) => {
				return ParseResultAndGetUser( obsaDexId, defaultProfile );
			};

			return defaultProfileTask.ContinueAndPropagateExceptions( getUserClosure, exceptionHandler: profileApiExceptionAction );
		}

		private static ObsaDexUser ParseResultAndGetUser( string obsaDexId, UserProfile defaultProfile )
		{
			try {
				bool isActive;
				// TryParse accepts only "true" or "false", case-insensitively, so a value like "1"
				// raises ProfileApiException, which the catch below does not intercept.
				if( !bool.TryParse( defaultProfile.Data[ UserProfile.DefaultKeys.IsActivated ].AsType<string>(), out isActive ) ) {
					throw new ProfileApiException( String.Format( "Failed to get IsActivated key from user {0}'s profile", obsaDexId ) );
				}

				// DisplayName is optional and falls back to an empty string, but Email and
				// IsActivated are indexed directly, so a missing key becomes
				// AccountClientAccessException.
				return new ObsaDexUser {
					ObsaDexId = obsaDexId,
					DisplayName = defaultProfile.Data.ContainsKey( UserProfile.DefaultKeys.DisplayName ) ? defaultProfile.Data[ UserProfile.DefaultKeys.DisplayName ].AsType<string>() : string.Empty,
					EmailAddress = defaultProfile.Data[ UserProfile.DefaultKeys.Email ].AsType<string>(),
					IsActivated = isActive
				};
			}
			catch( System.Collections.Generic.KeyNotFoundException e ) {
				throw new AccountClientAccessException( string.Format( "Account key not found - check that you can access private profile keys for this user {0}", obsaDexId ), e );
			}
		}

	}
}
