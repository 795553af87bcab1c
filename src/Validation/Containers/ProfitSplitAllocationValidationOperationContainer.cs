/*
 * Lists the validation operations for a profit-split allocation. Each entry pairs a rule with a
 * selector for the value it reads and a validation code. The current-earnings and
 * retained-earnings account ids each go through a not-null rule, an account-exists rule and an
 * equity-account rule. The allocation value and the allocation type are then checked.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    public class ProfitSplitAllocationValidationOperationContainer : ValidationOperationContainer<IProfitSplitAllocation>
    {
        /// <summary>
        /// The getter builds a new array on every read, so each enumeration gets its own set of
        /// operation objects.
        /// </summary>
        public override IEnumerable<IValidationOperation<IProfitSplitAllocation>> ValidationOperations
        {
            get
            {
                // The fourth entry uses MakeObjectRule rather than MakePropertyRule on the
                // current-earnings id, and the retained-earnings id has no matching transactions
                // entry. The allocation-value entry passes decimal.Zero as the bound for
                // DecimalMinimumValueRule, placed before its validation code.
                return new IValidationOperation<IProfitSplitAllocation>[]
                {
                    MakePropertyRule(new ValueNotNullRule<int?>(), _ => _.CurrentEarningsAccountRecordId, ValidationCodes.CannotSaveWithoutCurrentEarningsAccountRecordId),
                    MakePropertyRule(new AccountExistsRule(), _ => _.CurrentEarningsAccountRecordId, ValidationCodes.CannotSaveWithCurrentEarningsAccountRecordIdThatDoesNotExist),
                    MakePropertyRule(new AccountIsEquityAccountRule(), _ => _.CurrentEarningsAccountRecordId, ValidationCodes.CannotSaveWithoutCurrentEarningsAccountIsNotEquityAccount),
                    MakeObjectRule(new ProfitSplitAllocationAccountHasTransactionsRule(), _ => _.CurrentEarningsAccountRecordId, ValidationCodes.ProfitSplitAllocationCurrentAccountCannotBeChanged),
                    MakePropertyRule(new ValueNotNullRule<int?>(), _ => _.RetainedEarningsAccountRecordId, ValidationCodes.CannotSaveWithoutRetainedEarningsAccountRecordId),
                    MakePropertyRule(new AccountExistsRule(), _ => _.RetainedEarningsAccountRecordId, ValidationCodes.CannotSaveWithRetainedEarningsAccountRecordIdThatDoesNotExist),
                    MakePropertyRule(new AccountIsEquityAccountRule(), _ => _.RetainedEarningsAccountRecordId, ValidationCodes.CannotSaveWithoutRetainedEarningsAccountIsNotEquityAccount),
                    MakePropertyRule(new DecimalMinimumValueRule(), _ => _.AllocationValue, decimal.Zero, ValidationCodes.ProfitSplitAllocationValue_MustBeGreaterThanOrEqualTo_Minimum),
                    MakePropertyRule(new ProfitSplitAllocationMustBePercentageTypeRule(), _ => _.AllocationType, ValidationCodes.ProfitSplitAllocationTypeMustBePercentage)
                };
            }
        }
    }
}
