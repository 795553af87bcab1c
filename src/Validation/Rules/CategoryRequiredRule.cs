/*
 * Enforces a category on each transaction when company preferences track categories and require
 * one for each individual line. Payment templates, settlement-type events, reversals and events
 * made up only of deposit or electronic payment lines are exempt.
 */
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Events;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class CategoryRequiredRule<TEntity> : ObjectRule<TEntity>
        where TEntity : IBusinessObject
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.CategoryIdRequired; }
        }

        public override bool Evaluate(IScopedDictionary context, TEntity bte)
        {
            ICompanyPreferencesValidationProjection cp = context.GetCompanyPreferences<ICompanyPreferencesValidationProjection>();
            // Tracking switched off, or any RequireCategory setting other than
            // RequireCategoryForIndividualLine, turns the rule off.
            if (cp.TrackCategories == false)
                return true;
            if (cp.RequireCategory != PreferencesUseCategoryTrackingAction.RequireCategoryForIndividualLine)
                return true;

            var paymentTemplate = bte as IEmployeePaymentTemplate;
            if (paymentTemplate != null)
            {
                // An employee payment template is judged only on its own CategoryId, before any
                // event checks.
                return paymentTemplate.CategoryId != null;
            }

            var evt = bte as IBusinessEventBase;
            // Receipts, refunds, return settlements, bill, liability and superannuation payments,
            // and reversals of any event, pass without a category.
            if (evt is IReceivePaymentEvent
                || evt is IPayRefundEvent
                || evt is ISettleSaleReturnEvent
                || evt is IPayBillEvent
                || evt is IReceiveRefundEvent
                || evt is ISettlePurchaseReturnEvent
                || evt is IPayLiabilityEvent
                || evt is IPaySuperannuationEvent
                || evt.IsReversal)
            {
                return true;
            }

            // Any event that already has a category passes.
            if (evt.CategoryId != null)
                return true;

            var cashReceiptEvt = evt as ICashReceiptEvent;
            if (cashReceiptEvt != null && cashReceiptEvt.Lines.Any())
            {
                // A cash receipt passes only if it has at least one line and every line is a bank
                // deposit line; an empty line list falls through to the checks below.
                if (cashReceiptEvt.Lines.All(l => l is ICashReceiptEventBankDepositLine))
                    return true;
            }

            var cashPaymentEvt = evt as ICashPaymentEvent;
            if (cashPaymentEvt != null && cashPaymentEvt.Lines.Any())
            {
                // Likewise, a cash payment made up only of electronic payment lines passes.
                if (cashPaymentEvt.Lines.All(l => l is ICashPaymentEventElectronicPaymentLine))
                    return true;
            }

            var eventVoucher = evt as IEventVoucher;
            // A voucher passes when its Origin is VoucherOrigin.Entered; any other case reaching
            // this point fails.
            bool isAutomaticVoucher = eventVoucher != null && eventVoucher.Origin == VoucherOrigin.Entered;
            if (isAutomaticVoucher)
                return true;

            return false;
        }
    }
}
