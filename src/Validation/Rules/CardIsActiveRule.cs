/*
 * Fails with CardIsNotActive when an existing card is not visible.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Outputs.Projections;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class CardIsActiveRule : PropertyRule<int?>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.CardIsNotActive;

        public override bool Evaluate(IScopedDictionary context, int? id)
        {
            // An auto-sending zero pay run skips the rule before any card lookup, as do a null id
            // and a card that is not found.
            if (context.IsAutoSendingZeroPayRun()) return true;
            if (id == null) return true;

            var card = context.GetCardById<ICardValidationProjection>(id);
            if (card == null) return true;

            // Visibility is the only field read to decide activity.
            return card.IsVisible;
        }
    }
}
