// Stand-in for the platform's payroll enums (VALNEVIK.Huxley.API.Enums.Payroll).
using System;

namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>How an employee is paid: the bank allocations of an electronic payment (direct credit) are paid in.</summary>
    public enum PaymentMethodEmployee
    {
        Cash,
        Cheque,
        EFT,
        Electronically = EFT,
        DirectCredit = EFT,
    }

    /// <summary>The kind of pay run: a pay frequency, or an unscheduled, final or ad hoc run.</summary>
    public enum EmployeePaymentFrequency
    {
        Weekly,
        Fortnightly,
        TwiceAMonth,
        Monthly,
        Quarterly,
        Unscheduled,
        Final,
        AdHoc,
    }

    /// <summary>Whether an employee is paid a salary or by the hour.</summary>
    public enum EmployeePayBasis
    {
        Salary,
        Hourly,
        ByTheHour = Hourly,
    }

    /// <summary>The kind of a wage payroll category.</summary>
    public enum WagePayrollCategoryType
    {
        Ordinary,
        Hourly,
        ExpenseAssignment,
    }

    /// <summary>What an hourly wages category pays an hour: its own fixed rate, or a multiple of the employee's regular rate.</summary>
    public enum HourlyWagesPayRate
    {
        RegularRateMultipliedBy,
        FixedRate,
    }

    /// <summary>How an employee wants their pay slip.</summary>
    public enum PaySlipDeliveryOptions
    {
        Print,
        Email,
        Archive,
        Auto,
    }

    /// <summary>What is done with a pay's pay slip.</summary>
    public enum DocumentAction
    {
        Print,
        Email,
        ArchiveOnly,
        ToBeDetermined,
    }

    /// <summary>The employment basis a pay run's filter picks; -1 is any.</summary>
    public enum PayrollEmploymentType
    {
        Any = -1,
        Permanent,
        Casual,
        Labour,
        Contractor,
    }

    /// <summary>The employment status a pay run's filter picks; -1 is any.</summary>
    public enum PayrollEmploymentStatus
    {
        Any = -1,
        FullTime,
        PartTime,
        Commission,
        Other,
    }

    /// <summary>What is missing from the payroll setup; <c>NoError</c> when nothing is.</summary>
    [Flags]
    public enum PayrollSetupStatus
    {
        NoError = 0,
        MissingDefaultPayrollLinkedAccounts = 1,
        MissingPayrollSettings = 2,
    }

    /// <summary>Why an employment ends: the ATO's Single Touch Payroll cessation types that a final pay tells apart.</summary>
    public enum TerminationReason
    {
        IllHealth,
        Redundancy,
    }

    /// <summary>The kind of payroll details line a payroll category is added to an employee as.</summary>
    public enum EmployeePayrollDetailsLineTypes
    {
        LabourAU,
        WagesAndOnCostExpenseAssignment,
        LabourOnCostsFBTBusinessKM,
        LabourOnCostsMIAS,
        LabourOnCostsTaxableRate,
        LabourOnCostsTaxableValue,
        ExpenseAssignment,
        DirectDeductions,
        DirectEntitlementsReimbursementsAllowancesFlatValue,
        DirectEntitlementsReimbursementsAllowancesHourlyRate,
        DirectAllowancesFlatValue,
        DirectAllowancesHourlyRate,
        DirectEntitlementsLeaveLoadingFixedRate,
        DirectEntitlementsLeaveLoadingRateAndTime,
    }

    /// <summary>Where a pay run stands with the Single Touch Payroll gateway.</summary>
    public enum StpPayRunStatus
    {
        Unknown,
        None,
        Failed,
        WaitingForResponse,
        Declaration,
        Successful,
        Preparing,
    }
}
