/*
 * Checks that a category id resolves to a category, using the CarriedCategory scoped value and a
 * lookup by id.
 */
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Outputs.Projections;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class CategoryExistsRule : EntityExistsRule<ICategoryValidationProjection>
    {
        public CategoryExistsRule() : base(ScopedValues.CarriedCategory, (context, id) => context.GetCategoryById<ICategoryValidationProjection>(id)) { }
    }
}
