/*
 * Describes one upload server and has a copy constructor used when lists add entries. Url is
 * stored trimmed and lowercased, and NormalizedUrl also drops the /relay/rest.ashx suffix. Entries
 * differing only in case, surrounding spaces or that suffix therefore compare equal.
 */
namespace Relay.Models
{
    public class RelayDestination
    {
        private string _description;
        private string _url;

        public RelayDestination()
        {
            Description = string.Empty;
            Url = string.Empty;
            TeamId = string.Empty;
            IgnoreSsl = false;
            FromDestinationApi = false;
        }

        public RelayDestination(RelayDestination d)
        {
            Description = d.Description;
            Url = d.Url;
            TeamId = d.TeamId;
            IgnoreSsl = d.IgnoreSsl;
            FromDestinationApi = d.FromDestinationApi;
        }

        public string Description
        {
            get
            {
                // A blank or whitespace description falls back to NormalizedUrl, so the getter
                // never returns an empty label.
                if (!string.IsNullOrWhiteSpace(_description))
                {
                    return _description;
                }
                return NormalizedUrl;
            }
            set { _description = value; }
        }

        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                // Assigning null throws, because Trim is called on the value.
                _url = value.Trim().ToLowerInvariant();
            }
        }

        public string NormalizedUrl
        {
            get { return NormalizeUrl(_url); }
        }

        public string TeamId { get; set; }
        public bool IgnoreSsl { get; set; }
        public bool FromDestinationApi { get; set; }

        public static string NormalizeUrl(string url)
        {
            return url.Trim().ToLowerInvariant().Replace("/relay/rest.ashx", "");
        }
    }
}
