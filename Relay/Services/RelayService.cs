/*
 * Talks to the media server through the injected REST client. Each call names a server method,
 * passes a RelayRestParameters bag and parses the XML string reply by looking up elements by tag
 * name, taking the first match. Authenticate and ConvertObsaDexIdentityUserToRelayUser both
 * produce a RelayUser whose AuthCode then feeds GetProfilesForUser, while GetLoginType decides
 * which sign-in route to offer. The class keeps no state besides the client.
 */
using System;
using System.Xml;
using Relay.Models;

namespace Relay.Services
{
    public class RelayService : IRelayService
    {
        private readonly IRelayRestClient _relayRestClient;

        public RelayService(IRelayRestClient relayRestClient)
        {
            _relayRestClient = relayRestClient;
        }

        /// <summary>
        /// Fills relayUser and returns true only when the reply holds all three of authCode, email
        /// and userDisplayName; otherwise relayUser stays the empty user made below, never null.
        /// UserName is never set here, so IsAuthenticated on the result stays false until the
        /// caller fills it.
        /// </summary>
        public bool Authenticate(string userName, string password, out RelayUser relayUser)
        {
            var result = false;
            relayUser = new RelayUser();
            var parameters = new RelayRestParameters
            {
                ["userName"] = userName,
                ["password"] = password
            };

            var response = _relayRestClient.DoRestCall("Relay.Auth.Authenticate", parameters);
            var doc = new XmlDocument();
            // LoadXml throws XmlException on a malformed reply, and nothing in this class catches
            // it.
            doc.LoadXml(response);
            var authCodes = doc.GetElementsByTagName("authCode");
            var emails = doc.GetElementsByTagName("email");
            var userDisplayNames = doc.GetElementsByTagName("userDisplayName");
            if (authCodes.Count > 0 && emails.Count > 0 && userDisplayNames.Count > 0)
            {
                relayUser.AuthCode = authCodes[0].InnerText;
                relayUser.Email = emails[0].InnerText;
                relayUser.UserDisplayName = userDisplayNames[0].InnerText;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Swaps the identity token for a server auth code. A null user, or a reply without
        /// authCode, gives back a fresh empty RelayUser. AuthCode is assigned after
        /// CreateFromObsaDexUser because that factory leaves it empty.
        /// </summary>
        public RelayUser ConvertObsaDexIdentityUserToRelayUser(ObsaDexIdentityUser obsaDexIdentityUser)
        {
            var relayUser = new RelayUser();
            if (obsaDexIdentityUser != null)
            {
                var parameters = new RelayRestParameters();
                parameters["oAuthToken"] = obsaDexIdentityUser.Token;

                var response = _relayRestClient.DoRestCall("Relay.Auth.GetAuthCodeForOAuthToken", parameters);
                var doc = new XmlDocument();
                doc.LoadXml(response);

                var authCodes = doc.GetElementsByTagName("authCode");
                if (authCodes.Count > 0)
                {
                    relayUser = RelayUser.CreateFromObsaDexUser(obsaDexIdentityUser);
                    relayUser.AuthCode = authCodes[0].InnerText;
                }
            }
            return relayUser;
        }

        /// <summary>
        /// Builds one BindableProfile per profile element and skips elements that have no
        /// attributes. An absent flag means images are unsupported and videos supported, so a
        /// profile with only title and id counts as video-only. Title and id are read without a
        /// null check, so they must exist whenever any attribute does.
        /// </summary>
        public RelayProfiles GetProfilesForUser(string authCode)
        {
            var parameters = new RelayRestParameters();
            parameters["authCode"] = authCode;
            var response = _relayRestClient.DoRestCall("Relay.Profile.GetUserProfilesRecordSettings", parameters);

            var doc = new XmlDocument();
            doc.LoadXml(response);
            var profiles = doc.GetElementsByTagName("profile");
            var relayProfiles = new RelayProfiles();
            foreach (XmlNode profile in profiles)
            {
                var supportsImageUploads = false;
                var supportsVideoUploads = true;
                if (profile.Attributes != null && profile.Attributes.Count > 0)
                {
                    if (profile.Attributes["supportsImageUploads"] != null)
                    {
                        // Boolean.Parse takes only true or false in any casing and throws on other
                        // text.
                        supportsImageUploads = Boolean.Parse(profile.Attributes["supportsImageUploads"].InnerText);
                    }
                    if (profile.Attributes["supportsVideoUploads"] != null)
                    {
                        supportsVideoUploads = Boolean.Parse(profile.Attributes["supportsVideoUploads"].InnerText);
                    }
                    var viewModelProfile = new BindableProfile
                    {
                        Title = profile.Attributes["title"].InnerText,
                        ProfileId = profile.Attributes["id"].InnerText,
                        SupportsImageUploads = supportsImageUploads,
                        SupportsVideoUploads = supportsVideoUploads
                    };
                    relayProfiles.Add(viewModelProfile);
                }
            }
            return relayProfiles;
        }

        //If SSO this login type should be ObsaDexLogin
        public LoginTypes GetLoginType(out string loginUrl)
        {
            // ObsaDexLogin is returned only when useObsaDexLogin reads exactly True, compared
            // case-sensitively, and a ObsaDexLoginUrl element also exists. Every other reply
            // falls back to ClassicRelay with loginUrl empty.
            loginUrl = String.Empty;
            var response = _relayRestClient.DoRestCall("Relay.Info.GetLoginType", new RelayRestParameters());
            var doc = new XmlDocument();
            doc.LoadXml(response);
            var useObsaDexNodes = doc.GetElementsByTagName("useObsaDexLogin");
            if (useObsaDexNodes.Count > 0)
            {
                if (useObsaDexNodes[0].InnerText == "True")
                {
                    var obsaDexUrlNodes = doc.GetElementsByTagName("ObsaDexLoginUrl");
                    if (obsaDexUrlNodes.Count > 0)
                    {
                        loginUrl = obsaDexUrlNodes[0].InnerText;
                        return LoginTypes.ObsaDexLogin;
                    }
                }
            }
            return LoginTypes.ClassicRelay;
        }

        /// <summary>
        /// Only the client's endpoint is refreshed, because no state in this class depends on the
        /// destination.
        /// </summary>
        public void ChangeDestination()
        {
            // Service config will be changed external to this component:
            _relayRestClient.RefreshEndpoint();
        }

    }
}
