/*
 * Warns when the card behind a pay superannuation event line is missing or is not an employee
 * card. The line's EmployeePaymentEventLineId finds the super summary, and the summary's CardId is
 * then looked up as a card.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PaySuperEventLineEmployeeMustExistRule : ObjectRule<IPaySuperannuationEventLine>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.PaySuperEventLineEmployeeCardMustMatchStatusOnLiveSuper;

        public override Severity Severity => Severity.Warning;

        public override bool Evaluate(IScopedDictionary context, IPaySuperannuationEventLine paySuperEventLine)
        {
            if (paySuperEventLine == null) return true;

            IPaySuperSummaryProjection paySuperSummaryProjection = context.GetSuperSummariesByLineId<IPaySuperSummaryProjection>(paySuperEventLine.EmployeePaymentEventLineId);
            // With no summary there is no card to check, so the line passes.
            if (paySuperSummaryProjection == null) return true;

            var employeeCardId = paySuperSummaryProjection.CardId;

            var employeeCard = context.GetCardById<ICardValidationProjection>(employeeCardId);
            // A summary whose card cannot be found fails, and so does a found card of any type
            // other than Employee.
            if (employeeCard == null) return false;

            return employeeCard.Type == CardType.Employee;
        }
    }
}
