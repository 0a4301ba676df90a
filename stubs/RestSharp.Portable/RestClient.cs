/*
 * Stand-in for the RestSharp.Portable package (not served by any registry here): executes a
 * request against a base URL with System.Net.Http.HttpClient. Any status is returned, never
 * thrown; a body that does not deserialize to T leaves Data at its default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace RestSharp.Portable
{
    public interface IRestResponse
    {
        HttpStatusCode StatusCode { get; }
        IEnumerable<KeyValuePair<string, IEnumerable<string>>> Headers { get; }
        byte[] RawBytes { get; }
    }

    public interface IRestResponse<T> : IRestResponse
    {
        T Data { get; }
    }

    public interface IRestClient
    {
        Uri BaseUrl { get; }

        Task<IRestResponse> ExecuteAsync(IRestRequest request);

        Task<IRestResponse<T>> ExecuteAsync<T>(IRestRequest request);
    }

    public class RestResponse<T> : IRestResponse<T>
    {
        public HttpStatusCode StatusCode { get; set; }
        public IEnumerable<KeyValuePair<string, IEnumerable<string>>> Headers { get; set; }
        public byte[] RawBytes { get; set; }
        public T Data { get; set; }
    }

    public class RestClient : IRestClient
    {
        private static readonly HttpClient _httpClient = new HttpClient();

        public RestClient(string baseUrl)
        {
            BaseUrl = new Uri(baseUrl);
        }

        public Uri BaseUrl { get; }

        public async Task<IRestResponse> ExecuteAsync(IRestRequest request)
        {
            return await ExecuteAsync<object>(request).ConfigureAwait(false);
        }

        /// <summary>
        /// A 401, 404 or other failed status comes back here as a response and is never thrown.
        /// RestSharp.Portable's client instead throws by default on a status that is not a success,
        /// unless IgnoreResponseStatusCode is set; this stub has no such property.
        /// </summary>
        public async Task<IRestResponse<T>> ExecuteAsync<T>(IRestRequest request)
        {
            using (var message = CreateMessage(request))
            using (var reply = await _httpClient.SendAsync(message).ConfigureAwait(false))
            {
                var response = new RestResponse<T>
                {
                    StatusCode = reply.StatusCode,
                    Headers = reply.Headers.Concat(reply.Content.Headers).ToList(),
                    RawBytes = await reply.Content.ReadAsByteArrayAsync().ConfigureAwait(false),
                };
                try
                {
                    response.Data = JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(response.RawBytes));
                }
                catch (JsonException)
                {
                }
                return response;
            }
        }

        private HttpRequestMessage CreateMessage(IRestRequest request)
        {
            var resource = request.Resource ?? string.Empty;
            foreach (var segment in request.Parameters.Where(p => p.Type == ParameterType.UrlSegment))
            {
                resource = resource.Replace("{" + segment.Name + "}", Uri.EscapeDataString(Convert.ToString(segment.Value)));
            }

            var inQuery = request.Method == HttpMethod.Get || request.Method == HttpMethod.Delete;
            var query = request.Parameters.Where(p => p.Type == ParameterType.QueryString || (inQuery && p.Type == ParameterType.GetOrPost))
                .Select(p => Uri.EscapeDataString(p.Name) + "=" + Uri.EscapeDataString(Convert.ToString(p.Value))).ToList();
            var url = BaseUrl.AbsoluteUri.TrimEnd('/') + "/" + resource.TrimStart('/') + (query.Count > 0 ? "?" + string.Join("&", query) : string.Empty);

            var message = new HttpRequestMessage(request.Method, url);
            foreach (var header in request.Parameters.Where(p => p.Type == ParameterType.HttpHeader))
            {
                message.Headers.TryAddWithoutValidation(header.Name, Convert.ToString(header.Value));
            }

            var form = request.Parameters.Where(p => !inQuery && p.Type == ParameterType.GetOrPost).ToList();
            if (request.Body != null)
            {
                var serializer = request.Serializer ?? new Serializers.JsonSerializer();
                message.Content = new ByteArrayContent(serializer.Serialize(request.Body));
                message.Content.Headers.TryAddWithoutValidation("Content-Type", serializer.ContentType);
            }
            else if (form.Count > 0)
            {
                message.Content = new FormUrlEncodedContent(form.Select(p => new KeyValuePair<string, string>(p.Name, Convert.ToString(p.Value))));
            }
            return message;
        }
    }
}
