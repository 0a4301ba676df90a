/*
 * Stand-in for the Relay server's REST endpoint, part of stubs/CloudServer: multipart form POSTs
 * whose callSignature must match their other fields, dispatched on the method field. Replies are
 * XML under <rsp>; a call that fails answers stat="fail" with an err element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Stubs.CloudServer
{
    public static class RelayEndpoint
    {
        public static int Answer(CloudData data, string contentType, string body, out object reply)
        {
            var fields = ParseForm(contentType, body);
            string signature;
            if (!fields.TryGetValue("callSignature", out signature) || signature != Sign(fields))
            {
                reply = Fail("the call signature does not match");
                return 403;
            }

            var method = fields.TryGetValue("method", out var name) ? name : string.Empty;
            CloudUser user;
            switch (method)
            {
                case "Relay.Auth.Authenticate":
                    user = data.Users.FirstOrDefault(u => u.UserName == Field(fields, "userName") && u.Password == Field(fields, "password"));
                    reply = user == null ? Fail("wrong user name or password")
                        : Ok(new XElement("authCode", user.AuthCode), new XElement("email", user.UserName), new XElement("userDisplayName", user.DisplayName));
                    break;
                case "Relay.Auth.GetAuthCodeForOAuthToken":
                    user = data.Users.FirstOrDefault(u => u.AccessToken == Field(fields, "oAuthToken"));
                    reply = user == null ? Fail("unknown token") : Ok(new XElement("authCode", user.AuthCode));
                    break;
                case "Relay.Profile.GetUserProfilesRecordSettings":
                    user = data.Users.FirstOrDefault(u => u.AuthCode == Field(fields, "authCode"));
                    reply = user == null ? Fail("unknown auth code") : Ok(new XElement("profiles", user.Profiles.Select(p => new XElement("profile",
                        new XAttribute("title", p.Title), new XAttribute("id", p.Id),
                        new XAttribute("supportsImageUploads", p.SupportsImageUploads), new XAttribute("supportsVideoUploads", p.SupportsVideoUploads)))));
                    break;
                case "Relay.Info.GetLoginType":
                    reply = Ok(new XElement("useObsaDexLogin", data.RelayLogin.UseObsaDexLogin ? "True" : "False"), new XElement("ObsaDexLoginUrl", data.RelayLogin.LoginUrl));
                    break;
                default:
                    reply = Fail("unknown method " + method);
                    break;
            }
            return 200;
        }

        private static string Field(Dictionary<string, string> fields, string name)
        {
            return fields.TryGetValue(name, out var value) ? value : null;
        }

        private static string Ok(params object[] content)
        {
            return new XElement("rsp", new XAttribute("stat", "ok"), content).ToString();
        }

        private static string Fail(string message)
        {
            return new XElement("rsp", new XAttribute("stat", "fail"), new XElement("err", new XAttribute("msg", message))).ToString();
        }

        private static Dictionary<string, string> ParseForm(string contentType, string body)
        {
            var fields = new Dictionary<string, string>();
            var boundary = Regex.Match(contentType ?? string.Empty, "boundary=\"?([^\";]+)\"?").Groups[1].Value;
            foreach (var part in body.Split(new[] { "--" + boundary }, StringSplitOptions.None))
            {
                var split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                var name = Regex.Match(part, "name=\"([^\"]*)\"");
                if (split >= 0 && name.Success)
                {
                    var value = part.Substring(split + 4);
                    fields[name.Groups[1].Value] = value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value;
                }
            }
            return fields;
        }

        /// <summary>
        /// SHA-1, in lowercase hex, of the shared prefix followed by each other field's name and
        /// URL-encoded value, in sorted name order.
        /// </summary>
        private static string Sign(Dictionary<string, string> fields)
        {
            var names = fields.Keys.Where(n => n != "callSignature").ToArray();
            Array.Sort(names);
            var text = "CALL_SIGNATURE_SECRET" + string.Concat(names.Select(n => n + WebUtility.UrlEncode(fields[n])));
            using (var sha1 = SHA1.Create())
            {
                return string.Concat(sha1.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }
    }
}
