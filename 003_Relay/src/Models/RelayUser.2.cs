/*
 * Holds the signed-in account, with every string starting empty rather than null. A user counts as
 * authenticated only when both AuthCode and UserName are non-blank, and Clear resets all four
 * strings.
 */
namespace Relay.Models
{
    public class RelayUser
    {
        public string AuthCode { get; set; }
        public string UserName { get; set; }
        public string UserDisplayName { get; set; }
        public string Email { get; set; }

        public string Account
        {
            get { return UserDisplayName + " (" + Email + ")"; }
        }

        public RelayUser()
        {
            AuthCode = string.Empty;
            Email = string.Empty;
            UserDisplayName = string.Empty;
            UserName = string.Empty;
        }

        public bool IsAuthenticated()
        {
            return !string.IsNullOrWhiteSpace(AuthCode) && !string.IsNullOrWhiteSpace(UserName);
        }

        public void Clear()
        {
            UserName = string.Empty;
            UserDisplayName = string.Empty;
            Email = string.Empty;
            AuthCode = string.Empty;
        }

        /// <summary>
        /// Email and DisplayName must be non-null. UserName takes the trimmed email and AuthCode
        /// stays empty, so the result is not authenticated until a caller sets AuthCode.
        /// </summary>
        public static RelayUser CreateFromObsaDexUser(ObsaDexIdentityUser obsaDexIdentityUser)
        {
            return new RelayUser
                       {
                           AuthCode = string.Empty,
                           Email = obsaDexIdentityUser.Email.Trim(),
                           UserDisplayName = obsaDexIdentityUser.DisplayName.Trim(),
                           UserName = obsaDexIdentityUser.Email.Trim()
                       };
        }
    }
}
