/*
 * Declares the validation rules for a superannuation payment event as a fixed list of operations.
 * Each operation pairs a rule object with a selector for one member of the event, and some also
 * take a length limit or a ValidationCodes value. The rules cover the event identifier, the paying
 * account, the three dates, the memo, the amount and the lines. The getter builds a new array each
 * time it is read, so nothing is shared between reads.
 */
using System;
using VALNEVIK.Huxley.API.Entities;
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
	/// <summary>
	/// Supplies the rule set for IPaySuperannuationEvent to the base container and holds no fields
	/// of its own.
	/// </summary>
	public class PaySuperannuationEventValidationOperationContainer
		: ValidationOperationContainer<IPaySuperannuationEvent>
	{
		public override IEnumerable<IValidationOperation<IPaySuperannuationEvent>> ValidationOperations
		{
			get
			{
				// EventId must be 1 to 13 characters long with no space at either end, so a
				// 14-character id fails the maximum-length rule. AccountId is checked three times,
				// for presence, for existence and for being a cash account, and each check carries
				// its own code. DateOccurred is checked both as a nullable and as a plain
				// DateTime, and Memo may be up to 255 characters.
				return new IValidationOperation<IPaySuperannuationEvent>[]
				{
					MakePropertyRule<string, int>(new StringMinLengthRule(), _ => _.EventId, 1),
					MakePropertyRule<string, int>(new StringMaxLengthRule(), _ => _.EventId, 13),
					MakePropertyRule<string>(new StringNoLeadingSpacesRule(), __ => __.EventId),
					MakePropertyRule<string>(new StringNoTrailingSpacesRule(), __ => __.EventId),
					MakeObjectRule(new DuplicateChequeNumberRule<IPaySuperannuationEvent>(), _ => _.EventId),
					MakePropertyRule<int?>(new ValueNotNullRule<int?>(), _ => _.AccountId, ValidationCodes.PaySuperIsMissingAccount),
					MakePropertyRule<int?>(new AccountExistsRule(), _ => _.AccountId, ValidationCodes.PaySuperSpendMoneyAccountDoesNotExist),
					MakePropertyRule<int?>(new AccountIsCashAccountRule(), _ => _.AccountId, ValidationCodes.PaySuperSpendMoneyAccountIsNotACashAccount),
					MakePropertyRule<DateTime?>(new DateTimeRequiredRule(), _ => _.DatedFrom),
					MakePropertyRule<DateTime?>(new DateTimeRequiredRule(), _ => _.DatedTo),
					MakePropertyRule<DateTime?>(new DateTimeRequiredRule(), _ => _.DateOccurred),
					MakePropertyRule<DateTime?>(new DateTimeInvalidRule(), _ => _.DateOccurred),
					MakePropertyRule<DateTime>(new DateTimeNotDefaultRule(), _ => _.DateOccurred),
					MakeObjectRule<DateTime>(new DateOccurredBeforeConversionMonthRule<IPaySuperannuationEvent>(), _ => _.DateOccurred),
					MakeObjectRule<DateTime>(new DateOccurredBeforeFinancialYearRule<IPaySuperannuationEvent>(), _ => _.DateOccurred),
					MakeObjectRule<DateTime>(new DateOccurredInLockPeriodRule<IPaySuperannuationEvent>(), _ => _.DateOccurred),
					MakePropertyRule<DateTime>(new PaySuperDateInFutureRule(), _ => _.DateOccurred),
					MakePropertyRule<string, int>(new StringMaxLengthRule(), _ => _.Memo, 255),
					MakeObjectRule<IAmount>(new VoidTransactionRule<IPaySuperannuationEvent>(), _ => _.Amount),
					MakeObjectRule<IList<IPaySuperannuationEventLine>>(new PaySuperannuationEventHasLinesRule(), _ => _.Lines, ValidationCodes.SpendMoneyMustBeToAAccountOrHaveALine),
					MakeObjectRule<IList<IPaySuperannuationEventLine>>(new PaySuperEventLineLinesSumToPositiveAmountRule(), _ => _.Lines, ValidationCodes.AnEmployeePaymentCannotBeProcessedForZeroAmount),
				};
			}
		}
	}
}
