/*
 * Carries a request to check content for payment information. It holds the configuration whose
 * rules apply, the items to check, the company, and the source and operation describing the
 * request. All are set in the constructor and read-only afterwards.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.API.Implementation;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Asks whether content holds payment information, under the rules of the configuration.
    /// </summary>
    public class PaymentValidationRequestBusinessOperation : IBusinessOperation
    {
        public PaymentValidationRequestBusinessOperation(IHuxleyConfigurationSettings configuration, List<PaymentValidationItem> validationItems,
            Guid? companyUid, string source, string operation)
        {
            Configuration = configuration;
            ValidationItems = validationItems;
            CompanyUid = companyUid;
            Source = source;
            Operation = operation;
        }

        public IHuxleyConfigurationSettings Configuration { get; }

        /// <summary>
        /// The caller's List is stored by reference, so items added or removed through another
        /// reference show up here.
        /// </summary>
        public List<PaymentValidationItem> ValidationItems { get; }

        /// <summary>
        /// Nullable, so a request can carry no company.
        /// </summary>
        public Guid? CompanyUid { get; }

        /// <summary>The product the request comes from.</summary>
        public string Source { get; }

        public string Operation { get; }
    }
}
