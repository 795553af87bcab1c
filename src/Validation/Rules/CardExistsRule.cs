/*
 * Checks that a card exists by giving the base entity-exists rule the CardById scoped key and its
 * matching context lookup.
 */
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class CardExistsRule : EntityExistsRule<ICardValidationProjection>
    {
        public CardExistsRule()
            : base(ScopedValues.CardById, ScopedDictionaryExtensions.GetCardById<ICardValidationProjection>)
        {
        }
    }
}
