namespace ObsaDex.CloudServices.Api.Apis.Profile
{
    using System.Collections.Generic;
    using System.Linq;
    using Newtonsoft.Json;

    public class UserProfile
    {
        /// <summary>
        ///     The value of the default profile name. The default profile is used when no profile name
        ///     is specified. Currently this value is "default".
        /// </summary>
        public static readonly string DefaultProfileName = "default";

        public UserProfile(string obsaDexId, string profileName)
            : this(obsaDexId, profileName, new Dictionary<string, ProfileItem>())
        {
        }

        public UserProfile(string obsaDexId, string profileName, IEnumerable<KeyValuePair<string, ProfileItem>> data)
        {
            ObsaDexId = obsaDexId;
            ProfileName = profileName;
            Data = data.ToDictionary(i => i.Key, i => i.Value);
        }

        public string ObsaDexId { get; private set; }

        public string ProfileName { get; private set; }

        public IDictionary<string, ProfileItem> Data { get; set; }

        public string DataAsJson()
        {
            return JsonConvert.SerializeObject(Data.ToDictionary(kvp => kvp.Key, GetValueAsRawType));
        }

        private static object GetValueAsRawType(KeyValuePair<string, ProfileItem> kvp)
        {
            switch (kvp.Value.Type)
            {
                case ProfileItemType.String:
                    // just use the string directly
                    return kvp.Value.AsType<string>();

                case ProfileItemType.Array:
                    // when an array, serialize the array directly, this results in the json we want
                    return kvp.Value.AsType<IEnumerable<string>>();

                default:
                    // we should not be here!
                    throw new System.InvalidOperationException(
                        string.Format("Encountered unexpected ProfileItemType of {0}", kvp.Value.Type));
            }
        }

        public static class DefaultKeys
        {
            public static readonly string Email = "_email";
            public static readonly string IsActivated = "_isActivated";
            public static readonly string TwitterId = "twitterId";
            public static readonly string DisplayName = "displayName";
            public static readonly string FirstName = "firstName";
            public static readonly string LastName = "lastName";
            public static readonly string ProfilePictureUrl = "profilePictureUrl";
        }
    }
}
