/*
 * Rejects Customer cards on payments from the electronic payment default account, failing with
 * CustomerCardCannotBeDebited.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Outputs.Projections;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class CashPaymentEventCustomerCardValidForAccountRule : CashPaymentEventCardValidForAccountRule
    {
        public CashPaymentEventCustomerCardValidForAccountRule() : base(a => a.Type == CardType.Customer) { }

        public override ValidationCodes DefaultFailureCode => ValidationCodes.CustomerCardCannotBeDebited;
    }
}
