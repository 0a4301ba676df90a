/*
 * Sends signed multipart form POSTs to the Relay server endpoint and returns the response body as
 * text. DoRestCall adds the method name and the client identity fields from UploaderConfig to the
 * caller's parameters and signs them all with CalculateCallSignature. It then encodes each
 * parameter as a form-data part and writes the body in chunks. The config is read once at
 * construction. RefreshEndpoint replaces it so that later calls use a changed endpoint.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Relay.Services
{
    public class RelayRestClient : IRelayRestClient
    {
        private IUploaderConfig _uploaderConfig = new UploaderConfig();
        private const string Boundary = "REST_MIME_20120113035713";

        public string DoRestCall(string method, RelayRestParameters relayRestParameters)
        {
            if (string.IsNullOrEmpty(_uploaderConfig.Endpoint))
            {
                throw new SnagitRelayException("No ObsaDex Relay Server is available.");
            }

            // Changes the caller's dictionary: these keys overwrite any existing entries with the
            // same name. The signature is added last so that it covers every other value.
            relayRestParameters["method"] = method;
            relayRestParameters["apiKey"] = _uploaderConfig.ApiKey;
            relayRestParameters["clientVersion"] = _uploaderConfig.ApiVersion;
            relayRestParameters["computerName"] = _uploaderConfig.ComputerName;
            relayRestParameters["callSignature"] = CalculateCallSignature(relayRestParameters);

            var sb = new StringBuilder();
            foreach (string key in relayRestParameters.Keys)
            {
                // Each part is a boundary line, a header naming the key, a blank line and the
                // value. The closing boundary ends with "--".
                sb.Append("--" + Boundary + "\r\n");
                sb.Append("Content-Disposition: form-data; name=\"" + key + "\"\r\n");
                sb.Append("\r\n");
                sb.Append(relayRestParameters[key] + "\r\n");
            }
            sb.Append("--" + Boundary + "--\r\n");

            var szData = sb.ToString();

            // This callback is process-wide. It applies to every HTTPS request in the AppDomain
            // and accepts only certificates with no policy errors.
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;

            ServicePointManager.Expect100Continue = false;
            var request = (HttpWebRequest)WebRequest.Create(_uploaderConfig.Endpoint);
            var requestBytes = new UTF8Encoding().GetBytes(szData);

            request.Method = "POST";
            request.KeepAlive = false;
            // Timeout is in milliseconds, so 10,000,000 ms is about 2 hours 47 minutes.
            request.Timeout = 10000000;
            request.ContentType = $"multipart/form-data; boundary=\"{Boundary}\"";
            request.ContentLength = requestBytes.Length;

            using (var reqStream = request.GetRequestStream())
            {
                // The chunk size is one hundredth of the body, but at least 51200 bytes. A
                // 10,000,000-byte body goes out in 100 writes of 100,000 bytes. A 30,000-byte body
                // goes out in one write.
                var bytesPerUpload = Math.Max(requestBytes.Length / 100, 51200);
                for (var offset = 0; offset < requestBytes.Length; offset += bytesPerUpload)
                {
                    var bytesLeft = Math.Min(bytesPerUpload, requestBytes.Length - offset);
                    reqStream.Write(requestBytes, offset, bytesLeft);
                }
            }

            string responseString;
            using (var responseStream = new StreamReader(
                ((HttpWebResponse)request.GetResponse()).GetResponseStream(),
                new UTF8Encoding()))
            {
                responseString = responseStream.ReadToEnd();
            }
            return responseString;
        }

        public void RefreshEndpoint()
        {
            _uploaderConfig = new UploaderConfig();
        }

        /// <summary>
        /// Sorts the key names with the default culture-aware string comparison and starts from a
        /// constant prefix. For each key except callSignature it appends the name and its
        /// UrlEncode'd value, then hex-encodes the SHA-1 of the UTF-8 bytes. For apiKey=k and
        /// method=m the hashed text is the prefix + "apiKey" + encoded k + "method" + encoded m.
        /// Changing the order, the encoding or the prefix changes the signature.
        /// </summary>
        protected string CalculateCallSignature(RelayRestParameters relayRestParameters)
        {
            var names = new string[relayRestParameters.Count];
            relayRestParameters.Keys.CopyTo(names, 0);
            Array.Sort(names);
            var p = "CALL_SIGNATURE_SECRET";
            foreach (string name in names)
            {
                // Skipping callSignature keeps a value left from an earlier call on the same
                // dictionary out of the new hash.
                if (name != "callSignature")
                {
                    var value = relayRestParameters[name].UrlEncode();
                    p = p + name + value;
                }
            }
            var shA1CryptoServiceProvider = new SHA1CryptoServiceProvider();
            return shA1CryptoServiceProvider.ComputeHash(new UTF8Encoding().GetBytes(p)).ToHexString();
        }
    }
}
