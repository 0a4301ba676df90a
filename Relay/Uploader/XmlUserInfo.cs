/*
 * Carries the auth code, display name and email that JobXmlFactory writes into the job's user
 * fields and presenter name.
 */
namespace Relay.Uploader
{
    public class XmlUserInfo
    {
        #region Properties

        public XmlUserInfo(string authcode, string userName, string userEmail)
        {
            Authcode = authcode;
            UserEmail = userEmail;
            UserName = userName;
        }

        public string Authcode { get; set; }
        public string UserName { get; set; }
        public string UserEmail { get; set; }

        #endregion Properties
    }
}
