/*
 * Combines three status responses into one dynamic online payment settings result. The
 * registration status is derived from the application and product responses together. The
 * surcharge and T2p statuses each come from a single nullable field. The merchant defaults are
 * copied across, with OipMerchantDefault becoming true when absent.
 */
using VALNEVIK.Huxley.API.ApplicationServices.OnlinePayments;
using VALNEVIK.Huxley.API.Enums.OnlinePayments;
using VALNEVIK.JalviBex.Dynamic;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.OnlinePayments
{
    public class OnlinePaymentSettingsMapper : IOnlinePaymentSettingsMapper
    {
        /// <summary>
        /// The application and product responses must not be null because they are read without
        /// checks; a null T2p response is accepted and maps to NA.
        /// </summary>
        public IOnlinePaymentSettingsResult Map(ApplicationStatusResponse applicationStatusResponse, ProductStatusResponse productStatusResponse, T2pApplicationStatusResponse t2pApplicationStatusResponse)
        {
            var onlinePaymentsRegistrationStatus = GetStatusFromResponse(applicationStatusResponse, productStatusResponse);
            var onlinePaymentSettingsResult = JalviBexDynamicType<IOnlinePaymentSettingsResult>.NewInstance();
            
            onlinePaymentSettingsResult.OnlinePaymentsRegistrationStatus = onlinePaymentsRegistrationStatus;
            onlinePaymentSettingsResult.OipBpayMerchantDefault = productStatusResponse.OipBpayMerchantDefault;
            // A missing OipMerchantDefault becomes true, while OipBpayMerchantDefault is passed
            // through as the nullable value it is.
            onlinePaymentSettingsResult.OipMerchantDefault = productStatusResponse.OipMerchantDefault ?? true;
            onlinePaymentSettingsResult.SurchargeDefault = GetSurchargeStatus(productStatusResponse.SurchargeDefault);
            onlinePaymentSettingsResult.T2pApplicationStatus = GetT2pApplicationStatus(t2pApplicationStatusResponse);

            return onlinePaymentSettingsResult;
        }

        private static OnlinePaymentsRegistrationStatus GetStatusFromResponse(ApplicationStatusResponse applicationStatusResponse, ProductStatusResponse productStatusResponse)
        {
            var applicationStatus = applicationStatusResponse.ApplicationStatus;
            // A missing product status is treated as NotAvailable, which can never lead to
            // ProductActive.
            var productStatus = productStatusResponse.ProductStatus ?? ProductStatusType.NotAvailable;
            var merchantToggle = productStatusResponse.MerchantToggle;
            var hasOipEligibility = productStatusResponse.HasOipEligibility;
            
            // Draft and NeverApplied are checked before eligibility, so such an application
            // reports NotApplied even without eligibility.
            if (applicationStatus == ApplicationStatusType.Draft || applicationStatus == ApplicationStatusType.NeverApplied)
            {
                return OnlinePaymentsRegistrationStatus.NotApplied;
            }

            // Null eligibility counts as not eligible, so every remaining application status then
            // gives Declined.
            if (hasOipEligibility != true)
            {
                return OnlinePaymentsRegistrationStatus.Declined;
            }
            
            // Verified with an Active product and MerchantToggle false gives ProductInactive.
            // Verified with Active and the toggle true or null gives ProductActive. Verified with
            // any other product status, or any status not listed here, falls through to Declined.
            switch (applicationStatus)
            {
                case ApplicationStatusType.InReview:
                    return OnlinePaymentsRegistrationStatus.InReview;
                case ApplicationStatusType.Verified:
                    if (productStatus == ProductStatusType.Active)
                    {
                        return merchantToggle == false ? OnlinePaymentsRegistrationStatus.ProductInactive : OnlinePaymentsRegistrationStatus.ProductActive;
                    }
                    break;
            }

            return OnlinePaymentsRegistrationStatus.Declined;
        }
        
        private static CustomerPaymentSurchargingRegistrationStatus GetSurchargeStatus(bool? surchargeDefault)
        {
            // A null value gives NotApplied, true gives ApplySurcharge, and false gives
            // NeverApply.
            if (!surchargeDefault.HasValue)
            {
                return CustomerPaymentSurchargingRegistrationStatus.NotApplied;
            }
            
            return surchargeDefault.Value
                ? CustomerPaymentSurchargingRegistrationStatus.ApplySurcharge
                : CustomerPaymentSurchargingRegistrationStatus.NeverApply;
        }

        private static T2pApplicationStatusType GetT2pApplicationStatus(T2pApplicationStatusResponse response)
        {
            // Covers both a null response and a null status; any value other than the three mapped
            // ones also yields NA.
            if (response?.ApplicationStatus == null)
            {
                return T2pApplicationStatusType.NA;
            }
            switch (response.ApplicationStatus.Value)
            {
                case T2pApplicationStatus.Verified:
                    return T2pApplicationStatusType.Verified;
                case T2pApplicationStatus.InReview:
                    return T2pApplicationStatusType.InReview;
                case T2pApplicationStatus.Declined:
                    return T2pApplicationStatusType.Declined;
                default:
                    return T2pApplicationStatusType.NA;
            }
        }
    }
}
