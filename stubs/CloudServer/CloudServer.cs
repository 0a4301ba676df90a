/*
 * Stand-in for the cloud Library API and the Relay server, served over HTTP on 127.0.0.1. A POST
 * to a path ending in rest.ashx goes to RelayEndpoint. Library routes under /api/v1/:
 * GET destinations (filtered by the actions and destination types asked for), GET and DELETE
 * destinations/{id}, GET destinations/{id}/publishes/{id}, POST publishes and GET jobs/{id}. A
 * missing or unknown Bearer token gives 401 and an unknown id 404. Changes stay in memory.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Stubs.CloudServer
{
    public class CloudServer : IDisposable
    {
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore,
        };

        private readonly HttpListener _listener = new HttpListener();
        private readonly object _lock = new object();

        public CloudServer(int port, string dataFile)
        {
            BaseUrl = "http://127.0.0.1:" + port;
            var text = File.ReadAllText(dataFile).Replace("{server}", BaseUrl);
            Data = JsonConvert.DeserializeObject<CloudData>(text, JsonSettings);
            _listener.Prefixes.Add(BaseUrl + "/");
        }

        public string BaseUrl { get; }

        public CloudData Data { get; }

        public void Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var status = 200;
            object body = null;
            try
            {
                lock (_lock)
                {
                    status = Route(context.Request, out body);
                }
            }
            catch (Exception e)
            {
                status = 400;
                body = e.Message;
            }

            var response = context.Response;
            response.StatusCode = status;
            if (body != null)
            {
                var text = body as string ?? JsonConvert.SerializeObject(body, JsonSettings);
                response.ContentType = body is string ? (text.StartsWith("<") ? "text/xml" : "text/plain") : "application/json";
                var bytes = Encoding.UTF8.GetBytes(text);
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            response.Close();
        }

        private int Route(HttpListenerRequest request, out object body)
        {
            body = null;
            var path = request.Url.AbsolutePath.TrimEnd('/');
            if (path.EndsWith("rest.ashx") && request.HttpMethod == "POST")
            {
                return RelayEndpoint.Answer(Data, request.ContentType, new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd(), out body);
            }

            const string api = "/api/v1/";
            if (!path.StartsWith(api))
            {
                return 404;
            }

            var auth = request.Headers["Authorization"] ?? string.Empty;
            var user = Data.Users.FirstOrDefault(u => auth == "Bearer " + u.AccessToken);
            if (user == null)
            {
                body = "The access token is missing or unknown.";
                return 401;
            }

            var parts = path.Substring(api.Length).Split('/').Select(Uri.UnescapeDataString).ToArray();
            var method = request.HttpMethod;
            var query = request.QueryString;
            var owned = Data.Destinations.Where(d => d.Owner == user.UserName).ToList();

            if (parts[0] == "destinations" && parts.Length == 1 && method == "GET")
            {
                var actions = Split(query["actions"]);
                var types = Split(query["destinationTypes"]);
                body = owned.Where(d => actions.All(a => d.ValidActions.Contains(a, StringComparer.OrdinalIgnoreCase))
                                        && (types.Length == 0 || types.Contains(d.DestinationType, StringComparer.OrdinalIgnoreCase)))
                    .Select(d => new { d.DestinationId, d.Name, d.Description, d.AccountName, d.DestinationType, d.ValidActions, d.Attributes })
                    .ToList();
                return 200;
            }

            if (parts[0] == "destinations" && parts.Length >= 2)
            {
                var destination = owned.FirstOrDefault(d => d.DestinationId == parts[1]);
                if (destination == null)
                {
                    return 404;
                }

                if (parts.Length == 2 && method == "DELETE")
                {
                    Data.Destinations.Remove(destination);
                    return 204;
                }

                if (parts.Length == 2 && method == "GET")
                {
                    var folder = query["folder"] ?? string.Empty;
                    var start = int.Parse(query["startIndex"] ?? "0");
                    var take = int.Parse(query["take"] ?? "20");
                    var inFolder = destination.Publishes.Where(p => (p.Folder ?? string.Empty) == folder).ToList();
                    body = new JObject
                    {
                        ["nextPageStartIndex"] = start + take < inFolder.Count ? (JToken)(start + take) : null,
                        ["publishes"] = JArray.FromObject(inFolder.Skip(start).Take(take)
                            .Select(p => new { p.PublishId, p.PublishType, p.ThumbnailUrl, p.Title, p.FileName }), JsonSerializer.Create(JsonSettings)),
                    };
                    return 200;
                }

                if (parts.Length == 4 && parts[2] == "publishes" && method == "GET")
                {
                    body = destination.Publishes.FirstOrDefault(p => p.PublishId == parts[3]);
                    return body == null ? 404 : 200;
                }
            }

            if (parts[0] == "publishes" && parts.Length == 1 && method == "POST")
            {
                var put = JObject.Parse(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd());
                var job = new CloudJob { JobId = Guid.NewGuid().ToString(), Status = "complete", PublishIds = new System.Collections.Generic.List<string>() };
                foreach (var publishRequest in put.GetValue("publishRequests", StringComparison.OrdinalIgnoreCase))
                {
                    var destinationId = (string)((JObject)publishRequest).GetValue("destinationId", StringComparison.OrdinalIgnoreCase);
                    var destination = owned.FirstOrDefault(d => d.DestinationId == destinationId);
                    if (destination == null)
                    {
                        return 404;
                    }

                    var fileId = (string)((JObject)publishRequest).GetValue("obsaDexFileId", StringComparison.OrdinalIgnoreCase);
                    var publish = new CloudPublish
                    {
                        PublishId = Guid.NewGuid().ToString("N"),
                        Title = (string)((JObject)publishRequest).GetValue("title", StringComparison.OrdinalIgnoreCase) ?? fileId,
                        FileName = fileId,
                        PublishType = "file",
                    };
                    publish.Url = BaseUrl + "/media/" + publish.PublishId;
                    destination.Publishes.Add(publish);
                    job.PublishIds.Add(publish.PublishId);
                }

                Data.Jobs.Add(job);
                body = new { job.JobId };
                return 202;
            }

            if (parts[0] == "jobs" && parts.Length == 2 && method == "GET")
            {
                body = Data.Jobs.FirstOrDefault(j => j.JobId == parts[1]);
                return body == null ? 404 : 200;
            }

            return 404;
        }

        private static string[] Split(string list)
        {
            return (list ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
