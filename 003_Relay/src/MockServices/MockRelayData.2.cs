/*
 * Supplies one shared set of canned users, destinations, profiles and preferences. Static fields
 * initialize in the order written, so the user, the identity user and the preferences depend on
 * the strings and objects declared above them. Moving a field below the fields that use it would
 * leave null references. The same instances are reused across collections and services, so a
 * change made through one reference shows up everywhere.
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
        /// This destination is shared by RelayDestinations_1, _1_2 and _1_2_3, by RelayPreferences
        /// and by MockUploaderConfig. Editing it, for example through the in-place update in
        /// AddUnique, changes all of them.
        /// </summary>
        public static RelayDestination RelayDestination_1 = new RelayDestination
                                                                {
                                                                    Description = "Fake Relay Server 1",
                                                                    FromDestinationApi = false,
                                                                    IgnoreSsl = false,
                                                                    TeamId = "12345678-abcd-abcd-abcd-1234567890abcedf",
                                                                    Url = "https://fake.RELAY1.example/relay/rest.ashx"
                                                                };
        /// <summary>
        /// Unlike the other two destinations, this one sets no Description, leaving whatever
        /// RelayDestination's constructor gives.
        /// </summary>
        public static RelayDestination RelayDestination_2 = new RelayDestination
                                                                {
                                                                    FromDestinationApi = false,
                                                                    IgnoreSsl = false,
                                                                    TeamId = "12345678-abcd-abcd-abcd-1234567890abcedf",
                                                                    Url = "https://fake.Relay2.example/relay/rest.ashx"
                                                                };
        public static RelayDestination RelayDestination_3 = new RelayDestination
                                                                {
                                                                    Description = "Fake Relay Server 3",
                                                                    FromDestinationApi = false,
                                                                    IgnoreSsl = false,
                                                                    TeamId = "12345678-abcd-abcd-abcd-1234567890abcedf",
                                                                    Url = "https://fake.relay3.example/relay/rest.ashx"
                                                                };
        /// <summary>
        /// An empty list for cases with no destinations at all.
        /// </summary>
        public static RelayDestinations RelayDestinations_0 = new RelayDestinations();
        public static RelayDestinations RelayDestinations_1 = new RelayDestinations { RelayDestination_1 };
        public static RelayDestinations RelayDestinations_2 = new RelayDestinations { RelayDestination_2 };
        public static RelayDestinations RelayDestinations_1_2 =
            new RelayDestinations{ RelayDestination_1, RelayDestination_2 };
        public static RelayDestinations RelayDestinations_1_2_3 =
            new RelayDestinations { RelayDestination_1, RelayDestination_2, RelayDestination_3 };
        public static ObsaDexIdentityUser ObsaDexIdentityUser = 
            new ObsaDexIdentityUser{ DisplayName = DisplayName, Email = Email, Token = OAuthToken };

        /// <summary>
        /// UserName differs from Email here, whereas RelayUser.CreateFromObsaDexUser would set
        /// UserName to the email. The two routes therefore yield different users from the same
        /// data.
        /// </summary>
        public static RelayUser RelayUser = new RelayUser { AuthCode = AuthCode, Email = Email, UserDisplayName = DisplayName, UserName = UserName };
        /// <summary>
        /// The three profiles cover every upload mix. The first, and only selected, profile
        /// supports both images and video, the second supports video only, and the third supports
        /// images only.
        /// </summary>
        public static RelayProfiles Profiles = new RelayProfiles
        {
            new BindableProfile{ ProfileId = "1", Selected = true, SupportsImageUploads = true, SupportsVideoUploads = true, Title = "Profile 1" },
            new BindableProfile{ ProfileId = "2", Selected = false, SupportsImageUploads = false, SupportsVideoUploads = true, Title = "Profile 2" },
            new BindableProfile{ ProfileId = "3", Selected = false, SupportsImageUploads = true, SupportsVideoUploads = false, Title = "Profile 3" }
        };

        /// <summary>
        /// Calling Clear on this object empties the shared Profiles and RelayUser above and swaps
        /// its destination, because they are the same instances.
        /// </summary>
        public static RelayPreferences RelayPreferences = new RelayPreferences
                                                              {
                                                                  Profiles = Profiles,
                                                                  RelayUser = RelayUser,
                                                                  RelayDestination = RelayDestination_1
                                                              };
    }
}
