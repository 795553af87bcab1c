/*
 * Holds one employee pay as a mutable object whose lines, time allocations and bank-account
 * allocations start as empty collections, not null. The amount is never stored: every read of
 * Amount sums the financial lines through NetAmount, so editing Lines changes the amount at once,
 * and assigning Amount throws. The UID is kept as a non-null Guid, and the nullable view through
 * IEmployeePaymentEvent maps null to Guid.Empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.JalviBex.API.Implementation
{
    /// <summary>
    /// A pay to one employee. Its amount is what the employee is paid: the wages of its lines less
    /// their deductions (before and after tax) and tax.
    /// </summary>
    public class EmployeePaymentEvent : ISAPIEmployeePaymentEvent
    {
        public int Id { get; set; }

        /// <summary>
        /// A newly constructed pay counts as new until a caller sets this to false.
        /// </summary>
        public bool IsNew { get; set; } = true;

        public DateTime DateOccurred { get; set; }

        public int? CategoryId { get; set; }

        public bool IsReversal { get; set; }

        public BusinessEventOfType BusinessEventType { get; set; }

        public int? ConnectedBusinessEventId { get; set; }

        public int? ReversalBusinessEventId { get; set; }

        public int? ForeignCurrencyId { get; set; }

        public string ForeignCurrencyCode { get; set; }

        public decimal? AmountForeign { get; set; }

        public int? AccountId { get; set; }

        public string EventId { get; set; }

        public string Memo { get; set; }

        public int? CardId { get; set; }

        public string CardLastName { get; set; }

        public string CardFirstName { get; set; }

        public string CardCompanyName { get; set; }

        public string Address { get; set; }

        public PaymentMethodEmployee PaymentMethod { get; set; }

        public bool ChequeAlreadyPrinted { get; set; }

        public DocumentAction DeliveryIntention { get; set; }

        public char? EtpReason { get; set; }

        public DateTime? PayPeriodStart { get; set; }

        public DateTime? PayPeriodEnd { get; set; }

        public decimal NumberOfPayPeriods { get; set; }

        public Guid UID { get; set; }

        /// <summary>
        /// Reading through IEmployeePaymentEvent always gives a non-null value, and writing null
        /// stores Guid.Empty through GetValueOrDefault.
        /// </summary>
        Guid? IEmployeePaymentEvent.UID { get => UID; set => UID = value.GetValueOrDefault(); }

        public bool IsFinanciallyEditable { get; set; }

        public bool IsFinanciallyDeletable { get; set; }

        public IList<IEmployeePaymentEventLineBase> Lines { get; set; } = new List<IEmployeePaymentEventLineBase>();

        public IList<IPayRunTimeAllocationData> TimeAllocationData { get; set; } = new List<IPayRunTimeAllocationData>();

        public IDictionary<int, IEmployeePaymentEventAllocation> EmployeePaymentEventAllocations { get; set; } = new Dictionary<int, IEmployeePaymentEventAllocation>();

        /// <summary>
        /// The net pay, worked out from the lines each time it is read; it cannot be set apart from them.
        /// </summary>
        public IAmount Amount
        {
            // A new AmountValue is built on every read; nothing is cached.
            get { return new AmountValue(NetAmount()); }
            set { throw new NotSupportedException("An employee payment's amount is worked out from its lines."); }
        }

        private decimal NetAmount()
        {
            // Only lines that are IEmployeePaymentEventFinancialLine count. For example, wages of
            // 1000 and hourly wages of 200, less a deduction of 50, super before tax of 100 and
            // tax of 250, give 800. An empty Lines gives 0.
            return Lines.OfType<IEmployeePaymentEventFinancialLine>().Sum(line =>
            {
                switch (line)
                {
                    // Cases are tested in order, so a line that implements both a wage type and a
                    // deduction type is added, not subtracted.
                    case IEmployeePaymentEventLine _:
                    case IEmployeePaymentEventHourlyWagesLine _:
                        return line.Amount.Value;
                    case IEmployeePaymentEventDeductionLine _:
                    case IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine _:
                    case IEmployeePaymentEventSuperannuationDeductionAfterTaxLine _:
                    case IEmployeePaymentEventTaxLine _:
                        return -line.Amount.Value;
                    // Financial lines of any other kind add nothing to the net amount.
                    default:
                        return decimal.Zero;
                }
            });
        }
    }
}
