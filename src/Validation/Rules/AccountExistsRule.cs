using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// A rule which implements an "account exists" check.
    /// </summary>
    public class AccountExistsRule: EntityExistsRule<IAccountValidationProjection>
    {
        /// <summary>
        /// Instantiate an instance of <see cref="AccountExistsRule"/>.
        /// </summary>
        public AccountExistsRule()
            : base(
                (ScopedValues)5,
                (context, id) => context.GetAccountById<IAccountValidationProjection>(id))
        {
        }
    }
}
