/*
 * Stand-in data for stubs/CloudServer: the users (with their Relay sign-in and upload profiles),
 * their destinations and publishes, the jobs that publishing makes and the Relay server's login
 * type. Loaded from cloud-data.json; "{server}" in an attribute becomes the
 * server's own base URL.
 */
using System.Collections.Generic;

namespace Stubs.CloudServer
{
    public class CloudUser
    {
        public string AccessToken { get; set; }
        public string UserName { get; set; }
        public string DisplayName { get; set; }
        public string Password { get; set; }
        public string AuthCode { get; set; }
        public List<RelayProfile> Profiles { get; set; } = new List<RelayProfile>();
    }

    public class RelayProfile
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public bool SupportsImageUploads { get; set; }
        public bool SupportsVideoUploads { get; set; }
    }

    public class RelayLogin
    {
        public bool UseObsaDexLogin { get; set; }
        public string LoginUrl { get; set; }
    }

    public class CloudPublish
    {
        public string PublishId { get; set; }
        public string Title { get; set; }
        public string FileName { get; set; }
        public string PublishType { get; set; }
        public string Folder { get; set; }
        public string ThumbnailUrl { get; set; }
        public string Url { get; set; }
    }

    public class CloudDestination
    {
        public string Owner { get; set; }
        public string DestinationId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string AccountName { get; set; }
        public string DestinationType { get; set; }
        public List<string> ValidActions { get; set; } = new List<string>();
        public Dictionary<string, string> Attributes { get; set; } = new Dictionary<string, string>();
        public List<CloudPublish> Publishes { get; set; } = new List<CloudPublish>();
    }

    public class CloudJob
    {
        public string JobId { get; set; }
        public string Status { get; set; }
        public List<string> PublishIds { get; set; }
    }

    public class CloudData
    {
        public List<CloudUser> Users { get; set; } = new List<CloudUser>();
        public List<CloudDestination> Destinations { get; set; } = new List<CloudDestination>();
        public List<CloudJob> Jobs { get; set; } = new List<CloudJob>();
        public RelayLogin RelayLogin { get; set; } = new RelayLogin();
    }
}
