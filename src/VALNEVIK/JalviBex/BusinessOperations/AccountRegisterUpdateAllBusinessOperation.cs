using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Overwrites a stored account register row with the given one.
    /// </summary>
    public class AccountRegisterUpdateAllBusinessOperation : IBusinessOperation
    {
        public AccountRegisterUpdateAllBusinessOperation(IAccountRegister accountRegister)
        {
            AccountRegister = accountRegister;
        }

        public IAccountRegister AccountRegister { get; }
    }
}
