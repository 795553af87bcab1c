using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations.ProfitSplit
{
    /// <summary>
    /// Shows or hides an account in the chart of accounts.
    /// </summary>
    public class AccountUpdateAccountVisibleBusinessOperation : IBusinessOperation
    {
        public AccountUpdateAccountVisibleBusinessOperation(int accountId, bool isVisible)
        {
            AccountId = accountId;
            IsVisible = isVisible;
        }

        public int AccountId { get; }

        public bool IsVisible { get; }
    }
}
