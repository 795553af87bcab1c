// Stand-in for the platform's payroll entity interfaces (VALNEVIK.Huxley.API.Entities.PayrollAU).
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    public interface IEmployeePaymentTemplate : IAggregateRoot
    {
        int EmployeeId { get; set; }
        int? CategoryId { get; set; }
        PaymentMethodEmployee PaymentMethod { get; set; }
        IList<IEmployeePaymentTemplateLineBase> Lines { get; set; }
        IList<IEmployeePaymentTemplateAllocation> EmployeePaymentTemplateAllocations { get; set; }
    }

    public interface IEmployeePaymentTemplateAllocation : IBusinessObject
    {
        AllocationType AllocationType { get; set; }
        decimal AllocationAmount { get; set; }
    }

    public interface IEmployeePaymentTemplateLineBase : IBusinessObject
    {
    }

    public interface IEmployeePaymentTemplateFinancialLineJobAllocation : IBusinessObject
    {
    }

    public interface IEmployeePaymentTemplateFinancialLine : IEmployeePaymentTemplateLineBase
    {
        decimal? Amount { get; set; }
        IList<IEmployeePaymentTemplateFinancialLineJobAllocation> JobAllocationList { get; set; }
    }

    public interface IEmployeePaymentTemplateHourlyLine : IEmployeePaymentTemplateLineBase
    {
        DateTime? StartDate { get; set; }
        DateTime? EndDate { get; set; }
    }

    public interface IEmployeePaymentTemplateFinancialAndHourlyLine : IEmployeePaymentTemplateFinancialLine
    {
        DateTime? StartDate { get; set; }
        DateTime? EndDate { get; set; }
    }

    /// <summary>A payment of employees' super liabilities out of a cash account.</summary>
    public interface IPaySuperannuationEvent : IBaseTransferEvent
    {
        int? AccountId { get; set; }
        string EventId { get; set; }
        DateTime DatedFrom { get; set; }
        DateTime DatedTo { get; set; }
        string Memo { get; set; }
        IList<IPaySuperannuationEventLine> Lines { get; set; }
    }

    /// <summary>One paid super liability: a line of an employee's pay.</summary>
    public interface IPaySuperannuationEventLine : IBusinessObject
    {
        int? AccountId { get; set; }
        int EmployeePaymentEventId { get; set; }
        int EmployeePaymentEventLineId { get; set; }
        int SuperannuationFundId { get; set; }
        bool IsReversal { get; set; }
        IAmount Amount { get; set; }
    }

    /// <summary>
    /// The fund types, as the number <see cref="ISuperannuationFund.FundType"/> holds.
    /// </summary>
    public static class SuperannuationFundType
    {
        /// <summary>A self-managed fund: it has its own ABN, electronic service address and bank account.</summary>
        public const int Fund = 1;
    }

    public interface ISuperannuationFund : IAggregateRoot
    {
        string Description { get; set; }
        string EmployerMembershipNumber { get; set; }
        string ContactPhoneNumber { get; set; }
        string Website { get; set; }
        int FundType { get; set; }
        bool IsPaySuperFund { get; set; }
        string SuperProductAbn { get; set; }
        string ElectronicServiceAddress { get; set; }
        string BankNumber { get; set; }
        string AccountNumber { get; set; }
    }

    public enum PayrollCategoryType
    {
        Wage,
        P_SuperannuationMandatoryEmployerContribution,
        P_SuperannuationVoluntaryEmployerContribution,
        P_SuperannuationVoluntaryEmployeeContribution,
    }
}

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    public interface IEmployeePaymentEvent : IAggregateRoot
    {
        int? AccountId { get; set; }
        string EventId { get; set; }
        IList<IEmployeePaymentEventLineBase> Lines { get; set; }
    }

    public interface IEmployeePaymentEventLineBase
    {
    }

    public interface IEmployeePaymentEventFinancialLine : IEmployeePaymentEventLineBase
    {
        decimal? Amount { get; set; }
    }

    public interface IEmployeePaymentEventHourlyLine : IEmployeePaymentEventLineBase
    {
        decimal Hours { get; set; }
    }

    public interface IEmployeePaymentEventHourlyWagesLine : IEmployeePaymentEventHourlyLine
    {
        int? EntitlementPayrollCategoryId { get; set; }
    }

    public interface IEmployeePaymentEventEntitlementLine : IEmployeePaymentEventLineBase
    {
        int EntitlementPayrollCategoryId { get; set; }
        decimal Hours { get; set; }
    }
}
