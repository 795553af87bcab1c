// Stand-in for the platform's localisation settings (VALNEVIK.Huxley.BusinessLayer.Framework.Utilities).
namespace VALNEVIK.Huxley.BusinessLayer.Framework.Utilities
{
    public static class LocalisationHelper
    {
        /// <summary>
        /// The file of the certificate whose signature on tax-table data is trusted (DER or PEM);
        /// the host points it at the certificate for its locale.
        /// </summary>
        public static string TaxTableDataVerificationCertPath { get; set; }

        public static string GetTaxTableDataVerificationCert() => TaxTableDataVerificationCertPath;
    }
}
