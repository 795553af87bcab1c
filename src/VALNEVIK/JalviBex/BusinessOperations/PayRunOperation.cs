using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// A pay run being started: its dates, periods and frequency.
    /// </summary>
    public class PayRunOperation : IBusinessOperation
    {
        public PayRunOperation(IPayRun payRun)
        {
            PayRun = payRun;
        }

        public IPayRun PayRun { get; }
    }
}
