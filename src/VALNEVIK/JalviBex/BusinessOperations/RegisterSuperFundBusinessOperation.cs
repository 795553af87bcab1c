/*
 * Holds what registering a self-managed super fund with the super clearing service needs: the
 * fund, the service URL, the program version, the token and the company file id. All are set once
 * in the constructor.
 */
using System;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Registers a self-managed super fund with the super clearing service when the tree runs.
    /// </summary>
    public class RegisterSuperFundBusinessOperation : IBusinessOperation
    {
        public RegisterSuperFundBusinessOperation(ISuperannuationFund superFund, string liveSuperApiUrl, Version appVersion,
            string authenticationToken, Guid? cfid)
        {
            SuperFund = superFund;
            LiveSuperApiUrl = liveSuperApiUrl;
            AppVersion = appVersion;
            AuthenticationToken = authenticationToken;
            Cfid = cfid;
        }

        public ISuperannuationFund SuperFund { get; }

        public string LiveSuperApiUrl { get; }

        public Version AppVersion { get; }

        public string AuthenticationToken { get; }

        /// <summary>
        /// Nullable, as in the employee registration, so no company file id is required.
        /// </summary>
        public Guid? Cfid { get; }
    }
}
