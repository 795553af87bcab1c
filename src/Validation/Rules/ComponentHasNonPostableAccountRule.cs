/*
 * Checks that every postable component of a tax transaction posts to a postable account, failing
 * with TaxCodeComponentCannotHaveNonPostableAccount.
 */
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class ComponentHasNonPostableAccountRule : ObjectRule<ITaxTransaction>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.TaxCodeComponentCannotHaveNonPostableAccount; }
        }

        public override bool Evaluate(IScopedDictionary context, ITaxTransaction taxTransaction)
        {
            if (taxTransaction == null)
                return true;

            var components = taxTransaction.Component;
            // Only IPostableComponent items are checked. A null transaction passes, and so does a
            // transaction with no postable components.
            return components.OfType<IPostableComponent>().All(c => IsValid(context, c));
        }

        private bool IsValid(IScopedDictionary context, IPostableComponent component)
        {
            var account = context.GetAccountById<VALNEVIK.Huxley.API.Projections.IAccountValidationProjection>(component.AccountId);
            // An account id that finds no account passes, so only an account found to be
            // non-postable fails.
            return account == null || account.IsPostable();
        }
    }
}
