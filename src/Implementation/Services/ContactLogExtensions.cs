/*
 * Adds contact log entries for payment and receipt events by delegating to the shared generic
 * AddContactLog overload. Each call passes the event's card, a selector for which card auto-log
 * setting governs the entry, and a formatter for the log text.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities.Core;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public static partial class ContactLogExtensions
    {
        public static void AddContactLog(this ISAPIEmployeePaymentEvent _this, Tree<IBusinessOperation> context)
        {
            // Employee payments log the bare amount with no tax added, and follow the cheque
            // auto-log setting. The "C" format renders the amount as currency in the current
            // culture.
            AddContactLog<ISAPIEmployeePaymentEvent>(_this, context, _this.CardId,
                projection => projection.AutoLogForCheques,
                tp => $"Paid {tp.Amount.Value.ToString("C")}; ID No. {tp.EventId}");
        }

        public static void AddContactLog(this ISAPICashPaymentEvent _this, Tree<IBusinessOperation> context)
        {
            AddContactLog<ISAPICashPaymentEvent>(_this, context, _this.CardId,
                projection => projection.AutoLogForCheques,
                tp => $"Paid {tp.Amount.Value + tp.EffectiveTaxAmount.Value:C}; ID No. {tp.EventId}");
        }

        public static void AddContactLog(this ISAPICashReceiptEvent _this, Tree<IBusinessOperation> context)
        {
            // Receipts follow the deposit auto-log setting. Like cash payments, the logged figure
            // is the amount plus the effective tax.
            AddContactLog<ISAPICashReceiptEvent>(_this, context, _this.CardId,
                projection => projection.AutoLogForDeposits,
                tp => $"Received {tp.Amount.Value + tp.EffectiveTaxAmount.Value:C}; ID No. {tp.EventId}");
        }
    }
}
