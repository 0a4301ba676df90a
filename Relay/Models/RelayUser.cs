namespace Relay.Models
{
    public class RelayUser
    {
        /// <summary>
        /// Every string starts empty, never null, so Account and IsAuthenticated work on a fresh
        /// instance.
        /// </summary>
        public RelayUser()
        {
            AuthCode = string.Empty;
            Email = string.Empty;
            UserDisplayName = string.Empty;
            UserName = string.Empty;
        }

        public string AuthCode { get; set; }
        public string UserName { get; set; }
        public string UserDisplayName { get; set; }
        public string Email { get; set; }

        public string Account
        {
            get
            {
                return UserDisplayName + " (" + Email + ")";
            }
        }

        public bool IsAuthenticated()
        {
            // Both values must be non-blank, so a user holding an auth code but no name counts as
            // signed out.
            return !string.IsNullOrWhiteSpace(AuthCode) && !string.IsNullOrWhiteSpace(UserName);
        }


        public void Clear()
        {
            UserName = string.Empty;
            UserDisplayName = string.Empty;
            Email = string.Empty;
            AuthCode = string.Empty;
        }

        public static RelayUser CreateFromObsaDexUser(ObsaDexIdentityUser obsaDexIdentityUser)
        {
            // The email doubles as UserName, and AuthCode is left for the caller. A null Email or
            // DisplayName throws on Trim.
            return new RelayUser()
            {
                AuthCode = string.Empty,
                Email = obsaDexIdentityUser.Email.Trim(),
                UserDisplayName = obsaDexIdentityUser.DisplayName.Trim(),
                UserName = obsaDexIdentityUser.Email.Trim()
            };
        }
    }
}
