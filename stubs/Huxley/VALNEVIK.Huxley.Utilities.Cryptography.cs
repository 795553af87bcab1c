// Stand-in for the platform's cryptography service (VALNEVIK.Huxley.Utilities.Cryptography): XML
// signatures checked with System.Security.Cryptography.Xml.
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace VALNEVIK.Huxley.Utilities.Cryptography
{
    public interface ICryptographyService
    {
        bool VerifyXmlDocument(X509Certificate2 certificate, XmlDocument document);
    }

    public class CryptographyService : ICryptographyService
    {
        /// <summary>
        /// True when the document carries an XML signature over the whole document (reference URI
        /// "") made with the certificate's key.
        /// </summary>
        public bool VerifyXmlDocument(X509Certificate2 certificate, XmlDocument document)
        {
            var signature = document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl).OfType<XmlElement>().FirstOrDefault();
            if (signature == null)
            {
                return false;
            }

            var signedXml = new SignedXml(document);
            signedXml.LoadXml(signature);
            return signedXml.SignedInfo.References.Cast<Reference>().All(a => a.Uri == string.Empty)
                && signedXml.CheckSignature(certificate, true);
        }
    }
}
