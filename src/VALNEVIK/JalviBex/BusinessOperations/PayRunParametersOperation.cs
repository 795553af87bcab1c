using VALNEVIK.Huxley.API.DTO;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// The parameters a pay run was started with (filter, dates, leave in advance).
    /// </summary>
    public class PayRunParametersOperation : IBusinessOperation
    {
        public PayRunParametersOperation(IPayRunParameters payRunParameters)
        {
            PayRunParameters = payRunParameters;
        }

        public IPayRunParameters PayRunParameters { get; }
    }
}
