/*
 * Carries an employee payment event id and the editable flag to set on it, as an immutable
 * message.
 */
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Sets whether an employee payment can still be edited.
    /// </summary>
    public class EmployeePaymentEventIsEditableUpdateBusinessOperation : IBusinessOperation
    {
        public EmployeePaymentEventIsEditableUpdateBusinessOperation(int employeePaymentEventId, bool isEditable)
        {
            EmployeePaymentEventId = employeePaymentEventId;
            IsEditable = isEditable;
        }

        public int EmployeePaymentEventId { get; }

        /// <summary>
        /// True marks the payment as still editable, false as no longer editable.
        /// </summary>
        public bool IsEditable { get; }
    }
}
