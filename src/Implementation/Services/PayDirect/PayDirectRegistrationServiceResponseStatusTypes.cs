/*
 * Status strings the registration service returns for each item. PayDirectRegistrationStatusMapper
 * compares items against NeverApplied only; the other values are not tested there.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.PayDirect
{
    public class PayDirectRegistrationServiceResponseStatusTypes
    {
        public const string NeverApplied = "NeverApplied";
        public const string ApplicationPending = "ApplicationPending";
        public const string ApplicationCancelled = "ApplicationCancelled";        
        public const string ServiceActive = "ServiceActive";
        public const string ServicePending = "ServicePending";
        public const string ServiceCancelled = "ServiceCancelled";
    }
}
