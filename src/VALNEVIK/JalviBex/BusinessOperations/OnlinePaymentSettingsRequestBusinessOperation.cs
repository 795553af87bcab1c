using System;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Asks the merchant-config service for a company file's online-payment settings.
    /// </summary>
    public class OnlinePaymentSettingsRequestBusinessOperation : IBusinessOperation
    {
        public OnlinePaymentSettingsRequestBusinessOperation(Guid? dataFileGuid, string serialNumber)
        {
            DataFileGuid = dataFileGuid;
            SerialNumber = serialNumber;
        }

        public Guid? DataFileGuid { get; }

        public string SerialNumber { get; }
    }
}
