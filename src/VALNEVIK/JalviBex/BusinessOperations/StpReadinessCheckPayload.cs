using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessOperations.StpPayload;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>What the Single Touch Payroll readiness check is sent: the employer, every employee and the payroll categories.</summary>
    public class StpReadinessCheckPayload
    {
        public StpReadinessCheckPayload(EmployerDetails employerDetails, List<EmployeeDetails> employees, PayrollCategories payrollCategories, PayloadMetadata metadata)
        {
            EmployerDetails = employerDetails;
            Employees = employees;
            PayrollCategories = payrollCategories;
            Metadata = metadata;
        }

        public EmployerDetails EmployerDetails { get; }

        public List<EmployeeDetails> Employees { get; }

        public PayrollCategories PayrollCategories { get; }

        public PayloadMetadata Metadata { get; }
    }
}
