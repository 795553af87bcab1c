using System;
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.DataModel;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.Utilities.Http;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    /// <summary>
    /// Client for the STP endpoints. Each call takes its URL, token and cfid explicitly.
    /// </summary>
    public interface ISingleTouchPayrollService
    {
        /// <summary>
        /// Sends the pay event described by the operation.
        /// </summary>
        void SendPayEvent(SendPayEventBusinessOperation businessOperation);

        /// <summary>
        /// Fetches the STP status of the given pay run.
        /// </summary>
        StpPayRunStatus GetStpPayRunStatus(string stpPayEventStatusUrl, string authToken, int timeoutSeconds, Guid? cfid, Guid? payRunId);

        /// <summary>
        /// Reports whether the previous BMS id is ready.
        /// </summary>
        bool GetIsStpPreviousBmsIdReady(string stpBusinessDetailsUrl, string authToken, int timeoutSeconds, Guid? cfid);

        /// <summary>
        /// Get STP Latest PayRun has errors
        /// </summary>
        /// <returns><see cref="Tuple{bool, Guid}"/> isLatestPayRunHasErrors, and latestPayRun (only result for STP errors)</returns>
        Tuple<bool, Guid?> GetIsLatestPayRunHasErrors(string stpLatestPayEventUrl, string authToken, int timeoutSeconds, Guid? cfid);

        /// <summary>
        /// Get STP details for the PayRun with a specific payRunId
        /// </summary>
        StpPayRunDetailsResponse GetStpPayRunDetails(string stpBaseUrl, string authToken, int timeoutSeconds, System.Nullable<System.Guid> cfid, System.Nullable<System.Guid> payRunId);

        /// <summary>
        /// Validates the pay run payload before it is submitted.
        /// </summary>
        StpPayrunDataValidationResponse ExecuteDataValidation(HttpRequestSetting requestSetting, PayRunPayload payload, string token, Guid? cfid);

        /// <summary>
        /// Reports whether an ATO error alert should be shown for the pay run.
        /// </summary>
        bool GetShouldShowATOErrorAlert(string url, string authToken, Guid? cfid, Guid? payRunId);

        /// <summary>
        /// Submits the declaration for the pay run. userRole is optional and defaults to null.
        /// </summary>
        IEnumerable<IValidationResult> SubmitDeclaration(string stpDeclarationUrl, string authToken, int timeoutSeconds, Guid? cfid, Guid? payRunId, string authorizedSenderName, string userRole = null);

        /// <summary>
        /// Operation is use to GET the Business Details from the STP
        /// </summary>
        StpBusinessDetails GetBusinessDetails(string stpBusinessDetailsUrl, string authToken, int timeoutSeconds, Guid? cfid);

        /// <summary>
        /// Checks whether the current user is allowed to declare.
        /// </summary>
        bool ValidateUserIsAuthorizedDeclarer(string stpUserAuthorizationUrl, string authToken, int timeoutSeconds, Guid? cfid);
    }
}
