// Stand-in for the platform's Single Touch Payroll readiness types (VALNEVIK.Huxley.API.SingleTouchPayroll): the
// parameters a readiness-check validation result carries, by where the fault is (the employer, an employee, a
// payroll category).
namespace VALNEVIK.Huxley.API.SingleTouchPayroll
{
    /// <summary>The group of payroll categories a category fault was found in.</summary>
    public enum PayrollCategoryGroupType
    {
        Default,
        Earning,
        Deduction,
        Taxes,
        SuperExpense,
        SuperDeduction,
    }

    /// <summary>A fault in the employer's details, and the area of the program to mend it in.</summary>
    public class StpReadinessCheckEmployerErrorParams
    {
        public StpReadinessCheckEmployerErrorParams(string message, string area)
        {
            Message = message;
            Area = area;
        }

        public string Message { get; }

        public string Area { get; }
    }

    /// <summary>A fault in an employee's details: the employee (payload id, name, card id), the message and the area.</summary>
    public class StpReadinessCheckEmployeeErrorParams
    {
        public StpReadinessCheckEmployeeErrorParams(string id, string name, string message, string area, int entityId)
        {
            Id = id;
            Name = name;
            Message = message;
            Area = area;
            EntityId = entityId;
        }

        public string Id { get; }

        public string Name { get; }

        public string Message { get; }

        public string Area { get; }

        public int EntityId { get; }
    }

    /// <summary>A fault in a payroll category: the category (id, name), the message, the area and its group.</summary>
    public class StpReadinessCheckPayrollCategoryErrorParams
    {
        public StpReadinessCheckPayrollCategoryErrorParams(string entityId, string message, string name, string area, PayrollCategoryGroupType groupType)
        {
            EntityId = entityId;
            Message = message;
            Name = name;
            Area = area;
            GroupType = groupType;
        }

        public string EntityId { get; }

        public string Message { get; }

        public string Name { get; }

        public string Area { get; }

        public PayrollCategoryGroupType GroupType { get; }
    }
}
