// Stand-in for the platform's payroll service enums and entities (VALNEVIK.Huxley.Services.API.PayrollAU.Entities).
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    public enum PaymentMethodEmployee
    {
        Cash,
        Cheque,
        EFT,
    }

    public interface ISAPISuperannuationFund : ISuperannuationFund
    {
    }

    /// <summary>A pay-run payment to one employee, paid from <c>AccountId</c> to the employee card <c>CardId</c>.</summary>
    public interface ISAPIEmployeePaymentEvent : IEmployeePaymentEvent, ISAPIBaseTransferEvent, IBaseTransferEvent
    {
        new int? AccountId { get; set; }
        new string EventId { get; set; }
        string Address { get; set; }
        PaymentMethodEmployee PaymentMethod { get; set; }
        DateTime? PayPeriodStart { get; set; }
        DateTime? PayPeriodEnd { get; set; }
        IDictionary<int, IEmployeePaymentEventAllocation> EmployeePaymentEventAllocations { get; set; }
    }
}
