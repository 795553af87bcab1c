using System;
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessOperations.StpPayload
{
    /// <summary>The Single Touch Payroll phase a payload is reported under.</summary>
    public enum StpPhase
    {
        Phase1,
        Phase2,
    }

    /// <summary>Who sent a payload, from which product and version, in which region and STP phase.</summary>
    public class PayloadMetadata
    {
        public PayloadMetadata(string user, Guid userId, bool isOnlineProduct, string version, string region, StpPhase stpPhase)
        {
            User = user;
            UserId = userId;
            IsOnlineProduct = isOnlineProduct;
            Version = version;
            Region = region;
            StpPhase = stpPhase;
        }

        public string User { get; }

        public Guid UserId { get; }

        public bool IsOnlineProduct { get; }

        public string Version { get; }

        public string Region { get; }

        public StpPhase StpPhase { get; }
    }

    /// <summary>One payroll category's amount in a pay (or a category as such, with no amount), as the ATO is told it.</summary>
    public class PayItem
    {
        public int EntityId { get; set; }

        public string Name { get; set; }

        public string StpCategory { get; set; }

        public string Stp2Category { get; set; }

        public int? BackFillYear { get; set; }

        public decimal Amount { get; set; }

        public decimal YtdAmount { get; set; }

        public bool IsTaxExempt { get; set; }
    }

    /// <summary>One employee's pay in a pay run: who, and the pay items by kind.</summary>
    public class PayEvent
    {
        public Guid PayId { get; set; }

        public EmployeeDetails EmployeeDetails { get; set; }

        public IList<PayItem> Earnings { get; set; }

        public IList<PayItem> Deductions { get; set; }

        public IList<PayItem> Taxes { get; set; }

        public IList<PayItem> SuperDeductions { get; set; }

        public IList<PayItem> SuperExpenses { get; set; }
    }

    /// <summary>The company's payroll categories by kind, as the readiness check is sent them.</summary>
    public class PayrollCategories
    {
        public IList<PayItem> Earnings { get; set; } = new List<PayItem>();

        public IList<PayItem> Deductions { get; set; } = new List<PayItem>();

        public IList<PayItem> Taxes { get; set; } = new List<PayItem>();

        public IList<PayItem> SuperDeductions { get; set; } = new List<PayItem>();

        public IList<PayItem> SuperExpenses { get; set; } = new List<PayItem>();
    }

    public class EmployerDetails
    {
        public Guid GlobalId { get; set; }

        public string BusinessName { get; set; }

        public Address Address { get; set; }

        public string Abn { get; set; }

        public string Wpn { get; set; }

        public string BranchCode { get; set; }
    }

    public class EmployeeDetails
    {
        /// <summary>The card id, written with at least four digits.</summary>
        public string EmployeeId { get; set; }

        public int EntityId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public DateTime? BirthDate { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? FinishDate { get; set; }

        public TfnDeclaration TfnDeclaration { get; set; }

        public string Phone { get; set; }

        public string Email { get; set; }

        public Address Address { get; set; }

        public IncomeStream IncomeStream { get; set; }

        public Termination Termination { get; set; }
    }

    public class Address
    {
        public string StreetLine1 { get; set; }

        public string StreetLine2 { get; set; }

        public string Suburb { get; set; }

        public string State { get; set; }

        public string Postcode { get; set; }

        public string Country { get; set; }
    }

    /// <summary>What the employee's tax file number declaration says.</summary>
    public class TfnDeclaration
    {
        public string Tfn { get; set; }

        public string PaymentBasis { get; set; }

        public string ResidencyStatus { get; set; }

        public decimal? TaxOffSet { get; set; }

        public string TaxTableDescription { get; set; }
    }

    public class IncomeStream
    {
        public string Code { get; set; }

        public string OriginCountry { get; set; }
    }

    public class Termination
    {
        public string EtpReason { get; set; }
    }
}
