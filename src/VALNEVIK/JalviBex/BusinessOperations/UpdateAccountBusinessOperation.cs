using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Saves an account as the projection now holds it.
    /// </summary>
    public class UpdateAccountBusinessOperation : IBusinessOperation
    {
        public UpdateAccountBusinessOperation(IAccountProjection account)
        {
            Account = account;
        }

        public IAccountProjection Account { get; }
    }
}
