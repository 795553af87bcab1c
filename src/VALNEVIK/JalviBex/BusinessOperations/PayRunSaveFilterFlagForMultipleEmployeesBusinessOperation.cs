using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Remembers whether the last pay run paid several employees, as the filter's default.
    /// </summary>
    public class PayRunSaveFilterFlagForMultipleEmployeesBusinessOperation : IBusinessOperation
    {
        public PayRunSaveFilterFlagForMultipleEmployeesBusinessOperation(bool multipleEmployees)
        {
            MultipleEmployees = multipleEmployees;
        }

        public bool MultipleEmployees { get; }
    }
}
