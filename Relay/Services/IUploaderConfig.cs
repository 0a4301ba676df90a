/*
 * Checks whether a suitable uploader is installed and configured, and exposes its team, endpoint,
 * SSL, version, API and computer-name settings.
 */
namespace Relay.Services
{
    public interface IUploaderConfig
    {
        bool IsProperUploaderInstalled();

        bool IsUploaderConfigured();

        string TeamId { get; }

        string Endpoint { get; }

        bool IgnoreSsl { get; }

        string UploaderVersion { get; }

        string ApiKey { get; }

        string ApiVersion { get; }

        string ComputerName { get; }

        void LoadDataFromUploaderConfig();
    }
}
