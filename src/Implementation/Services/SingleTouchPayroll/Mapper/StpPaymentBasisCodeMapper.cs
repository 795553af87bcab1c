/*
 * Derives the single-letter STP payment basis code from an employee's employment type, and uses
 * employment status instead for contractors.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.Mapper
{
    using System.Collections.Generic;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.JalviBex.BusinessLayer.Interfaces.Services.Payroll.SingleTouchPayroll.Mapper;

    public class StpPaymentBasisCodeMapper : IStpPaymentBasisCodeMapper
    {
        private static readonly IDictionary<EmploymentType, string> EmploymentTypeToPaymentBasisMappings = new Dictionary<EmploymentType, string>
            {
                { EmploymentType.Permanent, "O" },
                { EmploymentType.Casual, "L" },
                { EmploymentType.Labour, "D" },
            };

        /// <summary>
        /// Other shares the code O with Permanent in the type table, so both produce the same basis
        /// code.
        /// </summary>
        private static readonly IDictionary<EmploymentStatus, string> EmploymentStatusToPaymentBasisMappings = new Dictionary<EmploymentStatus, string>
            {
                { EmploymentStatus.FullTime, "F" },
                { EmploymentStatus.PartTime, "P" },
                { EmploymentStatus.Commission, "C" },
                { EmploymentStatus.Other, "O" },
            };

        /// <summary>
        /// Contractors are coded by status and everyone else by type alone. For example, Casual
        /// gives L whatever the status, and Contractor with PartTime gives P. An unmapped type or
        /// status makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public string MapEmploymentStatusAndTypeToPaymentBasisCode(EmploymentType employmentType, EmploymentStatus employmentStatus)
        {
            return employmentType == EmploymentType.Contractor ? EmploymentStatusToPaymentBasisMappings[employmentStatus] : EmploymentTypeToPaymentBasisMappings[employmentType];
        }
    }
}
