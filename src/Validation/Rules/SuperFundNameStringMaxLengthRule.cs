/*
 * Caps the product name of non-pay-super funds at 200 characters through the plain maximum length
 * rule. Pay-super funds skip this check entirely.
 */
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class SuperFundNameStringMaxLengthRule : ObjectRule<ISuperannuationFund>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.StringLengthIsValid;

        public override bool Evaluate(IScopedDictionary context, ISuperannuationFund value)
        {
            if (value.IsPaySuperFund)
            {
                //There are no requirements around maxlength if this is a paysuper fund
                return true;
            }

            // The limit is the same for every region, unlike the by-region length rule.
            return new StringMaxLengthRule().Evaluate(context, value.SuperProductName, 200);
        }
    }
}
