/*
 * Carries a request to queue invoice e-mails for one company file: the company name, the file's
 * id, the details of each e-mail and a set of string properties. Values are set once in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.ApplicationServices.Container;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Asks to queue invoice e-mails of a company file.
    /// </summary>
    public class EmailRequestBusinessOperation : IBusinessOperation
    {
        public EmailRequestBusinessOperation(string companyName, Guid companyFileDataFileGuid, IList<IEmailDetails> emailInvoiceDetails, Dictionary<string, string> emailProperties)
        {
            CompanyName = companyName;
            CompanyFileDataFileGuid = companyFileDataFileGuid;
            EmailInvoiceDetails = emailInvoiceDetails;
            EmailProperties = emailProperties;
        }

        public string CompanyName { get; }

        public Guid CompanyFileDataFileGuid { get; }

        /// <summary>
        /// The list and the dictionary are stored by reference, so changes the caller makes to them
        /// afterwards show through these properties.
        /// </summary>
        public IList<IEmailDetails> EmailInvoiceDetails { get; }

        public Dictionary<string, string> EmailProperties { get; }
    }
}
