/*
 * Rejects an existing header account when the scoped flag from its event-template initialization
 * operation is set, reporting the fixed document-template code. The operation receives a callback
 * that calls SetKey with the account Id, which lets Evaluate find the flag under Key.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountHeaderLinkedEventTemplateRule : DatabaseRule<IAccount>
    {
        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(IAccount instance)
        {
            yield return new DoesAccountLinkedEventTemplateInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        public override ValidationCodes DefaultFailureCode => ValidationCodes.P_TMC_AccountHeaderIsUsedOnDocumentTemplate;

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            // Non-header accounts and new accounts pass without the flag being read.
            if (!value.IsHeader || (value).IsNew)
            {
                return true;
            }
            return !context.GetScopedValue(Key, true);
        }
    }
}
