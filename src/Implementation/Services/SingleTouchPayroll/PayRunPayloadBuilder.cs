/*
 * Builds a Single Touch Payroll pay-run payload from a send-pay-event operation, then lets callers
 * merge current pay lines into it and append a qualifying-earnings super expense item.
 * BuildPayRunPayload takes run-level dates and flags from the first pay event and hands employer
 * details and per-employee events to the injected mapper. AddCurrentDataToPayload matches employee
 * payment templates to payload events by employee id and merges each financial line into the list
 * chosen by its category type. AddQualifyingEarnings reads each event's Earnings as they stand, so
 * it reflects any merge done before it. The instance-level merged-item set is shared state and is
 * reset at the start of each employee merge.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.Mapper;
using VALNEVIK.JalviBex.BusinessOperations;
using StpPayload = VALNEVIK.JalviBex.BusinessOperations.StpPayload;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll
{
    public class PayRunPayloadBuilder : IPayRunPayloadBuilder
    {
        private const string QualifyingEarningsDisplayName = "Qualifying Earnings";
        private readonly IStpPayloadMapper _stpPayloadMapper;
        /// <summary>
        /// Items whose Amount has already been replaced during the current MergePayEvent call, so
        /// later lines of the same pay add to that amount instead of replacing it again.
        /// </summary>
        private readonly HashSet<StpPayload.PayItem> _itemsMergedThisPay = new HashSet<StpPayload.PayItem>();

        public PayRunPayloadBuilder(IStpPayloadMapper stpPayloadMapper)
        {
            _stpPayloadMapper = stpPayloadMapper;
        }

        public PayRunPayload BuildPayRunPayload(SendPayEventBusinessOperation businessOperation)
        {
            // Run-level period, pay date, reversal and adjustment values all come from the first
            // pay event; First throws if PayEvents is empty.
            var empPayEvent = businessOperation.PayEvents.First();
            var start = empPayEvent.EmployeePaymentEvent.PayPeriodStart;
            var end = empPayEvent.EmployeePaymentEvent.PayPeriodEnd;
            var payDate = empPayEvent.EmployeePaymentEvent.DateOccurred;
            // A pay event counts as reversed when it has a reversal business event id, whatever
            // that id is.
            var reversed = empPayEvent.EmployeePaymentEvent.ReversalBusinessEventId.HasValue;
            var payrundId = empPayEvent.PayrunId;
            var isAdjustment = empPayEvent.IsAdjustment;
            // StartDate and EndDate read start.Value and end.Value, so the first event must carry
            // both period dates.
            var payload = new PayRunPayload
            {
                PayrunId = payrundId,
                StartDate = start.Value,
                EndDate = end.Value,
                PayOnDate = payDate,
                SubmissionTime = DateUtility.NowForServices(),
                Amendment = false,
                Reversed = reversed,
                Adjustment = isAdjustment,
                EmployerDetails = _stpPayloadMapper.MapEmployerDetail(
                    businessOperation.CompanyFileId,
                    businessOperation.CompanyDetails,
                    businessOperation.CompanyContactDetails),
                Metadata = new StpPayload.PayloadMetadata(
                    businessOperation.Username,
                    businessOperation.UserId,
                    businessOperation.IsOnlineProduct,
                    businessOperation.Version,
                    businessOperation.Region,
                    StpPayloadBuilderUtilities.GetStpPhase(businessOperation.IsStpPhase2)),
                PayEvents = _stpPayloadMapper.MapPayEvents(
                    businessOperation.PayEvents,
                    businessOperation.EmployeePayrollDetails.Values.ToList(),
                    businessOperation.PayrollCategories.Values.ToList(),
                    businessOperation.EmployeePayrollCategoryRegisters.ToList(),
                    businessOperation.TaxTables)
            };

            return payload;
        }

        public void AddCurrentDataToPayload(
            PayRunPayload payload,
            IEnumerable<IEmployeePaymentTemplate> employeePayEvents,
            IDictionary<int, IPayrollCategoryProjection> categoryDictionary)
        {
            foreach (var employeePayEvent in employeePayEvents)
            {
                // Employee ids in the payload are strings and are parsed here; a non-numeric id
                // makes int.Parse throw, and templates with no matching payload event are skipped
                // without error.
                var existingPayevent = payload.PayEvents.FirstOrDefault(o => int.Parse(o.EmployeeDetails.EmployeeId) == employeePayEvent.EmployeeId);
                if (existingPayevent != null)
                {
                    MergePayEvent(existingPayevent, employeePayEvent, categoryDictionary);
                }
            }
        }

        public void AddQualifyingEarnings(
            PayRunPayload payload,
            IDictionary<int, IPayrollCategoryProjection> categoryDictionary,
            bool isSuperContributionsCapEnabled = false,
            IDictionary<int, QualifyingEarningsSuppression> qualifyingEarningsSuppressionByEmployeeId = null)
        {
            // The suppression lookup runs per event, and the cap check uses the payload's pay date
            // for every event.
            foreach (var payEvent in payload.PayEvents)
            {
                AddQualifyingEarningsPayItem(
                    payEvent,
                    categoryDictionary,
                    payload.PayOnDate,
                    isSuperContributionsCapEnabled,
                    GetQualifyingEarningsSuppression(payEvent, qualifyingEarningsSuppressionByEmployeeId));
            }
        }

        private void MergePayEvent(
            StpPayload.PayEvent payEvent,
            IEmployeePaymentTemplate employeePayEvent,
            IDictionary<int, IPayrollCategoryProjection> categoryDictionary)
        {
            // Resetting here limits first-line replacement to this employee's lines; without it,
            // items touched for an earlier employee would be summed instead of replaced.
            _itemsMergedThisPay.Clear();
            // Lists the mapper left null are created so MergePayItem can always add to them.
            payEvent.Earnings = payEvent.Earnings ?? new List<StpPayload.PayItem>();
            payEvent.Deductions = payEvent.Deductions ?? new List<StpPayload.PayItem>();
            payEvent.Taxes = payEvent.Taxes ?? new List<StpPayload.PayItem>();
            payEvent.SuperDeductions = payEvent.SuperDeductions ?? new List<StpPayload.PayItem>();
            payEvent.SuperExpenses = payEvent.SuperExpenses ?? new List<StpPayload.PayItem>();

            // Only financial lines carry a category id and an amount; other line kinds are
            // ignored.
            var financialLines = employeePayEvent.Lines
                .Where(line => line is IEmployeePaymentTemplateFinancialLine);

            var payloadCategoryMapper = new StpPayloadCategoryMapper();

            foreach (IEmployeePaymentTemplateFinancialLine line in financialLines)
            {
                var itemId = GetItemId(line);
                IPayrollCategoryProjection payrollCategory;
                // Lines whose category id is not in the dictionary are dropped, as are categories
                // whose Type has no case below.
                if (categoryDictionary.TryGetValue(itemId, out payrollCategory))
                {
                    // Tax exemption is worked out again for each line from the full category list.
                    var isTaxExempt = IsTaxExempt(payloadCategoryMapper, payrollCategory, categoryDictionary.Values.ToList());
                    switch (payrollCategory.Type)
                    {
                        case PayrollCategoryType.EarningsHourly:
                            // line.Amount.Value requires every merged line to carry an amount.
                            MergePayItem(payEvent.Earnings, payrollCategory, line.Amount.Value, isTaxExempt);
                            break;
                        case PayrollCategoryType.Deduction:
                            MergePayItem(payEvent.Deductions, payrollCategory, line.Amount.Value, isTaxExempt);
                            break;
                        case PayrollCategoryType.TaxTable:
                            MergePayItem(payEvent.Taxes, payrollCategory, line.Amount.Value, isTaxExempt);
                            break;
                        case PayrollCategoryType.SuperannuationDeductionBefore:
                        case PayrollCategoryType.SuperannuationDeductionAfter:
                            MergePayItem(payEvent.SuperDeductions, payrollCategory, line.Amount.Value, isTaxExempt);
                            break;
                        case PayrollCategoryType.SuperannuationExpenses:
                            MergePayItem(payEvent.SuperExpenses, payrollCategory, line.Amount.Value, isTaxExempt);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a synthetic SuperExpense PayItem for qualifying earnings from the first super expense
        /// category with ContributionBasis == ByQualifyingEarnings.
        /// QE = sum of amounts of wage categories whose IDs appear in the basis category's
        /// AssociatedCalculationPayrollCategoryIds list.
        /// </summary>
        private void AddQualifyingEarningsPayItem(
            StpPayload.PayEvent payEvent,
            IDictionary<int, IPayrollCategoryProjection> categoryDictionary,
            System.DateTime payEventDate,
            bool isSuperContributionsCapEnabled,
            QualifyingEarningsSuppression qualifyingEarningsSuppression)
        {
            // Only the first matching category in dictionary enumeration order is used; a null
            // ContributionBasis reads as 0 through GetValueOrDefault.
            var basisCategory = categoryDictionary.Values.FirstOrDefault(c =>
                c.Type == PayrollCategoryType.SuperannuationExpenses &&
                c.ContributionBasis.GetValueOrDefault() == (int)SuperannuationContributionBasis.ByQualifyingEarnings);

            // The dictionary is the same for every event, so without a basis category no event
            // gets a qualifying-earnings item.
            if (basisCategory == null)
            {
                return;
            }

            // A null id list becomes empty, so no earnings are included and the item is added with
            // zero amounts.
            var includedWageCategoryIds = (basisCategory.AssociatedCalculationPayrollCategoryIds ?? new int[0]).ToHashSet();
            // Earnings items are keyed by Name, so the included category ids are turned into the
            // descriptions of hourly earnings categories before matching.
            var includedWageCategoryNames = categoryDictionary.Values
                .Where(c => c.Type == PayrollCategoryType.EarningsHourly)
                .Where(c => includedWageCategoryIds.Contains(c.Id))
                .Select(c => c.Description)
                .ToHashSet();

            // A null Earnings list is treated as empty rather than skipping the item.
            var includedWageItems = payEvent.Earnings
                ?.Where(e => includedWageCategoryNames.Contains(e.Name))
                .ToList() ?? new List<StpPayload.PayItem>();

            var itemAmount    = includedWageItems.Sum(e => e.Amount);
            var eligibleYtd   = qualifyingEarningsSuppression?.EligibleYtdAmount;
            // A supplied eligible YTD replaces the sum of the included items' YTD amounts.
            var itemYtdAmount = eligibleYtd ?? includedWageItems.Sum(e => e.YtdAmount);

            // When suppressed, the current amount is reported as zero. A summed YTD already
            // includes this pay, so it is reduced: amount 1000 and summed YTD 5000 give YTD 4000
            // and amount 0. A supplied eligible YTD is used as given.
            if (qualifyingEarningsSuppression?.SuppressCurrentPay == true)
            {
                if (eligibleYtd == null)
                {
                    itemYtdAmount -= itemAmount;
                }

                itemAmount = 0;
            }

            if (isSuperContributionsCapEnabled)
            {
                ClampQualifyingEarningsToAnnualCap(payEventDate, ref itemAmount, ref itemYtdAmount);
            }

            // Events that never went through MergePayEvent may still have a null SuperExpenses
            // list.
            if (payEvent.SuperExpenses == null)
            {
                payEvent.SuperExpenses = new List<StpPayload.PayItem>();
            }

            payEvent.SuperExpenses.Add(new StpPayload.PayItem
            {
                Name = QualifyingEarningsDisplayName,
                StpCategory = STPCategory.QualifyingEarnings.ToString(),
                Stp2Category = STPCategory.QualifyingEarnings.ToString(),
                Amount = itemAmount,
                YtdAmount = itemYtdAmount
            });
        }

        /// <summary>
        /// Prefers the numeric EntityId; when it is 0 the string EmployeeId is parsed instead, and
        /// an unparseable id or a missing map or employee details gives no suppression.
        /// </summary>
        private QualifyingEarningsSuppression GetQualifyingEarningsSuppression(
            StpPayload.PayEvent payEvent,
            IDictionary<int, QualifyingEarningsSuppression> qualifyingEarningsSuppressionByEmployeeId)
        {
            if (qualifyingEarningsSuppressionByEmployeeId == null || payEvent.EmployeeDetails == null)
            {
                return null;
            }

            var employeeId = payEvent.EmployeeDetails.EntityId;
            if (employeeId == 0 && !int.TryParse(payEvent.EmployeeDetails.EmployeeId, out employeeId))
            {
                return null;
            }

            qualifyingEarningsSuppressionByEmployeeId.TryGetValue(employeeId, out var suppression);
            return suppression;
        }

        /// <summary>
        /// Caps YTD at the annual cap and reports only the part of it reached in this pay. Cap 100,
        /// YTD 120, amount 30: YTD before this pay is 90, YTD becomes 100 and amount 10. With cap
        /// 100, YTD 150, amount 20: YTD before is 130, capped to 100, so YTD is 100 and amount 0.
        /// </summary>
        private static void ClampQualifyingEarningsToAnnualCap(
            System.DateTime payEventDate,
            ref decimal qeAmount,
            ref decimal qeYtdAmount)
        {
            // Before the cap takes effect for this pay date, both values are left unchanged.
            if (!PayrollUtility.IsAnnualSuperCapEffective(payEventDate))
            {
                return;
            }

            var annualCap = PayrollUtility.GetAtoAnnualSuperCapFromDate(payEventDate);
            // A cap of zero or less leaves both values unchanged.
            if (annualCap <= 0m)
            {
                return;
            }

            var qeYtdBeforeCurrentPay = qeYtdAmount - qeAmount;
            var wagesToCap = System.Math.Min(annualCap, qeYtdBeforeCurrentPay);

            qeYtdAmount = System.Math.Min(annualCap, qeYtdAmount);
            qeAmount = qeYtdAmount - wagesToCap;
        }

        /// <summary>
        /// Each line kind stores its category id in a different property; cases are tested in order
        /// so the first interface a line implements wins, and an unknown kind returns 0, which is
        /// then looked up like any other id.
        /// </summary>
        private int GetItemId(IEmployeePaymentTemplateFinancialLine line)
        {
            switch (line)
            {
                case IEmployeePaymentTemplateLine lineNormal:
                    return lineNormal.PayrollCategoryId;
                case IEmployeePaymentTemplateHourlyWagesLine lineHourlyWages:
                    return lineHourlyWages.HourlyWagesPayrollCategoryId;
                case IEmployeePaymentTemplateDeductionLine lineDeduction:
                    return lineDeduction.DeductionPayrollCategoryId;
                case IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine superDeductAfterTaxLine:
                    return superDeductAfterTaxLine.SuperannuationDeductionAfterTaxPayrollCategoryId;
                case IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine superDeductBeforeTaxLine:
                    return superDeductBeforeTaxLine.SuperannuationDeductionBeforeTaxPayrollCategoryId;
                case IEmployeePaymentTemplateSuperannuationExpenseLine superExpenseLine:
                    return superExpenseLine.SuperannuationExpensePayrollCategoryId;
                case IEmployeePaymentTemplateTaxLine taxLine:
                    return taxLine.TaxPayrollCategoryId;
            }

            return 0;
        }

        private void MergePayItem(
            IList<StpPayload.PayItem> payItems,
            IPayrollCategoryProjection payrollCategory,
            decimal amount,
            bool isTaxExempt)
        {
            // Items are keyed by category Description. Lines from different categories with the
            // same description collapse into one item, and their amounts are summed.
            var matchingItem = payItems.FirstOrDefault(o => o.Name == payrollCategory.Description);

            // A new item starts with YTD equal to the amount, since no earlier YTD exists for it
            // in this payload.
            if (matchingItem == null)
            {
                payItems.Add(new StpPayload.PayItem
                {
                    Name = payrollCategory.Description,
                    StpCategory = payrollCategory.StpCategory.ToString(),
                    Stp2Category = payrollCategory.Stp2Category.ToString(),
                    BackFillYear = payrollCategory.BackFillYear,
                    Amount = amount,
                    YtdAmount = amount,
                    IsTaxExempt = isTaxExempt
                });
                // Registering the new item means a second line with the same description in this
                // pay is summed rather than replacing this amount.
                _itemsMergedThisPay.Add(payItems.Last());
            }
            else
            {
                // An existing item has its amount replaced by the first line of this pay, and later
                // lines of this pay are summed. The new amount is then added to the YTD already carried.
                matchingItem.Amount = _itemsMergedThisPay.Add(matchingItem) ? amount : matchingItem.Amount + amount;
                // Example: a mapped item with amount 200 and YTD 1000 gets lines of 50 and 30;
                // after the first, Amount is 50 and YTD 1050; after the second, Amount is 80 and
                // YTD 1080.
                matchingItem.YtdAmount += amount;
            }

        }

        /// <summary>
        /// Collects the tax-associated category ids from all categories, then asks the mapper
        /// whether this category's id and type count as tax exempt among them.
        /// </summary>
        private bool IsTaxExempt(IStpPayloadCategoryMapper stpPayloadCategoryMapper, IPayrollCategoryProjection payrollCategory, IList<IPayrollCategoryProjection> payrollCategories)
        {
            var associatedTaxPayrollCategoryIds = stpPayloadCategoryMapper.GetAssociatedTaxPayrollCategoryIds(payrollCategories).ToList();
            return stpPayloadCategoryMapper.IsPayrollCategoryTaxExempt(payrollCategory.Id, payrollCategory.Type, associatedTaxPayrollCategoryIds);
        }
    }

    /// <summary>
    /// Per-employee options for the qualifying-earnings item, looked up by employee id.
    /// </summary>
    public class QualifyingEarningsSuppression
    {
        /// <summary>
        /// When true, the current pay contributes zero to the qualifying-earnings amount.
        /// </summary>
        public bool SuppressCurrentPay { get; set; }

        /// <summary>
        /// When set, it becomes the qualifying-earnings YTD as given and is not reduced by
        /// suppression.
        /// </summary>
        public decimal? EligibleYtdAmount { get; set; }
    }
}
