/*
 * Holds what registering one employee with the super clearing service needs: the service URL, the
 * program's version, an authentication token, the company file id and the employee's projection.
 * Each is fixed at construction.
 */
using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Registers an employee with the super clearing service when the tree runs.
    /// </summary>
    public class RegisterEmployeeWithLiveSuperBusinessOperation : IBusinessOperation
    {
        public RegisterEmployeeWithLiveSuperBusinessOperation(string liveSuperApiUrl, Version appVersion, string authenticationToken, Guid? cfid,
            IPaySuperEmployeeRegistrationProjection employee)
        {
            LiveSuperApiUrl = liveSuperApiUrl;
            AppVersion = appVersion;
            AuthenticationToken = authenticationToken;
            Cfid = cfid;
            Employee = employee;
        }

        public string LiveSuperApiUrl { get; }

        public Version AppVersion { get; }

        public string AuthenticationToken { get; }

        /// <summary>
        /// Nullable, so a registration can be built without a company file id.
        /// </summary>
        public Guid? Cfid { get; }

        public IPaySuperEmployeeRegistrationProjection Employee { get; }
    }
}
