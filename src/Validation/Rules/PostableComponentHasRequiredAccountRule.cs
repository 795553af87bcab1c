/*
 * Fails a tax transaction when a postable component has an account id the context cannot resolve
 * and its tax code's behaviour for this transaction is neither Exclusive nor Inclusive. That
 * behaviour is CollectedBehaviour when IsCollected is true and PayedBehaviour otherwise. A null
 * transaction passes, and the first offending component stops the loop.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    #region Using Directives

    #endregion

    public class PostableComponentHasRequiredAccountRule : ObjectRule<ITaxTransaction>
    {
        #region Fields

        #endregion

        #region Constructors

        #endregion

        #region Properties

        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.TaxTransaction_PostableComponentMissingAccountOnSave;
            }
        }

        #endregion

        #region Methods

        public override bool Evaluate(IScopedDictionary context, ITaxTransaction taxTransaction)
        {
            if (taxTransaction == null)
            {
                return true;
            }

            // Components that are not IPostableComponent are skipped.
            foreach (var component in taxTransaction.Component)
            {
                var postable = component as IPostableComponent;
                if (postable != null)
                {
                    var accountProjection = context.GetAccountById<IAccountValidationProjection>(postable.AccountId);

                    // Only components whose account lookup returns nothing go on to the tax code
                    // check.
                    if (accountProjection == null)
                    {
                        var taxCode = context.GetTaxCodeById<ITaxCodeValidationProjection>(component.TaxCodeId);
                        // If the tax code cannot be found either, the component is let through.
                        if (taxCode != null)
                        {
                            // The transaction's direction chooses which behaviour of the tax code
                            // applies.
                            var transactionType = taxTransaction.IsCollected ? taxCode.CollectedBehaviour : taxCode.PayedBehaviour;

                            if (IsPostableAccountRequiredForComponent(transactionType))
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            // Every component either had a resolvable account, was not postable, or had a
            // behaviour that needs no account.
            return true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Exclusive and Inclusive behaviours need no account, and every other TransactionType
        /// value does.
        /// </summary>
        private static bool IsPostableAccountRequiredForComponent(TransactionType transactionType)
        {
            return (transactionType != TransactionType.Exclusive && transactionType != TransactionType.Inclusive);
        }

        #endregion
    }
}
