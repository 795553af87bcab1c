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
}
