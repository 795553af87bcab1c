/*
 * Plain types for a single touch payroll readiness check response. They carry no serializer
 * attributes, so the JSON names must match the property names under the serializer's own rules.
 * The check reports employer errors, per-employee errors with the employee's entity id and name,
 * and payroll categories grouped by category type.
 */
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.DataModel
{
    public class StpReadinessCheckDataResponse
    {
        public ReadinessCheckData Data { get; set; }        
    }

    public class ReadinessCheckData
    {
        public ReadinessCheckAttribute Attributes { get; set; }

        public string Id { get; set; }

        public string Type { get; set; }
    }

    public class ReadinessCheckAttribute
    {
        public EmployerValidationError EmployerErrors { get; set; }

        public List<EmployeeValidationError> EmployeeErrors { get; set; }

        public List<StpCategoryValidationError> StpCategoryErrors { get; set; }

    }

    public class EmployerValidationError
    {
        /// <summary>
        /// Each array element is one error given as string key and value pairs, so its fields are
        /// not fixed by a type.
        /// </summary>
        public Dictionary<string, string>[] Errors { get; set; }
    }

    public class EmployeeValidationError
    {
        public string Id { get; set; }

        /// <summary>
        /// Numeric id of the employee entity, kept next to the string Id.
        /// </summary>
        public int EntityId { get; set; }

        public string Name { get; set; }

        public Dictionary<string, string>[] Errors { get; set; }
    }

    public class StpCategoryValidationError
    {
        public List<PayrollCategoryGroup> PayrollCategoryGroups { get; set; }
    }

    public class PayrollCategoryGroup
    {
        public PayrollCategoryType PayrollCategoryType { get; set; }
        public List<PayrollCategory> PayrollCategories { get; set; }
    }

    public class PayrollCategoryType
    {
        public string Name { get; set; }
    }

    public class PayrollCategory
    {
        /// <summary>
        /// Held as a string here, although EmployeeValidationError keeps its EntityId as an int.
        /// </summary>
        public string EntityId { get; set; }
        public string Name { get; set; }
    }
}
