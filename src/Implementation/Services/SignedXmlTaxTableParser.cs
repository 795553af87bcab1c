/*
 * Verifies the XML signature of tax table data against the verification certificate, then hands
 * the same text to the XML parser. It returns a document whose raw data is the full signed text.
 */
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.Utilities.Cryptography;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class SignedXmlTaxTableParser : IPay2ValnevikParser
    {
        private readonly ICryptographyService _cryptographyService;
        private readonly XmlTaxTableParser _xmlTaxTableParser;

        /// <summary>
        /// Default wiring uses a real cryptography service and an XML parser backed by the
        /// fixed-width parser; the internal constructor lets both be replaced.
        /// </summary>
        public SignedXmlTaxTableParser() : this(new CryptographyService(), new XmlTaxTableParser(new PlainTaxTableParser()))
        {
        }

        internal SignedXmlTaxTableParser(ICryptographyService cryptographyService, XmlTaxTableParser xmlTaxTableParser)
        {
            _cryptographyService = cryptographyService;
            _xmlTaxTableParser = xmlTaxTableParser;
        }

        public TaxTableDocument Parse(string taxTableData)
        {
            var signedXmlDocument = new XmlDocument();
            // Loading throws on malformed XML first, and the signature check runs before any
            // content is parsed.
            signedXmlDocument.LoadXml(taxTableData);
            RejectInvalidSignature(signedXmlDocument);

            var taxTableDocument = _xmlTaxTableParser.Parse(taxTableData);
            return new TaxTableDocument(taxTableDocument.Header, taxTableDocument.TaxTableSetUpObjects, taxTableData);
        }

        private void RejectInvalidSignature(XmlDocument signedXmlDocument)
        {
            var verificationCertificate = new X509Certificate2(LocalisationHelper.GetTaxTableDataVerificationCert());
            if (!_cryptographyService.VerifyXmlDocument(verificationCertificate, signedXmlDocument))
            {
                // A failed verification aborts parsing with UnknownDigitalSignature.
                throw new HuxleyServiceException(ExceptionCodes.UnknownDigitalSignature, "Unknown Digital Signature");
            }
        }
    }
}
