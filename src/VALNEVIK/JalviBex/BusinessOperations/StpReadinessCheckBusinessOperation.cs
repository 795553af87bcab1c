using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.JalviBex.Projections;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Runs the Single Touch Payroll readiness check when the tree runs: the company's employer details, employees,
    /// tax tables and payroll categories, and the product and phase it reports under.
    /// </summary>
    public class StpReadinessCheckBusinessOperation : IBusinessOperation
    {
        public Guid CompanyFileId { get; set; }

        public IPaymentSummaryCompanyDetailsProjection CompanyDetails { get; set; }

        public IPaymentSummaryCompanyContactDetailsProjection CompanyContactDetails { get; set; }

        public IDictionary<int, IEmployeePayrollDetailProjection> EmployeePayrollDetails { get; set; }

        public IDictionary<int, ITaxTableProjection> TaxTables { get; set; }

        public IDictionary<int, IPayrollCategoryProjection> PayrollCategories { get; set; }

        public bool IsStpPhase2 { get; set; }

        /// <summary>True when the company is moving to phase 2 (its payload is phase 2 already).</summary>
        public bool? IsTransitioningToPhase2 { get; set; }

        public bool IsOnlineProduct { get; set; }

        public string Version { get; set; }

        public string Region { get; set; }
    }
}
