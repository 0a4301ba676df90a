/*
 * Reads the Authenticode signer certificate from a file and turns the CryptographicException
 * raised for a file without one into a null result, which AssembliesCertificatesVerifier handles.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using ObsaDex.ExtensibilityFramework.Composition;

namespace ObsaDex.ExtensibilityFramework.Composition.Security
{
    public class X509CertificateRetriever : IX509CertificateRetriever
    {
        public X509Certificate Retrieve(string file)
        {
            try
            {
                return X509Certificate.CreateFromSignedFile(file);
            }
            catch (CryptographicException)
            {
                // This means there are no certs on the file.
                return null;
            }
        }
    }
}
