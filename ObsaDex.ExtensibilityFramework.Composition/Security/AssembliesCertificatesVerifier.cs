/*
 * Compares the signing certificate of a file with one read from a reference file at construction,
 * using an injected retriever so the lookup can be replaced.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using ObsaDex.ExtensibilityFramework.Composition;

namespace ObsaDex.ExtensibilityFramework.Composition.Security
{
    public class AssembliesCertificatesVerifier
    {
        #region Public Members

        public AssembliesCertificatesVerifier(IX509CertificateRetriever certificateRetriever, string referenceFile)
        {
            if (certificateRetriever == null)
            {
                throw new ArgumentNullException(nameof(certificateRetriever));
            }

            if (string.IsNullOrWhiteSpace(referenceFile))
            {
                throw new ArgumentNullException(nameof(referenceFile));
            }

            _certificateRetriever = certificateRetriever;
            // Read once and kept for every later check; it is null when the retriever finds no
            // certificate on the reference file.
            _referenceCertificate = _certificateRetriever.Retrieve(referenceFile);
        }

        public bool VerifyCertificates(string fileToVerify)
        {
            // An empty path throws, while a whitespace path goes on to the retriever.
            if (string.IsNullOrEmpty(fileToVerify))
            {
                throw new ArgumentNullException(nameof(fileToVerify));
            }

            var currentCertificate = _certificateRetriever.Retrieve(fileToVerify);
            try
            {
                if (currentCertificate == null)
                {
                    // When neither file yields a certificate, the file passes.
                    return _referenceCertificate == null;
                }

                // X509Certificate.Equals compares issuer and serial number, and it returns false
                // against a null reference.
                return currentCertificate.Equals(_referenceCertificate);
            }
            finally
            {
                currentCertificate?.Dispose();
            }
        }

        #endregion Public Members

        #region Private

        private readonly IX509CertificateRetriever _certificateRetriever;
        private readonly X509Certificate _referenceCertificate;

        #endregion Private
    }
}
