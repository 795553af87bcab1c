using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories.Extensions
{
    public static class AccountProjectionExtensions
    {
        /// <summary>
        /// The account as people read it: its number, then its name ("3-8000 Current Earnings").
        /// </summary>
        public static string ToAccountNumberAndNameDisplayFormat(this IAccountValidationProjection account)
        {
            return account.Identifier + " " + account.Name;
        }
    }
}
