/*
 * Stand-in for the RestSharp.Portable package (not served by any registry here): a REST request
 * with a resource template, a method, parameters and an optional serialized body. Only the members
 * that the cloud API part calls are here.
 */
using System.Collections.Generic;
using System.Net.Http;
using RestSharp.Portable.Serializers;

namespace RestSharp.Portable
{
    public enum ParameterType
    {
        /// <summary>Query string for GET and DELETE, form field otherwise.</summary>
        GetOrPost,
        UrlSegment,
        QueryString,
        HttpHeader
    }

    public class Parameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public ParameterType Type { get; set; }
    }

    public interface IRestRequest
    {
        string Resource { get; set; }
        HttpMethod Method { get; set; }
        ISerializer Serializer { get; set; }
        IList<Parameter> Parameters { get; }
        object Body { get; }

        IRestRequest AddParameter(string name, object value, ParameterType type = ParameterType.GetOrPost);
        IRestRequest AddUrlSegment(string name, object value);
        IRestRequest AddBody(object body);
    }

    public class RestRequest : IRestRequest
    {
        public RestRequest()
        {
            Method = HttpMethod.Get;
            Parameters = new List<Parameter>();
        }

        public RestRequest(string resource, HttpMethod method) : this()
        {
            Resource = resource;
            Method = method;
        }

        public string Resource { get; set; }
        public HttpMethod Method { get; set; }
        public ISerializer Serializer { get; set; }
        public IList<Parameter> Parameters { get; }
        public object Body { get; private set; }

        public IRestRequest AddParameter(string name, object value, ParameterType type = ParameterType.GetOrPost)
        {
            Parameters.Add(new Parameter { Name = name, Value = value, Type = type });
            return this;
        }

        public IRestRequest AddUrlSegment(string name, object value)
        {
            return AddParameter(name, value, ParameterType.UrlSegment);
        }

        public IRestRequest AddBody(object body)
        {
            Body = body;
            return this;
        }
    }
}
