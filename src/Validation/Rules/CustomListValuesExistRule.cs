/*
 * Configures the generic EntitiesExistRule base for custom list value validation projections by
 * passing it ScopedValues.CustomListValueProjection.
 */
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class CustomListValuesExistRule : EntitiesExistRule<ICustomListValueValidationProjection>
    {
        public CustomListValuesExistRule() : base(ScopedValues.CustomListValueProjection)
        {
        }
    }
}
