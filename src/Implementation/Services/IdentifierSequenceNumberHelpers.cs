/*
 * Builds two things for payroll processing: per-account sets of payment event IDs, used to check
 * for duplicate cheque numbers, and sequence-number change operations made from a sequence
 * projection. GetAllocatedEventIds merges IDs taken from the incoming payment events with IDs the
 * context already holds as allocated, and returns nothing when the company preference turns the
 * warning off. FilterByAccountId is the shared lookup that lets either source lack an account.
 * LineActivity turns one payment line into a single activity figure. The mapping class copies
 * projection fields onto dynamically created API entities and wraps them in business operations.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    using VALNEVIK.JalviBex.BusinessOperations;
    using VALNEVIK.JalviBex.Dynamic;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.API.Projections;
    using VALNEVIK.Huxley.API.Operations;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Utilities.API;
    using VALNEVIK.Huxley.Utilities.Core;
    using VALNEVIK.JalviBex.QueryRepository.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using VALNEVIK.Huxley.API.Enums;

    public static class AccountIdentifierSequenceNumberExtensions
    {
        public static IDictionary<int, IEnumerable<string>> GetAllocatedEventIds(this Tree<IBusinessOperation> context, IEnumerable<IEmployeePaymentEvent> paymentEvents)
        {
            var companyPreferencesValidationProjection = context.GetCompanyPreferences();
            // When the duplicate warning is disabled, no IDs are gathered, so callers get an empty
            // dictionary rather than null.
            if (!companyPreferencesValidationProjection.WarnDuplicateCheque)
            {
                return new Dictionary<int, IEnumerable<string>>();
            }

            var userAllocatedEventIds = GetUserAllocatedEventIds(paymentEvents);
            var systemAllocatedEventIds = GetSystemAllocatedEventIds(context);

            // Every account in either source gets an entry. System IDs come first, and the union
            // compares case-insensitively and keeps the first spelling. For example, system {"A1"}
            // and user {"a1","B2"} give {"A1","B2"}.
            return
                userAllocatedEventIds.Keys.Union(systemAllocatedEventIds.Keys)
                    .ToDictionary(
                            accountId => accountId,
                            accountId =>
                            (IEnumerable<string>)
                            new HashSet<string>(
                                                systemAllocatedEventIds.FilterByAccountId(accountId)
                                                    .Union(
                                                           userAllocatedEventIds.FilterByAccountId(accountId),
                                                           StringComparer.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// Events without an AccountId are dropped. Each group keeps repeated IDs, which the
        /// caller's union then removes.
        /// </summary>
        private static IDictionary<int, IEnumerable<string>> GetUserAllocatedEventIds(this IEnumerable<IEmployeePaymentEvent> paymentEvents)
        {
            return
                paymentEvents.Where(paymentEvent => paymentEvent.AccountId.HasValue)
                    .GroupBy(paymentEvent => paymentEvent.AccountId.GetValueOrDefault(), paymentEvent => paymentEvent.EventId)
                    .Select(eventIds => new { eventIds.Key, EventIds = eventIds })
                    .ToDictionary(eventIds => eventIds.Key, eventIds => (IEnumerable<string>)eventIds.EventIds);
        }

        /// <summary>
        /// Accepts the Tree context through IScopedDictionary. When the context holds no allocated
        /// sequences, it returns an empty dictionary so the key union still works.
        /// </summary>
        private static IDictionary<int, IEnumerable<string>> GetSystemAllocatedEventIds(this IScopedDictionary context)
        {
            var allocatedAccountIdentifierSequences = context.GetAllocatedAccountIdentifierSequenceNumbers();
            if (allocatedAccountIdentifierSequences != null)
            {
                return allocatedAccountIdentifierSequences.ToDictionary(eventIds => eventIds.Key, eventIds => eventIds.Value.EventIds);    
            }
            return new Dictionary<int, IEnumerable<string>>();
            
        }

        /// <summary>
        /// A null dictionary or an absent account both yield an empty sequence, so the union in
        /// GetAllocatedEventIds never sees null.
        /// </summary>
        public static IEnumerable<string> FilterByAccountId(this IDictionary<int, IEnumerable<string>> source, int accountId)
        {
            if (source == null)
            {
                return new HashSet<string>();
            }

            return !source.ContainsKey(accountId) ? Enumerable.Empty<string>() : source[accountId];
        }
    }

    internal static class EmployeePayrollCategoryRegisterCalculationExtensions
    {
        /// <summary>
        /// Returns a money amount for financial lines and an hour count for the other line types.
        /// The checks run in order, so a line matching several interfaces takes the first matching
        /// branch.
        /// </summary>
        public static decimal LineActivity(this IEmployeePaymentEventLineBase line, IEmployeePaymentEvent item)
        {
            if (line is IEmployeePaymentEventFinancialLine)
            {
                // Amount is nullable, and reading Value throws InvalidOperationException when it
                // has no value.
                return ((IEmployeePaymentEventFinancialLine)line).Amount.Value;
            }


            if (line is IEmployeePaymentEventEntitlementLine)
            {
                var entitlementLine = (IEmployeePaymentEventEntitlementLine)line;

                // Only hourly wage lines in the same event that are linked to this entitlement
                // category count against it.
                var hourlyWageLines = item.Lines.OfType<IEmployeePaymentEventHourlyWagesLine>();
                var lines = hourlyWageLines.Where(hwl => hwl.EntitlementPayrollCategoryId.HasValue &&
                              hwl.EntitlementPayrollCategoryId.Value == entitlementLine.EntitlementPayrollCategoryId);

                var totalHoursTakenFromEarningsInLinkedEvent = lines.Sum(a => a.Hours);

                // Gives the entitlement hours left after the linked earnings. For example, 8
                // entitlement hours with linked wage lines of 3 and 2 gives 3, and the result can
                // be negative.
                return entitlementLine.Hours - totalHoursTakenFromEarningsInLinkedEvent;
            }

            if (line is IEmployeePaymentEventHourlyLine)
            {
                var hourlyPaymentLine = (IEmployeePaymentEventHourlyLine)line;
                return hourlyPaymentLine.Hours;
            }

            // Any other line type is rejected rather than counted as zero.
            throw new ArgumentException("Line Type should not exist");
        }
    }

    public static class IdentifierSequenceNumberMapping
    {
        /// <summary>
        /// Both operations share the same sequence-number entity and differ only in the sequence
        /// part they carry.
        /// </summary>
        public static AccountIdentifierSequenceChangedBusinessOperation MapAccountIdentifierSequenceToBusinessOperation(this ISequenceNumberProjection instance)
        {
            var sequenceNumber = MapToSequenceNumber(instance);
            var accountIdentifierSequence = MapToAccountIdentifierSequence(instance);

            return new AccountIdentifierSequenceChangedBusinessOperation(sequenceNumber, accountIdentifierSequence);
        }

        public static SequenceNumberChangedBusinessOperation MapSequenceNumberToBusinessOperation(this ISequenceNumberProjection instance)
        {
            var sequenceNumber = MapToSequenceNumber(instance);
            var identifierSequence = MapToIdentifierSequence(instance);

            return new SequenceNumberChangedBusinessOperation(sequenceNumber, identifierSequence);
        }

        private static ISAPISequenceNumber MapToSequenceNumber(this ISequenceNumberProjection instance)
        {
            dynamic sequenceNumber = JalviBexDynamicType<ISAPISequenceNumber>.NewInstance();
            sequenceNumber.Id = instance.Id;
            // An Id of 0 marks a projection that has not been saved yet, so Id 0 gives IsNew true.
            sequenceNumber.IsNew = instance.Id == 0;
            sequenceNumber.ChangeCtr = instance.ChangeCtr;
            sequenceNumber.LastNumber = instance.LastNumber;

            return (ISAPISequenceNumber)sequenceNumber;
        }

        private static ISAPIIdentifierSequence MapToIdentifierSequence(this ISequenceNumberProjection instance)
        {
            // The entity is typed here rather than dynamic, so no cast is needed on return.
            ISAPIIdentifierSequence identifierSequence = JalviBexDynamicType<ISAPIIdentifierSequence>.NewInstance();
            identifierSequence.FormatSpecifier = instance.FormatSpecifier;
            identifierSequence.MaxValue = instance.MaxValue;
            identifierSequence.Prefix = instance.Prefix;
            // EventType is converted by numeric value into the enum.
            identifierSequence.SequenceType = (IdentifierSequenceEventType)instance.EventType;

            return identifierSequence;
        }

        public static ISAPIAccountIdentifierSequence MapToAccountIdentifierSequence(this ISequenceNumberProjection sequence)
        {
            dynamic identifierSequence = JalviBexDynamicType<ISAPIAccountIdentifierSequence>.NewInstance();
            identifierSequence.IsNew = sequence.Id == 0;
            // A missing AccountId becomes 0.
            identifierSequence.AccountId = sequence.AccountId.GetValueOrDefault();
            identifierSequence.FormatSpecifier = sequence.FormatSpecifier;
            identifierSequence.MaxValue = sequence.MaxValue;
            identifierSequence.Prefix = sequence.Prefix;
            identifierSequence.Id = sequence.Id;
            identifierSequence.SequenceType = (IdentifierSequenceEventType)sequence.EventType;

            return (ISAPIAccountIdentifierSequence)identifierSequence;
        }
    }
}
