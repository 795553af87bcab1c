// Stand-in for the platform's payroll service enums and entities (VALNEVIK.Huxley.Services.API.PayrollAU.Entities).
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    public interface ISAPISuperannuationFund : ISuperannuationFund
    {
    }

    /// <summary>
    /// A pay-run payment to one employee, paid from <c>AccountId</c> to the employee card
    /// <c>CardId</c> (whose names it carries), with the timesheet hours it pays.
    /// </summary>
    public interface ISAPIEmployeePaymentEvent : IEmployeePaymentEvent, ISAPIBaseTransferEvent, IFinanciallyChangeableEvent
    {
        new int? CardId { get; set; }
        string CardLastName { get; set; }
        string CardFirstName { get; set; }
        string CardCompanyName { get; set; }
        string Address { get; set; }
        PaymentMethodEmployee PaymentMethod { get; set; }
        decimal NumberOfPayPeriods { get; set; }
        new Guid UID { get; set; }
        IList<IPayRunTimeAllocationData> TimeAllocationData { get; set; }
    }

    public interface ISAPIEmployeePaymentEventLine : IEmployeePaymentEventLine
    {
    }

    public interface ISAPIEmployeePaymentEventHourlyWagesLine : IEmployeePaymentEventHourlyWagesLine
    {
    }

    public interface ISAPIEmployeePaymentEventDeductionLine : IEmployeePaymentEventDeductionLine
    {
    }

    public interface ISAPIEmployeePaymentEventExpenseLine : IEmployeePaymentEventExpenseLine
    {
    }

    public interface ISAPIEmployeePaymentEventTaxLine : IEmployeePaymentEventTaxLine
    {
    }

    public interface ISAPIEmployeePaymentEventSuperannuationDeductionBeforeTaxLine : IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine
    {
    }

    public interface ISAPIEmployeePaymentEventSuperannuationDeductionAfterTaxLine : IEmployeePaymentEventSuperannuationDeductionAfterTaxLine
    {
    }

    public interface ISAPIEmployeePaymentEventSuperannuationExpenseLine : IEmployeePaymentEventSuperannuationExpenseLine
    {
    }

    public interface ISAPIEmployeePaymentEventEntitlementLine : IEmployeePaymentEventEntitlementLine
    {
    }

    public interface ISAPIEmployeePaymentEventFinancialLineJobAllocation : IEmployeePaymentEventFinancialLineJobAllocation
    {
    }

    public interface ISAPIEmployeePaymentEventAllocation : IEmployeePaymentEventAllocation
    {
    }
}
