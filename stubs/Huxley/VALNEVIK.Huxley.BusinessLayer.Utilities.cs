// Stand-in for the platform's business-layer helpers (VALNEVIK.Huxley.BusinessLayer.Utilities): amounts,
// deep copies of entities, reversing lines and events, spreading rounding remainders over lines.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.JalviBex.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Utilities
{
    /// <summary>A plain money amount.</summary>
    public class AmountValue : IAmount, IMutableAmount
    {
        public AmountValue(decimal value)
        {
            Value = value;
        }

        public decimal Value { get; set; }

        public decimal ValueInLocalCurrency => Value;

        /// <summary>Compares by value with another amount (a null amount comes first).</summary>
        public int CompareTo(object obj) => obj == null ? 1 : Value.CompareTo(((IAmount)obj).Value);
    }

    public static class ObjectCloner
    {
        /// <summary>
        /// A deep copy: every object the source reaches is copied once, so the copy's lines point
        /// back at the copy, not at the source.
        /// </summary>
        public static object CloneObject(this object source)
        {
            return Clone(source, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
        }

        private static object Clone(object source, IDictionary<object, object> clones)
        {
            if (source == null || source is string || source is Type || source is Delegate || source.GetType().IsValueType)
            {
                return source;
            }

            if (clones.TryGetValue(source, out var clone))
            {
                return clone;
            }

            if (source is Array array)
            {
                var arrayCopy = (Array)array.Clone();
                clones[source] = arrayCopy;
                for (var i = 0; i < array.Length; i++)
                {
                    arrayCopy.SetValue(Clone(array.GetValue(i), clones), i);
                }

                return arrayCopy;
            }

            var type = source.GetType();
            clone = RuntimeHelpers.GetUninitializedObject(type);
            clones[source] = clone;
            for (var declaring = type; declaring != null; declaring = declaring.BaseType)
            {
                foreach (var field in declaring.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(clone, Clone(field.GetValue(source), clones));
                }
            }

            return clone;
        }
    }

    public static class DistributeRemainderHelper
    {
        /// <summary>
        /// Rounds each line's amount to cents and gives the rounding remainder to the last line, so
        /// the lines still add up to their total rounded to cents.
        /// </summary>
        public static void DistributeRemainders(this IEnumerable<IFinanceLine> lines, IBusinessEventBase accountingEvent)
        {
            var withAmount = lines.Where(a => a.Amount != null).ToList();
            if (!withAmount.Any())
            {
                return;
            }

            var total = RoundingUtility.Round(withAmount.Sum(a => a.Amount.Value), 2);
            foreach (var line in withAmount)
            {
                line.Amount.Value = RoundingUtility.Round(line.Amount.Value, 2);
            }

            withAmount.Last().Amount.Value += total - withAmount.Sum(a => a.Amount.Value);
        }
    }

    public static class BusinessEventLifeCycleUidHelper
    {
        /// <summary>A new id for the life cycle an event starts (its later edits and reversal keep it).</summary>
        public static Guid GetNewId() => Guid.NewGuid();
    }

    public static class ReversalExtensions
    {
        /// <summary>Moves the line to the other side of its account.</summary>
        public static void Reverse(this IJournalLine line)
        {
            line.IsCredit = !line.IsCredit;
        }

        /// <summary>
        /// Turns a copy of a payment into its reversal: a new unnumbered event whose amounts, line
        /// amounts and tax are negated, so it posts the original's journal the other way round.
        /// </summary>
        public static void Reverse(this ISAPICashPaymentEvent cashPaymentEvent)
        {
            ReverseTransfer(cashPaymentEvent, cashPaymentEvent.Lines.OfType<IFinanceLine>());
            cashPaymentEvent.EffectiveTaxAmount = -cashPaymentEvent.EffectiveTaxAmount;
        }

        /// <summary>Turns a copy of a receipt into its reversal, as for a payment.</summary>
        public static void Reverse(this ISAPICashReceiptEvent cashReceiptEvent)
        {
            ReverseTransfer(cashReceiptEvent, cashReceiptEvent.Lines.OfType<IFinanceLine>());
            cashReceiptEvent.EffectiveTaxAmount = -cashReceiptEvent.EffectiveTaxAmount;
        }

        /// <summary>Whether the payment pays out other payments electronically.</summary>
        public static bool IsElectronicPayment(this ISAPICashPaymentEvent cashPaymentEvent)
        {
            return cashPaymentEvent.Lines.OfType<ICashPaymentEventElectronicPaymentLine>().Any();
        }

        private static void ReverseTransfer(IBaseTransferEvent transferEvent, IEnumerable<IFinanceLine> lines)
        {
            transferEvent.Id = 0;
            transferEvent.IsNew = true;
            transferEvent.IsReversal = true;
            transferEvent.EventId = null;
            transferEvent.Amount = new AmountValue(-transferEvent.Amount.Value);
            transferEvent.AmountForeign = -transferEvent.AmountForeign;

            foreach (var line in lines)
            {
                if (line is IBusinessObject businessObject)
                {
                    businessObject.Id = 0;
                    businessObject.IsNew = true;
                }

                line.Amount.Value = -line.Amount.Value;
                line.AmountForeign = -line.AmountForeign;

                foreach (var component in (line as ITaxableLine)?.TaxTransaction?.Component ?? Enumerable.Empty<ITaxTransactionComponent>())
                {
                    component.Amount.Value = -component.Amount.Value;
                    component.AmountForeign = -component.AmountForeign;
                }
            }
        }
    }
}
