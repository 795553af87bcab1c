/*
 * Warns when a foreign-currency business event uses any tax code outside the flat-rate tax codes
 * taken from the validation context. Events without a foreign currency id pass, as do purchases
 * containing item lines and event types not handled here. For purchases, sales, cash payments,
 * cash receipts and general accounting events, it gathers each line's tax transaction and checks
 * its TaxCodeId against that list.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class ForeignCurrencyOnlyZeroRateTaxAllowedRule<TEntity> : ObjectRule<TEntity>
        where TEntity : class, IBusinessEventBase
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.ForexTransactionNonZeroTaxCodeError;
        public override Severity Severity => Severity.Warning;

        public override bool Evaluate(IScopedDictionary context, TEntity businessEventBase)
        {
            // With no foreign currency id set, the event passes without its lines being read.
            if (!((IForeignCurrencyDetails)businessEventBase).ForeignCurrencyId.HasValue)
            {
                return true;
            }

            IEnumerable<ITaxTransaction> transactions;
            if (businessEventBase is IPurchaseEvent)
            {
                var purchaseEvent = (IPurchaseEvent)businessEventBase;
                // One item line is enough to skip the whole purchase, including any financial
                // lines beside it.
                if (purchaseEvent.Lines.OfType<IPurchaseEventItemLine>().Any())
                {
                    return true;
                }

                // Purchases and sales read only their financial lines, while cash payments, cash
                // receipts and general accounting events take the tax transaction from every line.
                transactions = purchaseEvent.Lines.OfType<IFinancialLineBase>().Select(a => a.TaxTransaction);
            }
            else if (businessEventBase is ISaleEvent)
            {
                transactions = ((ISaleEvent)businessEventBase).Lines.OfType<IFinancialLineBase>().Select(a => a.TaxTransaction);
            }
            else if (businessEventBase is ICashPaymentEvent)
            {
                transactions = ((ICashPaymentEvent)businessEventBase).Lines.Select(a => a.TaxTransaction);
            }
            else if (businessEventBase is ICashReceiptEvent)
            {
                transactions = ((ICashReceiptEvent)businessEventBase).Lines.Select(a => a.TaxTransaction);
            }
            else if (businessEventBase is IGeneralAccountingEvent)
            {
                transactions = ((IGeneralAccountingEvent)businessEventBase).Lines.Select(a => a.TaxTransaction);
            }
            else
            {
                // Tax transactions don't apply to all vouchers.
                return true;
            }

            var flatRateTaxes = TaxCodeValidationUtilities.GetFlatRateTaxCodes(context).ToList();
            foreach (var transaction in transactions)
            {
                // Lines without a tax transaction are ignored, so an event whose lines all lack
                // one passes.
                if (transaction == null)
                {
                    continue;
                }

                var taxCodeId = transaction.TaxCodeId;
                // The first tax code missing from the flat-rate list fails the rule: with codes A
                // and B where only A is flat-rate, B fails it.
                if (!flatRateTaxes.Any(a => a.Id == taxCodeId))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
