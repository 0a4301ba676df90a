/*
 * Static sample data used by all the test doubles. Static fields initialize in textual order, so
 * every list or composite must stay below the fields it uses, or it captures null. Objects are
 * shared, not copied: several lists hold the same RelayDestination_1 instance, and
 * RelayPreferences holds the same Profiles and RelayUser. A change made through any path is
 * therefore seen everywhere for the rest of the run.
 */
using Relay.Models;

namespace Relay.MockServices
{
    public static class MockRelayData
    {
        public static string AuthCode = "00000000-0000-0000-0000-000000000000";
        public static string DisplayName = "Joe Snagit";
        public static string Email = "j.snagit@mail.example";
        public static string OAuthToken = "abc123";
        public static string UserName = "j.snagit";
        /// <summary>
        /// The mixed-case Url values are stored lowercased by the Url setter.
        /// </summary>
        public static RelayDestination RelayDestination_1 = new RelayDestination()
        {
            Description = "Fake Relay Server 1",
            FromDestinationApi = false,
            IgnoreSsl = false,
            TeamId = "12345678-abcd-abcd-abcd-1234567890abcedf",
            Url = "https://fake.RELAYSERVER1.example/relay/rest.ashx"
        };
        /// <summary>
        /// Without a Description, this entry shows its NormalizedUrl, the lowercased Url minus
        /// /relay/rest.ashx, which exercises the description fallback.
        /// </summary>
        public static RelayDestination RelayDestination_2 = new RelayDestination()
        {
            FromDestinationApi = false,
            IgnoreSsl = false,
            TeamId = "12345678-abcd-abcd-abcd-1234567890abcedf",
            Url = "https://fake.RelayServer2.example/relay/rest.ashx"
        };
        public static RelayDestination RelayDestination_3 = new RelayDestination()
        {
            Description = "Fake Relay Server 3",
            FromDestinationApi = false,
            IgnoreSsl = false,
            TeamId = "12345678-abcd-abcd-abcd-1234567890abcedf",
            Url = "https://fake.relayserver3.example/relay/rest.ashx"
        };
        public static RelayDestinations RelayDestinations_0 = new RelayDestinations();
        public static RelayDestinations RelayDestinations_1 = new RelayDestinations() { RelayDestination_1 };
        public static RelayDestinations RelayDestinations_2 = new RelayDestinations() { RelayDestination_2 };
        public static RelayDestinations RelayDestinations_1_2 = new RelayDestinations() { RelayDestination_1, RelayDestination_2 };
        public static RelayDestinations RelayDestinations_1_2_3 = new RelayDestinations() { RelayDestination_1, RelayDestination_2, RelayDestination_3 };
        public static ObsaDexIdentityUser ObsaDexIdentityUser = new ObsaDexIdentityUser
        {
            DisplayName = DisplayName,
            Email = Email,
            Token = OAuthToken
        };
        public static RelayUser RelayUser = new RelayUser()
        {
            AuthCode = AuthCode,
            Email = Email,
            UserDisplayName = DisplayName,
            UserName = UserName
        };
        /// <summary>
        /// The three profiles cover both types, video only and image only, and only the first is
        /// selected.
        /// </summary>
        public static RelayProfiles Profiles = new RelayProfiles()
        {
            new BindableProfile()
            {
                ProfileId = "1",
                Selected = true,
                SupportsImageUploads = true,
                SupportsVideoUploads = true,
                Title = "Profile 1"
            },
            new BindableProfile()
            {
                ProfileId = "2",
                Selected = false,
                SupportsImageUploads = false,
                SupportsVideoUploads = true,
                Title = "Profile 2"
            },
            new BindableProfile()
            {
                ProfileId = "3",
                Selected = false,
                SupportsImageUploads = true,
                SupportsVideoUploads = false,
                Title = "Profile 3"
            }
        };
        /// <summary>
        /// Calling Clear on this object also empties the shared RelayUser and Profiles.
        /// </summary>
        public static RelayPreferences RelayPreferences = new RelayPreferences()
        {
            Profiles = Profiles,
            RelayUser = RelayUser,
            RelayDestination = RelayDestination_1
        };

    }
}
