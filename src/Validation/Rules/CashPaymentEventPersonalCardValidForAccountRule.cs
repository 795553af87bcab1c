/*
 * Rejects Personal cards on payments from the electronic payment default account, failing with
 * PersonalCardCannotBeDebited.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Outputs.Projections;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class CashPaymentEventPersonalCardValidForAccountRule : CashPaymentEventCardValidForAccountRule
    {
        public CashPaymentEventPersonalCardValidForAccountRule() : base(a => a.Type == CardType.Personal) { }

        public override ValidationCodes DefaultFailureCode => ValidationCodes.PersonalCardCannotBeDebited;
    }
}
