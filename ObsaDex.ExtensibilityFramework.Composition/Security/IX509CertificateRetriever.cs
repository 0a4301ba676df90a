/*
 * Reads the signing certificate of a file for AssembliesCertificatesVerifier, which accepts a null
 * result.
 */
using System.Security.Cryptography.X509Certificates;

namespace ObsaDex.ExtensibilityFramework.Composition.Security
{
    public interface IX509CertificateRetriever
    {
        X509Certificate Retrieve(string file);
    }
}
