using System;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Asks the merchant-config service for a company file's invoice product controls.
    /// </summary>
    public class InvoiceControlsRequestBusinessOperation : IBusinessOperation
    {
        public InvoiceControlsRequestBusinessOperation(Guid? dataFileGuid, bool isNewToPayment, bool isNewToInvoice)
        {
            DataFileGuid = dataFileGuid;
            IsNewToPayment = isNewToPayment;
            IsNewToInvoice = isNewToInvoice;
        }

        public Guid? DataFileGuid { get; }

        public bool IsNewToPayment { get; }

        public bool IsNewToInvoice { get; }
    }
}
