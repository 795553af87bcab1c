/*
 * Declares the requests made to MSuper: superannuation batch payments with their authorisation and
 * status, product and electronic service address lists, employee and fund registration, and
 * availability and agreement checks. Connection details are properties rather than method
 * parameters: BaseUrl and ApplicationVersion are read-only, while AuthenticationToken and CdfId
 * are settable.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.MSuper;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.Projections.PayrollAU;
using System;
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    /// <summary>
    /// Service initiating requests to MSuper. 
    /// </summary>
    public interface IMSuperService
    {
        #region *** Properties ***

        string BaseUrl { get; }
        string AuthenticationToken { get; set; }
        Guid? CdfId { get; set; }
        Version ApplicationVersion { get; }
        #endregion

        #region *** Public Function***

        IMSuperPaymentResult CreateBatchPayment(IMSuperPayment payment);
        /// <summary>
        /// Takes a string batch payment id, the same type that CreateBatchPayment returns in
        /// IMSuperPaymentResult.BatchPaymentId.
        /// </summary>
        IMSuperCreateAuthorisationResult CreateAuthorisation(string batchPaymentId);
        IMSuperVerifyAuthorisationResult VerifyAuthorisation(string batchPaymentId, string authorisationId, string authorisationCode);
        ISuperannuationProductListResult GetSuperannuationProductList();
        IMSuperElectronicServiceAddressResult GetElectronicServiceAddresses();
        ILiveServiceRegisterStatus GetRegistrationStatus();
        /// <summary>
        /// Takes integer batch ids, unlike the string id used by the authorisation methods.
        /// </summary>
        IMSuperBatchPaymentGetStatusResult GetBatchStatus(IList<int> batchPaymentIds);
        ISuperServiceAvailabilityStatus GetSuperServiceAvailabilityStatus();
        IMSuperEmployeeRegistrationResult RegisterNewEmployees(IList<IPaySuperEmployeeRegistrationProjection> employeeList);
        void UpdateEmployeeDetails(IList<IPaySuperEmployeeRegistrationProjection> employeeList);
        void UpdateReversalCompleted(string batchPaymentId);
        string GetBatchValidationError(string batchPaymentId);
        IMSuperFundRegistrationResult RegisterSuperFund(ISuperannuationFund superFund);
        bool GetIsAgreementApproved();

        #endregion
    }
}
