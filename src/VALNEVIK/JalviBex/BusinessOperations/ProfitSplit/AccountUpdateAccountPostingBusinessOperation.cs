using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations.ProfitSplit
{
    /// <summary>
    /// Turns posting off (or on) for an account, as a partner's current earnings account takes no postings.
    /// </summary>
    public class AccountUpdateAccountPostingBusinessOperation : IBusinessOperation
    {
        public AccountUpdateAccountPostingBusinessOperation(int accountId, bool isPostingDisabled)
        {
            AccountId = accountId;
            IsPostingDisabled = isPostingDisabled;
        }

        public int AccountId { get; }

        public bool IsPostingDisabled { get; }
    }
}
