/*
 * Fails a pay superannuation event when the forward lines for any employee card and contribution
 * basis add up to less than zero. GetNegativeSuperContributions joins each line to the pay super
 * employee projection by EmployeePaymentEventLineId. It then groups the lines by card and basis,
 * sums their amounts, and keeps only groups below zero. Evaluate fails if any such group remains,
 * and Parameters returns the employee payment line ids of those groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.JalviBex.Utilities.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Entities;
using VALNEVIK.Huxley.API.Core.ValueObjects;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PaySuperEventLineLinesSumToPositiveAmountRule : ObjectRule<IPaySuperannuationEvent>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.PaySuperEventLineLineAmountsMustSumToPositiveAmount;

        public override bool Evaluate(IScopedDictionary context, IPaySuperannuationEvent value)
        {
            // A null Lines collection passes without the context being read.
            if (value.Lines == null) return true;
            return !GetNegativeSuperContributions(context, value).Any();
        }

        public override IEnumerable<object> Parameters(IScopedDictionary context, IPaySuperannuationEvent instance)
        {
            // Ids from every negative group are flattened into one sequence; for example, groups
            // holding lines {3, 5} and {8} give 3, 5, 8.
            return GetNegativeSuperContributions(context, instance).SelectMany(a => a.SourceEmployeePaymentEventLineIds).Cast<object>();
        }

        /// <summary>
        /// The query is lazy, so Evaluate and Parameters each rerun the join and grouping. Groups
        /// are ordered by card and then basis, and each group takes the SuperProductId of its first
        /// line. For example, lines of 100 and -150 for card 12 on one basis sum to -50, so that
        /// group is returned; if the -150 line were a reversal it would be skipped, and the sum of
        /// 100 would be dropped.
        /// </summary>
        private IEnumerable<ISuperContributionSummary> GetNegativeSuperContributions(IScopedDictionary context, IPaySuperannuationEvent paySuperEvent)
        {
            // With no context or an empty employee projection, no group can be negative, so the
            // event passes.
            if (context == null) return Enumerable.Empty<ISuperContributionSummary>();

            var employees = context.GetPaySuperEmployeeProjection();

            if (!employees.Any()) return Enumerable.Empty<ISuperContributionSummary>();

            // Reversal lines are left out, so only forward payments count toward each group's sum;
            // a line whose employee payment line is not found is left to the line's own rule.
            return paySuperEvent.Lines
                .Where(line => !line.IsReversal && employees.ContainsKey(line.EmployeePaymentEventLineId))
                .Select(line => new
                {
                    line,
                    details = employees[line.EmployeePaymentEventLineId]
                })
                .Select(a => new
                    {
                        a.line.EmployeePaymentEventLineId,
                        a.line.Amount,
                        a.details.CardId,
                        a.details.SuperProductId,
                        a.details.PayrollContributionsBasis
                    })
                .GroupBy(line => new
                {
                    line.CardId,
                    ContributionBasis = line.PayrollContributionsBasis
                })
                .OrderBy(g => g.Key.CardId)
                .ThenBy(g => g.Key.ContributionBasis)
                .Select(g => new SuperContributionSummary
                {
                    CardId = g.Key.CardId,
                    ContributionBasis = g.Key.ContributionBasis,
                    SuperProductId = g.First().SuperProductId,
                    Amount = g.Sum(a => a.Amount.Value),
                    SourceEmployeePaymentEventLineIds = g.Select(a => a.EmployeePaymentEventLineId).ToArray(),
                })
                .Where(a => a.Amount < Decimal.Zero);
        }

        /// <summary>
        /// Describes one card-and-basis group; SourceEmployeePaymentEventLineIds lists the lines
        /// whose amounts were summed into Amount.
        /// </summary>
        public interface ISuperContributionSummary
        {
            int CardId { get; set; }
            SuperannuationContributionBasis ContributionBasis { get; set; }
            string SuperProductId { get; set; }
            decimal Amount { get; set; }
            int[] SourceEmployeePaymentEventLineIds { get; set; }
        }

        /// <summary>
        /// Mutable summary filled by the grouping query, and returned only when its Amount is below
        /// zero.
        /// </summary>
        public class SuperContributionSummary : ISuperContributionSummary
        {
            public int CardId { get; set; }
            public SuperannuationContributionBasis ContributionBasis { get; set; }
            public string SuperProductId { get; set; }
            public decimal Amount { get; set; }
            public int[] SourceEmployeePaymentEventLineIds { get; set; }
        }
    }
}
