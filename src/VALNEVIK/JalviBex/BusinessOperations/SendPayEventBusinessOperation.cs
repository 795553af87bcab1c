using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.JalviBex.Projections;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Sends a recorded pay run to the Single Touch Payroll gateway when the tree runs: the pays and the company's
    /// payroll data the payload is built from, who sends it, and where and with which token.
    /// </summary>
    public class SendPayEventBusinessOperation : IBusinessOperation
    {
        public IList<IEmployeePayEvent> PayEvents { get; set; }

        public IDictionary<int, IEmployeePayrollDetailProjection> EmployeePayrollDetails { get; set; }

        public IDictionary<int, IPayrollCategoryProjection> PayrollCategories { get; set; }

        public IList<IEmployeePayrollCategoryRegistersProjection> EmployeePayrollCategoryRegisters { get; set; }

        public IDictionary<int, ITaxTableProjection> TaxTables { get; set; }

        public Guid CompanyFileId { get; set; }

        public IPaymentSummaryCompanyDetailsProjection CompanyDetails { get; set; }

        public IPaymentSummaryCompanyContactDetailsProjection CompanyContactDetails { get; set; }

        public string Username { get; set; }

        public Guid UserId { get; set; }

        public bool IsOnlineProduct { get; set; }

        public string Version { get; set; }

        public string Region { get; set; }

        public bool IsStpPhase2 { get; set; }

        /// <summary>By employee (card) id: whether this pay's qualifying earnings are not reported.</summary>
        public IDictionary<int, bool> SuppressQualifyingEarningsByEmployeeId { get; set; }

        /// <summary>By employee (card) id: the qualifying earnings so far this year that count.</summary>
        public IDictionary<int, decimal> EligibleQualifyingEarningsYtdByEmployeeId { get; set; }

        public bool IsSuperContributionsCapEnabled { get; set; }

        public string PayEventUrl { get; set; }

        public string AuthToken { get; set; }

        public int TimeoutSeconds { get; set; }
    }
}
