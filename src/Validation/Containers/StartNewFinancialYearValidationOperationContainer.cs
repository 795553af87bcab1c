/*
 * Lists the rules checked before starting a new financial year. Two property rules read LastMonth,
 * and two OpenInventoryPoolRule object rules check voucher pools.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.ApplicationServices.Container;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    public class StartNewFinancialYearValidationOperationContainer : ValidationOperationContainer<IStartNewFinancialYearContainer>
    {
        public override IEnumerable<IValidationOperation<IStartNewFinancialYearContainer>> ValidationOperations
        {
            get
            {
                // The two OpenInventoryPoolRule entries share one rule type and differ only in the
                // InventoryPoolType they pass and the validation code they report, so the
                // entry-fee and seed voucher pools are checked and reported separately. LastMonth
                // goes through both DateMonthValueRule and FinancialYearStartMonthValueRule.
                return new IValidationOperation<IStartNewFinancialYearContainer>[]
                {
                    MakePropertyRule(new DateMonthValueRule(), _ => _.LastMonth),
                    MakePropertyRule(new FinancialYearStartMonthValueRule(), _ => _.LastMonth),
                    MakeObjectRule(new OpenInventoryPoolRule<IStartNewFinancialYearContainer>(), InventoryPoolType.EntryFeeVoucherInstances, ValidationCodes.OpeningBalance_EntryFeeVoucherIssuesMustBeConfirmedOrVoid),
                    MakeObjectRule(new OpenInventoryPoolRule<IStartNewFinancialYearContainer>(), InventoryPoolType.SeedVoucherInstances, ValidationCodes.OpeningBalance_SeedVoucherIssuesMustBeConfirmedOrVoid),
                };
            }
        }
    }
}
