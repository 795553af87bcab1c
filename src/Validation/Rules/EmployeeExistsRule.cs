/*
 * Checks that an optional card id refers to an existing card of the employee type. An absent id
 * passes; an unknown id, or a card of any other type, fails.
 */
using System;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;
using System;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class EmployeeExistsRule : PropertyRule<Nullable<int>>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.JalviBex_PropertyEntityNotFound; }
        }

        public override bool Evaluate(IScopedDictionary context, Nullable<int> id)
        {
            // A null id means no employee was given, and this rule does not require one.
            if (id == null)
            {
                return true;
            }

            var card = context.GetCardById<ICardValidationProjection>(id.Value);
            if (card == null)
            {
                return false;
            }

            return card.Type == CardType.Employee;
        }
    }
}
